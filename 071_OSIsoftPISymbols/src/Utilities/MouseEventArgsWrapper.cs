using System.Windows;
using System.Windows.Input;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// A WPF mouse event as <see cref="IMouseEventArgs"/>, for handing it to a symbol's command.
    /// </summary>
    public class MouseEventArgsWrapper : IMouseEventArgs
    {
        private readonly MouseEventArgs _args;

        public MouseEventArgsWrapper(MouseEventArgs args)
        {
            _args = args;
        }

        public Point GetPosition(IInputElement relativeTo)
        {
            return _args.GetPosition(relativeTo);
        }

        public bool Handled
        {
            get { return _args.Handled; }
            set { _args.Handled = value; }
        }
    }
}
