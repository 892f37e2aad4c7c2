/*
 * Turns a plug-in's strongly typed Send method into one send path that takes any delivery channel.
 * When the PlugIn is assigned, PlugInSet uses reflection to build _sendDelegate. Normal sends and
 * test sends both go through SendProcessedResult and that delegate. A test send wraps the given
 * result in a new ANProcessedDeliveryFormat and passes test as true. The PlugIn must be set before
 * any send; otherwise the delegate is still null and sending throws "No send method".
 */
using System;
using System.Linq;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Notification;
using OSIsoft.AN.Service;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Extend this class instead of <see cref="ANDeliveryChannelConfigurationManagerBase"/> to support the message formatting framework.
    /// </summary>
    public abstract class ANFormattableDeliveryChannelConfigurationManager : ANDeliveryChannelConfigurationManagerBase, IANMessageConfigurationManager, IANDeliveryFormatTestable
    {
        /// <summary>
        /// The default result ID that is normally used when calling ANNotification.Format for simple formatting.
        /// </summary>
        public const string DefaultPropertyName = "Body";

        /// <summary>
        /// These names are matched by reflection against methods on the channel type, the plug-in
        /// type and this class, so renaming any of those methods breaks the lookup at run time.
        /// </summary>
        private const string GetTestConfigStringMethodName = "GetTestConfigString";
        private const string SendFormattedResultsMethodName = "Send";
        private const string WrapSendDelegateMethodName = "WrapSendDelegate";

        #region private fields

        /// <summary>
        /// Stays null until UpdateSendDelegate succeeds.
        /// </summary>
        private SendDelegate _sendDelegate;
        #endregion

        #region private delegate definitions
        private delegate void SendDelegate(ANProcessedDeliveryFormat processedFormat, AFDeliveryChannel recipient, bool test);
        /// <summary>
        /// Matches an instance Send(ANProcessedDeliveryFormat, bool) on T when it is bound as an
        /// open-instance delegate: the first parameter receives the object the method runs on.
        /// </summary>
        private delegate void SendDelegate<T>(T recipient, ANProcessedDeliveryFormat processedFormat, bool test) where T : AFDeliveryChannel;
        #endregion

        #region public overridable methods
        /// <summary>
        /// Override this method to return a DeliveryFormat that provides Delivery Channel specific default Format settings.
        /// <para>
        /// <see cref="IANMessageConfigurationManager.CreateGlobalFormat"/>
        /// </para>
        /// <para>
        /// Return null if there are no Delivery Channel specific default settings.
        /// </para>
        /// </summary>
        /// <returns></returns>
        public virtual DeliveryFormat CreateGlobalFormat()
        {
            return null;
        }

        /// <summary>
        /// Override this to provide a rich text editor for resulting message.
        /// <para>
        /// Optional.
        /// </para>
        /// </summary>
        /// <returns></returns>
        public virtual Type GetEditorType()
        {
            return null;
        }

        #endregion

        #region IANMessageConfigurationManager Members

        /// <summary>
        /// If the override throws, the exception is logged and traced and null is returned, so a
        /// failing override behaves like one that supplies no defaults.
        /// </summary>
        DeliveryFormat IANMessageConfigurationManager.CreateGlobalFormat()
        {
            DeliveryFormat result = null;
            try
            {
                result = CreateGlobalFormat();
            }
            catch (Exception ex)
            {
                _Logger.Error(ex, "Failure initializing global default for Delivery Channel '{0}'", Name);
                AFTrace.TraceEvent(ex);
                AFTrace.TraceError("Failure initializing global default for Delivery Channel '{0}'", Name);
            }
            return result;
        }

        void IANMessageConfigurationManager.SendProcessedResult(ANProcessedDeliveryFormat processedFormat, AFDeliveryChannel recipient)
        {
            SendProcessedResult(processedFormat, recipient, false);
        }
        #endregion

        #region IANDeliveryFormatTestable Members

        string IANDeliveryFormatTestable.GetTestConfigString(AFDeliveryChannel testRecipient)
        {
            return GetTestConfigString(testRecipient);
        }

        /// <summary>
        /// The caller's version is given to the new wrapper, so Version carries that value instead
        /// of the public constructor's default.
        /// </summary>
        void IANDeliveryFormatTestable.TestProcessedResult(int version, ANProcessedDeliveryFormatResult processedFormat, AFDeliveryChannel testRecipient)
        {
            ANProcessedDeliveryFormat processedDeliveryFormat = new ANProcessedDeliveryFormat(version);
            processedDeliveryFormat.SerializableResult = processedFormat;
            SendProcessedResult(processedDeliveryFormat, testRecipient, true);
        }

        #endregion

        #region private helper methods

        private string GetTestConfigString(AFDeliveryChannel deliveryChannel)
        {
            if (deliveryChannel == null)
                return null;
            // An empty type array selects the public parameterless overload on the channel's
            // runtime type.
            var configMethod = deliveryChannel.GetType().GetMethod(GetTestConfigStringMethodName, new Type[0]);
            if (configMethod != null)
            {
                string result;
                try
                {
                    // The "as" cast turns a non-string return value into null. Exceptions raised
                    // through Invoke are traced and also give null.
                    result = configMethod.Invoke(deliveryChannel, null) as string;
                }
                catch (Exception ex)
                {
                    AFTrace.TraceEvent(ex);
                    AFTrace.TraceError("Failure getting test ConfigString from '{0}'", deliveryChannel.Name);
                    result = null;
                }
                return result;
            }
            else
            {
                // A channel type with no such method throws, unlike a method that exists but
                // fails, which returns null.
                throw new NotSupportedException();
            }
        }

        private void UpdateSendDelegate()
        {
            try
            {
                // The plug-in's Send must be a public method taking exactly
                // (ANProcessedDeliveryFormat, bool).
                var sendFormattedResults = PlugIn.GetPlugInType().GetMethod(SendFormattedResultsMethodName, new Type[] { typeof(ANProcessedDeliveryFormat), typeof(bool) });
                if (sendFormattedResults != null)
                {
                    // Binding this instance method to SendDelegate<T> creates an open-instance
                    // delegate. For plug-in type X, calling it as d(x, format, test) runs
                    // x.Send(format, test).
                    var sendDelegateT = Delegate.CreateDelegate(typeof(SendDelegate<>).MakeGenericType(PlugIn.GetPlugInType()), sendFormattedResults);
                    // WrapSendDelegate is private and generic, so it is found with NonPublic and
                    // Static flags, closed over the plug-in type, and then invoked.
                    var wrapSendDelegate = typeof(ANFormattableDeliveryChannelConfigurationManager).GetMethod(WrapSendDelegateMethodName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).MakeGenericMethod(new Type[] { PlugIn.GetPlugInType() });
                    _sendDelegate = wrapSendDelegate.Invoke(null, new object[] { sendDelegateT }) as SendDelegate;
                    return;
                }
            }
            catch { }

            // Any failure during lookup or binding ends up here, so the caller sees an ANException
            // instead of the reflection exception.
            throw new ANException(string.Format("Couldn't load formatting for PlugIn '{0}' because the Send method could not be located", PlugIn.Name));
        }

        private static SendDelegate WrapSendDelegate<T>(SendDelegate<T> d) where T : AFDeliveryChannel
        {
            // Puts the arguments in the order the plug-in's Send expects and casts the recipient
            // to T with "as".
            return (p, r, t) =>
            {
                d(r as T, p, t);
            };
        }

        private void SendProcessedResult(ANProcessedDeliveryFormat processedFormat, AFDeliveryChannel recipient, bool test)
        {
            try
            {
                if (_sendDelegate != null)
                {
                    // Any failure is traced with the recipient's name, or "<null>", and then
                    // rethrown unchanged by the bare throw.
                    _sendDelegate(processedFormat, recipient, test);
                }
                else
                {
                    throw new ANException("No send method");
                }
            }
            catch
            {
                var recipientString = recipient != null ? recipient.Name : "<null>";
                AFTrace.TraceError("Failure sending formatted message to '{0}'", recipientString);
                throw;
            }
        }

        #endregion

        #region protected overridden methods

        /// <summary>
        /// Called when the PlugIn has been assigned.
        /// </summary>
        protected sealed override void PlugInSet()
        {
            // The method is sealed so a subclass cannot skip building the send delegate. An
            // ANException from here reaches whoever assigned the PlugIn.
            UpdateSendDelegate();
        }

        #endregion

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }
}
