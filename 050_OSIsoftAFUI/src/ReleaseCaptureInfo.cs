/*
 * Bundles a mouse button, a message number, a click count and a screen point into one mutable
 * object, filled by the constructor and read or replaced through plain properties.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    internal class ReleaseCaptureInfo
    {
        protected MouseButtons mMouseButton;
        protected int mMsg;
        protected int mClicks;
        /// <summary>
        /// Starts as Point.Empty, but the constructor always overwrites it with the supplied point.
        /// </summary>
        protected Point mScreenPoint = Point.Empty;

        /// <summary>
        /// Assigns through the property setters without checking or limiting any value.
        /// </summary>
        public ReleaseCaptureInfo(MouseButtons button, int msg, int clicks, Point screenPoint)
        {
            MouseButton = button;
            Msg = msg;
            Clicks = clicks;
            ScreenPoint = screenPoint;
        }

        public MouseButtons MouseButton
        {
            get { return mMouseButton; }
            set { mMouseButton = value; }
        }

        public int Msg
        {
            get { return mMsg; }
            set { mMsg = value; }
        }

        public int Clicks
        {
            get { return mClicks; }
            set { mClicks = value; }
        }

        public Point ScreenPoint
        {
            get { return mScreenPoint; }
            set { mScreenPoint = value; }
        }
    }
}
