/*
 * Presents one buffering upgrade result as a bindable row. Status and message are read from the
 * wrapped UpgradeOutput on every get, so they follow that object's current values. Two icon
 * properties turn the system warning and information icons into WPF images, and change
 * notifications go through the wizard's RunOnUIThread.
 */
using System;
using System.ComponentModel;
using OSIsoft.SMT.Buffering.Configuration;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows;

namespace SetupDialogs
{
    public class BufferingReportItemViewModel : INotifyPropertyChanged
    {
        private WizardViewModel m_Wizard;
        private UpgradeOutput m_UpgradeOutput;

        public BufferingReportItemViewModel(WizardViewModel wizard, UpgradeOutput item)
        {
            m_Wizard = wizard;
            m_UpgradeOutput = item;
        }

        public UpgradeOutput.Statuses ReportItemStatus
        {
            get { return m_UpgradeOutput.Status; }
        }

        public string ReportItemMessage
        {
            get { return m_UpgradeOutput.Message; }
        }

        public BitmapSource WarningImage
        {
            get
            {
                // Each get builds a new BitmapSource from the system icon handle. Int32Rect.Empty
                // takes the whole icon, and the size options scale it to 16 by 16.
                return Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Warning.Handle,
                    Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(16, 16));
            }
        }

        public BitmapSource InfoImage
        {
            get
            {
                return Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Information.Handle,
                    Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(16, 16));
            }
        }

        #region PropertyChanged Handling
        //// Standard INotifyPropertyChanged
        //// Uses marshalling to UI thread and RunOnUIThread method
        //// Can also be made as a mixin class or static method library or implemented using aspect oriented

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            Action raiseEvent = () =>
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            };

            // The handler check sits inside the action, so listeners are read when the wizard runs
            // it on the UI thread.
            m_Wizard.RunOnUIThread(raiseEvent);
        }
        #endregion
    }
}
