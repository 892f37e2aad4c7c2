/*
 * Hosts the BufferingSetup control in a resizable window that keeps its size in user settings.
 * Load restores the height and width, and FormClosing writes them back and saves. Arguments given
 * through RestartArgs before the form is shown reach the hosted control when Shown fires, and are
 * then cleared so they are passed on only once.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    public partial class BufferingSetupForm : Form
    {
        private string[] _startupAgrs;

        public static string _serviceControlForm = "ServiceControlForm";
        public static string _serviceActionStart = "StartService";
        public static string _serviceActionStop = "StopService";
        public static string _bufferingGUICtrl = "BufferingSetup";
        public static string _restartPIBufss = "RestartPIBuffss";
        public static string _stopPIBufss = "StopPIBuffss";

        public BufferingSetupForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only. Set it before the form is shown, because the Shown handler is where the
        /// stored arguments are handed to the control.
        /// </summary>
        public string[] RestartArgs
        {
            set
            {
                _startupAgrs = value;
            }
        }

        private void GUIForm_Load(object sender, EventArgs e)
        {
            this.Height = Properties.Settings.Default.BUFCNF_FormHeigth;
            this.Width = Properties.Settings.Default.BUFCNF_FormWidth;
        }

        private void GUIForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Properties.Settings.Default.BUFCNF_FormHeigth = this.Height;
            Properties.Settings.Default.BUFCNF_FormWidth = this.Width;
            Properties.Settings.Default.Save();
        }

        private void GUIForm_VisibleChanged(object sender, EventArgs e)
        {
            if (_startupAgrs != null)
            {
                guiCtrl1.RestartArgs = _startupAgrs;
                _startupAgrs = null;
            }
        }
    }
}
