/*
 * Code-behind for a WPF buffering-status control. A left click on a server panel runs that
 * server's select command, and the message-log link opens a message window. The settings link
 * opens a modal settings dialog preselected with the bound server, and four arrow buttons toggle
 * one arrow value each on the bound item. Every handler works from WPF data contexts rather than
 * fields, and does nothing when a context is not of the expected type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.PI.Configuration;
using OSIsoft.SMT.Buffering.Extensions;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Interaction logic for BufferingManagerStatusControl.xaml
    /// </summary>
    public partial class BufferingManagerStatusControl : UserControl
    {
        public BufferingManagerStatusControl()
        {
            InitializeComponent();
        }

        private void stackPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The click counts only when the left button changed and all five buttons are
            // released; a click made while another button is held is ignored.
            if ((e.ChangedButton != MouseButton.Left) || (e.ButtonState != MouseButtonState.Released) || (e.LeftButton != MouseButtonState.Released) || (e.RightButton != MouseButtonState.Released) || (e.XButton1 != MouseButtonState.Released) || (e.XButton2 != MouseButtonState.Released)) return;// We're only interested in clicks of the left button.
            var s = sender as StackPanel;
            if (s == null) return;
           
            // The panel's DataContext must be a ServerView, and a null SelectServerCommand is
            // skipped.
            var sv = s.DataContext as ServerView;
            if (sv == null) return;
            if (sv.SelectServerCommand != null)
                sv.SelectServerCommand.Execute(null);
        }

        private void hyperlinkMessageLog_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Each click opens a new non-modal window, so repeated clicks open several.
            var messageWindow = new PIServerMessageWindow();            
            messageWindow.Show();
        }

        private void hyperlinkSettings_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            var window = new SettingsWindow();
            var settings = new BufferSettings();
            if (this.DataContext is ServerView)
            {
                var server = (ServerView)this.DataContext;
                settings.DefaultSelectedItem = server.Name;
                // A ServerView that has a Parent is marked not collective, even when IsCollective
                // is true.
                if (server.IsCollective && server.Parent == null)
                {
                    settings.IsDefaultSelectedItemCollective = true;
                }
                else
                {
                    settings.IsDefaultSelectedItemCollective = false;
                }
            }
            // The settings object is given the dialog as its Owner, and the dialog then gets the
            // settings as its DataContext.
            settings.Owner = window;

            window.DataContext = settings;
            window.Owner = Globals.GetParentWindow(this);
            window.ShowDialog();
        }

        private void ButtonBufferingStatusArrow_OnClick(object sender, RoutedEventArgs e)
        {
            // The casts assume the sender is a Button whose Content is an Image; anything else
            // throws. Flip's result is written back to the item's property.
            var img = (Image)((Button)sender).Content;
            if (!(img.DataContext is IServerItem)) return;
            var serverItem = (IServerItem)(img.DataContext);
            serverItem.BufferingStatusArrow = serverItem.BufferingStatusArrow.Flip();
        }

        private void ButtonRemainingCapacityArrow_OnClick(object sender, RoutedEventArgs e)
        {
            var img = (Image)((Button)sender).Content;
            // This handler checks for IRemainingCapacityArrow rather than IServerItem.
            if (!(img.DataContext is IRemainingCapacityArrow)) return;
            var serverItem = (IRemainingCapacityArrow)(img.DataContext);
            serverItem.RemainingCapacityArrow = serverItem.RemainingCapacityArrow.Flip();
        }


        private void ButtonEventsInQueueArrow_OnClick(object sender, RoutedEventArgs e)
        {
            var img = (Image)((Button)sender).Content;
            if (!(img.DataContext is IServerItem)) return;
            var serverItem = (IServerItem)(img.DataContext);
            serverItem.EventsInQueueArrow = serverItem.EventsInQueueArrow.Flip();
        }

        private void ButtonTotalEventsSentArrow_OnClick(object sender, RoutedEventArgs e)
        {
            var img = (Image)((Button)sender).Content;
            if (!(img.DataContext is IServerItem)) return;
            var serverItem = (IServerItem)(img.DataContext);
            serverItem.TotalEventsSentArrow = serverItem.TotalEventsSentArrow.Flip();
        }
    }
}
