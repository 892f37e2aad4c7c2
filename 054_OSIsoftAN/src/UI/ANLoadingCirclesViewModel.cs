using System;
using System.Windows.Threading;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Drives a spinner by advancing an angle on a background-priority dispatcher timer while
    /// spinning.
    /// </summary>
    internal class ANLoadingCirclesViewModel : ANNotifyPropertyChanged
    {
        private DispatcherTimer _spinTimer;
        private double _spinAngle;
        private bool _isSpinning;
        private string _colorHexCode = "#FF007DC3";

        public ANLoadingCirclesViewModel()
        {
            _spinTimer = new DispatcherTimer(DispatcherPriority.Background);
            // Ten steps of 36 degrees at 80 ms make one full turn in 800 ms.
            _spinTimer.Interval = TimeSpan.FromMilliseconds(80);
            _spinTimer.Tick += OnSpinTick;
        }

        /// <summary>
        /// Gets or sets the actual spin angle.
        /// </summary>
        public double SpinAngle
        {
            get { return _spinAngle; }
            private set 
            { 
                _spinAngle = value; 
                OnPropertyChanged("SpinAngle");
            }
        }

        public string ColorHexCode
        {
            get { return _colorHexCode; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the circle is spinning.
        /// </summary>
        public bool IsSpinning
        {
            get { return _isSpinning; }
            private set 
            { 
                _isSpinning = value;
                OnPropertyChanged("IsSpinning");
            }
        }

        /// <summary>
        /// Starts the spin of the circle since if the circle is not already spinning
        /// </summary>
        public void StartSpin()
        {
            // The guards make Start and Stop idempotent, so repeated calls neither restart the
            // timer nor raise extra notifications.
            if (IsSpinning == false)
            {
                _spinTimer.Start();
                IsSpinning = true;
            }
        }

        /// <summary>
        /// Stops the spin of the circle since if the circle is already spinning
        /// </summary>
        public void StopSpin()
        {
            if (IsSpinning == true)
            {
                _spinTimer.Stop();
                IsSpinning = false;
            }
        }

        private void OnSpinTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle in 0 to 324; for example 324 + 36 wraps to 0.
            SpinAngle = (SpinAngle + 36) % 360;
        }
    }
}
