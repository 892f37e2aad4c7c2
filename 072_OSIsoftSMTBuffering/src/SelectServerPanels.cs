/*
 * Creates one instance of each of three server selection panels on first use of the class and
 * shares them with every caller. NaN width and height leave each panel to size itself from its
 * layout.
 */
using System.Windows.Controls;

namespace OSIsoft.SMT.Buffering
{
    static class SelectServerPanels
    {
        internal static readonly SelectOtherServers SelectOtherServers = new SelectOtherServers
        {
            Width = double.NaN,
            Height = double.NaN,
        };

        internal static readonly SelectInterfaceServer SelectInterfaceServer = new SelectInterfaceServer
        {
            Width = double.NaN,
            Height = double.NaN,
        };

        internal static readonly SelectPIACEServers SelectPIACEServers = new SelectPIACEServers
        {
            Width = double.NaN,
            Height = double.NaN,
        };
    }
}
