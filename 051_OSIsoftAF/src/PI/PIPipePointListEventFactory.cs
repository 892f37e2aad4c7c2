/*
 * Passes each value read from a pipe's streams to that pipe's PublishInitialEvent. It returns the
 * value when it was published and null otherwise, which is how ProcessAddSignups counts initial
 * events; the server-error flag is not consulted.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    internal class PIPipePointListEventFactory : OSIsoft.AF.Data.AFFromPIEventFactory
    {
        PIServerPipe _pipe;

        internal PIPipePointListEventFactory(PI.PIServerPipe pipe)
        {
            _pipe = pipe;
        }

        protected override PIServer Server
        {
            get { return _pipe._server; }
        }

        protected override AFValue PostProcessValue(int streamID, AFValue afval, bool isEventStateServerError)
        {
            if (_pipe.PublishInitialEvent(streamID, afval))
            {
                return afval;
            }
            return null;
        }
    }
}
