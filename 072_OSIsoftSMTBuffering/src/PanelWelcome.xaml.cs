using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace OSIsoft.SMT.Buffering
{
	/// <summary>
	/// Interaction logic for PanelWelcome.xaml
	/// </summary>
	public partial class PanelWelcome : UserControl
	{
        #region Members

        /// <summary>
        /// Defines the RoutedEvent for the Continue button
        /// </summary>
        public static readonly RoutedEvent ContinueEvent = EventManager.RegisterRoutedEvent("Continue", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PanelWelcome));

        /// <summary>
        /// Defines the RoutedEvent for the Exit button
        /// </summary>
        public static readonly RoutedEvent ExitEvent = EventManager.RegisterRoutedEvent(Properties.Resources.Exit, RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PanelWelcome));

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the continue button is clicked on
        /// </summary>
        public event RoutedEventHandler Continue
        {
            add
            {
                // Continue and Exit are routed events that bubble. The wizard hosting this panel
                // can handle them without holding a reference to the buttons.
                AddHandler(PanelWelcome.ContinueEvent, value);
            }
            remove 
            {
                RemoveHandler(PanelWelcome.ContinueEvent, value);
            }
        }

        /// <summary>
        /// Occurs when users click to exit this wizard.
        /// </summary>
        public event RoutedEventHandler Exit
        {
            add
            {
                AddHandler(PanelWelcome.ExitEvent, value);
            }
            remove
            {
                RemoveHandler(PanelWelcome.ExitEvent, value);
            }
        }
		#endregion
		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor of PanelWelcome
		/// </summary>
		public PanelWelcome()
		{
			this.InitializeComponent();
        }
        //---------------------------------------------------------------------
        #region Private Methods

        /// <summary>
        /// Even for the continue button pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonContinue_Click(object sender, RoutedEventArgs e)
        {
            // Raise the continue event to the AddNewServerWizard
            RaiseEvent(new RoutedEventArgs(PanelWelcome.ContinueEvent));
        }

        /// <summary>
        /// Event for the exit button pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hyperlinkExit_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Raise the exit event to the AddNewServerWizard
            RaiseEvent(new RoutedEventArgs(PanelWelcome.ExitEvent));
        }

        /// <summary>
        /// Event for the documentation button pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hyperlinkDocumentation_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the Welcome help page of the add-server wizard instead of following the
            // hyperlink's about:blank target.
            Globals.ShowHelp(PanelItem.Pages.Welcome, Globals.Wizards.AddServer);
        }

        /// <summary>
        /// Event for the WebHelp button pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link target is handed to explorer.exe, which opens it with the shell's default
            // handler. A Hyperlink outside a navigation host does not navigate by itself.
            ProcessStartInfo startInfo = new ProcessStartInfo("explorer.exe", e.Uri.AbsoluteUri);
            startInfo.UseShellExecute = true;
            Process.Start(startInfo);
            // Marks the navigation handled so that no further RequestNavigate handler acts on the
            // same click.
            e.Handled = true;
        }
        #endregion
    }
}
