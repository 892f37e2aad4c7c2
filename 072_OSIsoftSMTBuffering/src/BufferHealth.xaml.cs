/*
 * Shows a buffering health icon with a tooltip, and can refresh them on a timer. RefreshHealth
 * gets a state from CheckBufferingHealth and reads the control's width on the UI thread.
 * UpdateHealth then picks an icon frame to fit that width, and UpdateTooltip builds text from the
 * state and the collective and server names. StartAutoRefresh drives RefreshHealth from a
 * System.Threading.Timer, so refreshes run off the UI thread and every change to the image goes
 * through Globals.RunOnUIThread. _currentHealth keeps the last state so that resizes and tooltips
 * reuse it without a new check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Threading;
using System.ComponentModel;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Interaction logic for BufferHealth.xaml
    /// </summary>
    public partial class BufferHealth : UserControl
    {
        private enum Health { Good, Warning, Bad, NotConfigured, Disabled }
        /// <summary>
        /// Starts at NotConfigured, so a resize before the first refresh draws the Bad icon.
        /// </summary>
        private Health _currentHealth = Health.NotConfigured;

        private TimeSpan _autoRefreshInterval;
        private string _piCollectiveName;
        private string _piServerName;


        /// <summary>
        /// Every other constructor chains here, so the XAML parts and Globals are set up before any
        /// field is assigned.
        /// </summary>
        public BufferHealth()
        {

            InitializeComponent();
            Globals.Initialize();
                                               
        }

        public BufferHealth(string piServerName) : this()
        {
            _piServerName = piServerName;
        }

        public BufferHealth(TimeSpan autoRefreshInterval) : this()
        {
            _autoRefreshInterval = autoRefreshInterval;
        }

        public BufferHealth(string piServerName, TimeSpan autoRefreshInterval) : this()
        {
            _piServerName = piServerName;
            _autoRefreshInterval = autoRefreshInterval;
        }

        public BufferHealth(string piCollectiveName, string piServerName, TimeSpan autoRefreshInterval) : this()
        {
            _piCollectiveName = piCollectiveName;
            _piServerName = piServerName;
            _autoRefreshInterval = autoRefreshInterval;
        }


        public string PIServerName
        {
            get { return _piServerName; }
            set{ _piServerName = value; }
        }

        public string PICollectiveName
        {
            get { return _piCollectiveName; }
            set { _piCollectiveName = value; }
        }

        /// <summary>
        /// Setting this while a timer runs leaves the running timer unchanged; StartAutoRefresh
        /// must be called again to apply the new interval.
        /// </summary>
        public TimeSpan AutoRefreshInterval
        {
            get { return _autoRefreshInterval; }
            set { _autoRefreshInterval = value; }
        }

        private TimerCallback tcb; private Timer timer; 
        private AutoResetEvent are = new AutoResetEvent(false);

        public void StartAutoRefresh()
        {
            // A zero interval means auto-refresh is off, and no timer is created.
            if (_autoRefreshInterval == default(TimeSpan)) { return; }

            if (tcb == null) { tcb = new TimerCallback(TimerRefreshHealth); }
            // Disposing any existing timer first means a repeated call replaces the timer rather
            // than adding a second one.
            StopAutoRefresh();
         
            if (timer == null)
            {
                int intervalmilliseconds;
                // Timer takes an int period, so intervals longer than int.MaxValue milliseconds
                // (about 24.8 days) are clamped to that value.
                if (_autoRefreshInterval.TotalMilliseconds > int.MaxValue)
                {
                    intervalmilliseconds = int.MaxValue;
                }
                else
                {
                    intervalmilliseconds = (int)_autoRefreshInterval.TotalMilliseconds;
                }
                // A due time of 0 runs the first refresh at once; later ones follow every interval
                // on a thread-pool thread.
                timer = new Timer(tcb, are, 0, intervalmilliseconds);
            }     
         
        }

        private void TimerRefreshHealth(Object stateInfo)
        {
            
            RefreshHealth();
        }

        public void StopAutoRefresh()
        {
            if(timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Can be called from any thread. ActualWidth is read through RunOnUIThread because it
        /// belongs to the UI thread; if retVal stays null, width remains 0, which makes
        /// UpdateHealth take the first icon frame.
        /// </summary>
        public void RefreshHealth()
        {                       
            Health health = CheckBufferingHealth();
            double width = 0;
            object retVal = null;

            Globals.RunOnUIThread(() => { retVal = this.ActualWidth; });
            if(retVal != null) { width = (double)retVal; }
           
            UpdateHealth(health, width);

            UpdateTooltip();
        }

        private void UpdateHealth(Health health, double width)
        {
            _currentHealth = health;

            IconBitmapDecoder icbdHealth = null;
            // NotConfigured, Disabled and any other value all share the Bad icon, and only the
            // tooltip text tells them apart.
            switch (health)
            {
                case Health.Good:
                    icbdHealth = new IconBitmapDecoder(Globals.IconStreamGood, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                    break;
                case Health.Warning:
                    icbdHealth = new IconBitmapDecoder(Globals.IconStreamWarning, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                    break;
                case Health.Bad:
                    icbdHealth = new IconBitmapDecoder(Globals.IconStreamBad, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                    break;
                case Health.NotConfigured:
                    icbdHealth = new IconBitmapDecoder(Globals.IconStreamBad, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                    break;
                case Health.Disabled:
                    icbdHealth = new IconBitmapDecoder(Globals.IconStreamBad, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                    break;
                default:
                    icbdHealth = new IconBitmapDecoder(Globals.IconStreamBad, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                    break;
            }
           
            BitmapFrame frame = null; BitmapFrame frame_large = null;
            // Takes the first frame, in decoder order, that is at least as wide as the control,
            // and otherwise the widest frame. Example: with frames 16, 32 and 48 and a width of
            // 30, the 16 frame is skipped and 32 is chosen; with a width of 100 none fits, so 48
            // is used.
            foreach (BitmapFrame bf in icbdHealth.Frames)
            {
                if(bf.Width >= width)
                {
                    frame = bf;
                    break;
                }
                else
                {
                    if(frame_large == null || frame_large.Width < bf.Width)
                        frame_large = bf;
                }
            }

            if (frame == null) { frame = frame_large; }
            // A frozen frame built on this thread can be assigned to the Image on the UI thread.
            if (frame != null && frame.CanFreeze) { frame.Freeze(); }

            Globals.RunOnUIThread(() => { imageHealth.Source = frame; });
        }

        private void UpdateTooltip()
        {
            string health = null;
            switch (_currentHealth)
            {
                case Health.Good:
                    health = Properties.Resources.Good;
                    break;
                case Health.Warning:
                    health = Properties.Resources.Warning;
                    break;
                case Health.Bad:
                    health = Properties.Resources.Error;
                    break;
                case Health.NotConfigured:
                    health = Properties.Resources.Not_configured;
                    break;
                case Health.Disabled:
                    health = Properties.Resources.Disabled;
                    break;
                default:
                    health = Properties.Resources.Unknown;
                    break;
            }

            // With neither name set the global text is used, and with only a server name the
            // server text is used. A collective name always takes the third format, even when the
            // server name is empty.
            if (string.IsNullOrEmpty(_piCollectiveName) && string.IsNullOrEmpty(_piServerName))
            {
                health = string.Format(Properties.Resources.Global_health___0_, health);
            }
            else if (string.IsNullOrEmpty(_piCollectiveName))
            {
                health = string.Format(Properties.Resources._0__health___1_, _piServerName, health);
            }
            else
            {
                health = string.Format(Properties.Resources._0___1__health___2_, _piCollectiveName, _piServerName, health);
            }

            Globals.RunOnUIThread(() => { imageHealth.ToolTip = health; });

        }


        /// <summary>
        /// r.Next(1, 10) returns 1 through 9. A 1 gives Bad, a 2 or 3 gives Warning, and 4 through
        /// 9 give Good, so the chances are about one, two and six in nine.
        /// </summary>
        private Health CheckBufferingHealth()
        {
            int healthCheck = r.Next(1, 10);
            
            if (healthCheck == 1)
            {
                return Health.Bad;
            }
            else if (healthCheck <= 3)
            {
                return Health.Warning;
            }
            else
            {
                return Health.Good;
            }
        }
        private Random r = new Random();
        
        /// <summary>
        /// Redraws the current state at the new width without a new health check, and is skipped in
        /// the designer.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateHealth(_currentHealth, e.NewSize.Width);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }


    }
}
