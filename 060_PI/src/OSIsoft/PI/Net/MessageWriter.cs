/*
 * Sends messages to the PI message log through a MessageUser taken from the session manager,
 * either for session 0 or for the session of a given channel. Write copies the fields of a
 * MessageEntry into one SendMessage call, setting the sources first when any are given; Dispose
 * releases the MessageUser.
 */
using System;

namespace OSIsoft.PI.Net
{
    public sealed class MessageWriter : IDisposable
    {
        private MessageUser _writer;

        public MessageWriter()
        {
            _writer = new MessageUser(SessionManager.Instance.GetPIMessageUser(0));
        }

        internal MessageWriter(OSIsoft.PI.Net.ClientChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            _writer = new MessageUser(SessionManager.Instance.GetPIMessageUser(channel.Connection.SessionID));
        }

        /// <summary>
        /// Passes straight through to the MessageUser; after Dispose, reading or setting it fails
        /// because _writer is null.
        /// </summary>
        public uint MaxMessageRate
        {
            get { return _writer.MaxMessageRate; }
            set { _writer.MaxMessageRate = value; }
        }

        public void Write(MessageEntry message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            // SetSources is called only when at least one of the three sources is non-null.
            if (message.Source1 != null || message.Source2 != null || message.Source3 != null)
                _writer.SetSources(message.Source1, message.Source2, message.Source3);

            _writer.SendMessage(message.ID, message.Parameters, message.Message, message.TimeStamp,
                message.OriginatingPIUser, message.OriginatingOSUser, message.OriginatingHost,
                message.Severity, message.Category, message.Priority);
        }

        public void Dispose()
        {
            // A second Dispose does nothing, because the first one clears _writer.
            if (_writer == null)
                return;

            _writer.Dispose();
            _writer = null;
        }
    }
}
