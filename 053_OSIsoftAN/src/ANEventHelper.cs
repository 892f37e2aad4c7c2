using System;

namespace OSIsoft.AN
{
    /// <summary>
    /// Raises an event through a copy of its handler, so a subscriber leaving on another thread
    /// between the check and the call does not cause a null reference.
    /// </summary>
    internal static class ANEventHelper
    {
        public static void Raise(this EventHandler handler, object sender)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }

        public static void Raise<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            handler?.Invoke(sender, args);
        }

        public static void Raise(System.ComponentModel.PropertyChangedEventHandler handler, object sender, string propertyName)
        {
            handler?.Invoke(sender, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
