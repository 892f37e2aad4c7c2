/*
 * Wraps a native message-user handle that sets per-session source labels and a rate limit and
 * sends messages. Text goes to the native side as byte arrays with explicit lengths, and disposal
 * flushes the handle before destroying it.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A native message user of a session: it writes messages to the server's message log. A value
    /// that is not given goes as 0 (null text as the native null string).
    /// </summary>
    internal sealed class MessageUser : NativeHandle
    {
        public MessageUser(IntPtr pointer)
            : base(pointer)
        {
        }

        /// <summary>
        /// The getter and the setter use two differently named native calls, GetMaxMessageRate and
        /// SetMessageRate, on the same handle.
        /// </summary>
        public uint MaxMessageRate
        {
            get { return Message.GetMaxMessageRate(Pointer); }
            set { Message.SetMessageRate(Pointer, value); }
        }

        public void SetSources(string source1, string source2, string source3)
        {
            // The lengths are byte counts of the encoded text, not character counts.
            byte[] s1 = source1.ToByteArray(), s2 = source2.ToByteArray(), s3 = source3.ToByteArray();
            Message.SetSources(Pointer, s1, s1?.Length ?? 0, s2, s2?.Length ?? 0, s3, s3?.Length ?? 0);
        }

        public void SendMessage(int? id, IList<object> parameters, string message, DateTime? timeStamp,
            string originatingPIUser, string originatingOSUser, string originatingHost,
            MessageSeverity? severity, string category, int? priority)
        {
            byte[] text = message.ToByteArray(), piUser = originatingPIUser.ToByteArray(), osUser = originatingOSUser.ToByteArray(),
                host = originatingHost.ToByteArray(), categoryBytes = category.ToByteArray();
            using (var parameterArray = new VariantArray())
            {
                if (parameters != null)
                {
                    foreach (var parameter in parameters)
                    {
                        parameterArray.Add(parameter);
                    }
                }
                // Every optional value falls back to 0, so a missing time stamp sends 0 ticks and
                // a missing severity sends code 0; an empty parameter array is still passed when
                // parameters is null.
                int status = Message.Send(Pointer, id ?? 0, parameterArray.Pointer, text, text?.Length ?? 0,
                    timeStamp?.ToValidPITicks() ?? 0, piUser, piUser?.Length ?? 0, osUser, osUser?.Length ?? 0,
                    host, host?.Length ?? 0, (int)(severity ?? 0), categoryBytes, categoryBytes?.Length ?? 0, priority ?? 0);
                // A bad status from the send throws here, and the parameter array is still
                // disposed as the using block unwinds.
                PIStatus.ThrowIfBad(status);
            }
        }

        /// <summary>
        /// Flush runs first on the same pointer, because the pointer is no longer usable once
        /// DestructMessageUser has run.
        /// </summary>
        protected override void Destruct(IntPtr pointer)
        {
            Message.Flush(pointer);
            Message.DestructMessageUser(pointer);
        }
    }
}
