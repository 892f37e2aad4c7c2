/*
 * Polls buffer health and the list of buffered servers in the background and shows them through a
 * BufferingManagerView used as the DataContext. The constructor runs the first fetch on a pool
 * thread. Then, on the UI scheduler, it marks the initial display as shown, updates the view and
 * starts a DispatcherTimer. Each tick stops the timer, repeats the fetch and restarts the timer
 * only after the update, so one poll finishes before the next begins. The click and mouse handlers
 * move the view between the global level and a chosen server.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Interaction logic for BufferingManager.xaml
    /// </summary>
    public partial class BufferingManager : UserControl
    {
        private TaskScheduler _contextUI;
        private System.Windows.Threading.DispatcherTimer _dispatcherTimer;
        private BufferingManagerView _display = new BufferingManagerView();
       
        public BufferingManager()
        {
            InitializeComponent();
    
            // This must be captured while constructing on the UI thread, so that the continuations
            // can touch _display and the dispatcher timer.
            _contextUI = TaskScheduler.FromCurrentSynchronizationContext();
            this.DataContext = _display;

            Task<Tuple<OSIsoft.PI.Net.BufferHealth.BufferHealth, OSIsoft.PI.Net.BufferConfiguration.BufferedServerInformation, string>>.Factory.StartNew(() =>
            {
                OSIsoft.I18N.LanguageRegistry.SetMyCurrentThreadUICulture(true);

                OSIsoft.PI.Net.BufferHealth.BufferHealth health = null;
                OSIsoft.PI.Net.BufferConfiguration.BufferedServerInformation bufferedServers = null;
                string errorMessage = null;
                // Each call is caught on its own, so one failure still lets the other result
                // through; if both fail, the second message replaces the first.
                try { health = PI.Net.Buffer.GetHealth(System.Globalization.CultureInfo.CurrentCulture.LCID); } catch (Exception ex) { errorMessage = ex.Message; }
                try { bufferedServers = PI.Net.Buffer.GetBufferedServers(true, System.Globalization.CultureInfo.CurrentCulture.LCID); } catch (Exception ex) { errorMessage = ex.Message; }
                return new Tuple<PI.Net.BufferHealth.BufferHealth,
                    PI.Net.BufferConfiguration.BufferedServerInformation, string>(health, bufferedServers,errorMessage);

            }).ContinueWith((t) =>
            {
                // Set whether or not the fetch succeeded, so that MainUIVisibilityConverter can
                // leave the waiting state.
                _display.InitialDisplayShown = true;
                if (!t.IsFaulted)
                {
                    _display.UpdateDisplay(t.Result.Item1, t.Result.Item2, t.Result.Item3);
                    // The view itself is the root item shown at the global level.
                    _display.DisplayItem = _display;
                }

                _dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                _dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                // Three seconds counted from when the previous update finishes, since the timer is
                // stopped during each poll.
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                _dispatcherTimer.Start();

            }, _contextUI);

            
        }

        
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here keeps a slow fetch from stacking ticks.
            _dispatcherTimer.Stop();
                                              
            Task<Tuple<OSIsoft.PI.Net.BufferHealth.BufferHealth, OSIsoft.PI.Net.BufferConfiguration.BufferedServerInformation, string>>.Factory.StartNew(() =>
            {
                OSIsoft.I18N.LanguageRegistry.SetMyCurrentThreadUICulture(true);

                OSIsoft.PI.Net.BufferHealth.BufferHealth health = null;
                OSIsoft.PI.Net.BufferConfiguration.BufferedServerInformation bufferedServers = null;
                string errorMessage = null;
                try { health = PI.Net.Buffer.GetHealth(System.Globalization.CultureInfo.CurrentCulture.LCID); } catch (Exception ex) { errorMessage = ex.Message; } 
                try { bufferedServers = PI.Net.Buffer.GetBufferedServers(true, System.Globalization.CultureInfo.CurrentCulture.LCID); } catch (Exception ex) { errorMessage = ex.Message; }
                return new Tuple<PI.Net.BufferHealth.BufferHealth, 
                    PI.Net.BufferConfiguration.BufferedServerInformation,string>(health, bufferedServers,errorMessage);
                    
            }).ContinueWith((t) =>
            {
                if (!t.IsFaulted)
                {
                    try
                    {
                        _display.UpdateDisplay(t.Result.Item1, t.Result.Item2, t.Result.Item3);
                    }
                    catch (AggregateException ag_ex) { Globals.WriteError(ag_ex); }
                    catch (Exception ex) { Globals.WriteError(ex); }                                         
                }
               // Restarted even after a faulted task or an update error, so polling continues.
               _dispatcherTimer.Start();

            }, _contextUI); 
        }

        private void buttonGlobalMenu_Click(object sender, RoutedEventArgs e)
        {
            contextMenuGlobal.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenuGlobal.PlacementTarget = buttonGlobalMenu;
            contextMenuGlobal.IsOpen = true;
        }

        private void buttonLevel1Menu_Click(object sender, RoutedEventArgs e)
        {
            contextMenuLevel1.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenuLevel1.PlacementTarget = buttonLevel1Menu;
            contextMenuLevel1.IsOpen = true;
        }

        private void buttonGlobal_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the global level by showing the root item and clearing both menu levels.
            _display.DisplayItem = _display;
            _display.Level1Menu = null;
            _display.Level2Menu = null;
        }

        private void buttonLevel1_Click(object sender, RoutedEventArgs e)
        {
            // The button's data context is the root view, and its Level1Menu is the server
            // currently selected at that level.
            ServerView server = ((BufferingManagerView)((Button)sender).DataContext).Level1Menu;
            if (server == null) { return; }

            if (server.SelectServerCommand != null)
            {
                server.SelectServerCommand.Execute(null);
            }
        }

        private void listBoxServer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button release selects a server; the row Grid's DataContext carries the
            // ServerView.
            if (e.ChangedButton != MouseButton.Left) { return; }            
            ServerView server = ((Grid)sender).DataContext as ServerView;
            if (server == null) { return; }

            if (server.SelectServerCommand != null)
            {
                server.SelectServerCommand.Execute(null);
            }
        }
    }
}
