/*
 * Binds an AFFromPIEventFactory to one PIServer and makes its post-processing step hand back each
 * value unchanged.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using System;

namespace OSIsoft.AF.PI
{
    internal sealed class EventFactoryWithoutPostProcessing : AFFromPIEventFactory
    {
        private readonly PIServer _piServer;
        /// <summary>
        /// Null is rejected here, and this is the only place the readonly field is set, so Server
        /// never returns null.
        /// </summary>
        public EventFactoryWithoutPostProcessing(PIServer piServer)
        {
            if (piServer == null)
            {
                throw new ArgumentNullException(nameof(piServer));
            }

            _piServer = piServer;
        }

        protected override PIServer Server => _piServer;
        /// <summary>
        /// Ignores streamID and isEventStateServerError and returns the same AFValue instance it
        /// was given.
        /// </summary>
        protected override AFValue PostProcessValue(int streamID, AFValue value, bool isEventStateServerError) => value;
    }
}
