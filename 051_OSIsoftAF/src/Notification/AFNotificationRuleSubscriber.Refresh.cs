/*
 * Pushes the effective config string into the cached delivery channel under LockObject and reports
 * whether the channel changed.
 */
using System;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Notification
{
	public sealed partial class AFNotificationRuleSubscriber
    {

        /// <summary>
        /// The effective string is this subscriber's own value; failing that, the template
        /// subscriber's when template-defined; otherwise the contact template's. Nothing happens
        /// when no string resolves, no channel is cached, or the strings already match.
        /// StartInitializing guards the assignment, and a setter that throws is only traced, which
        /// leaves the result false.
        /// </summary>
        internal bool UpdateDeliveryChannel()
        {
            bool bUpdate = false;
            lock (LockObject)
            {
                string str;
                if (_configString != null)
                {
                    str = _configString;
                }
                else if (IsDefinedByTemplate)
                {
                    str=SubscriberDefinedOnTemplate?.ConfigString;
                }
                else{
                    str=ContactTemplate?.ConfigString;
                }
                
                if ((str != null) && (_deliveryChannel != null) && !AFSupport.StringCompare(str, _deliveryChannel?.ConfigString))
                {
                    if (_deliveryChannel.StartInitializing())
                    {
                        try
                        {
                            _deliveryChannel.ConfigString = str;
                            SetBool(ref bUpdate);
                        }
                        catch (Exception e)
                        {
                            if (AFETWTrace.IsErrorEnabled)
                            {
                                AFETWTrace.WriteError(e);
                            }
                        }
                        finally
                        {
                            _deliveryChannel.FinishInitializing();
                        }
                    }
                }
            }
            return bUpdate;
        }
    }
}
