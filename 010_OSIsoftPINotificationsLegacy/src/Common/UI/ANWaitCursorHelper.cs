/*
 * Shows the wait cursor through the base cursor helper and, when given a control, puts a status
 * message on it that disposal blanks again.
 */
namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    using System.Windows.Forms;

    public sealed class ANWaitCursorHelper : ANCursorHelper
    {
        public ANWaitCursorHelper() : base(Cursors.WaitCursor) { }

        public ANWaitCursorHelper(ANUserControl control, string statusMessage)
        : base(Cursors.WaitCursor)
        {
            _control = control;

            // A null control is allowed, and then no message is shown.
            if (_control != null)
            {
                _control.Status = statusMessage;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(true);

            if (_control != null)
            {
                _control.Status = string.Empty;
            }
        }

        private ANUserControl _control;
    }
}
