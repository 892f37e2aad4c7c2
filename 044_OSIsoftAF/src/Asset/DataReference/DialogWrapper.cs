namespace OSIsoft.AF.Asset.DataReference
{
    using OSIsoft.AF.PI;
    using OSIsoft.AF.UI;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Encapsulates dialogs to prevent .NET from binding to the signature of referenced methods at JIT time. This is
    /// necessary because .NET versions before 4.0.30319 and Visual Studio versions before 2010 JIT-compile each method
    /// upon being called even if the method is never executed.
    /// </summary>
    internal static class DialogWrapper
    {
        /// <summary>
        /// Opens the point search dialog for one server and returns whatever points the user
        /// picked.
        /// </summary>
        public static IList<PIPoint> ShowTagSearch(
            IWin32Window owner,
            string piServerName,
            bool multiSelect)
        {
            // A server name given as the literal "%Server%" placeholder is swapped for the default
            // server's name; if there is no default server the placeholder is passed on unchanged.
            if (!string.IsNullOrEmpty(piServerName) && piServerName == "%Server%")
            {
                PIServer defaultPIServer = AFHelper.DefaultPIServer;
                if (defaultPIServer != null)
                {
                    piServerName = defaultPIServer.Name;
                }
            }

            // do not enumerate points, create temporary PIPoint objects if in quick-search tag found mode
            // otherwise, a count operation will be performed after every search, which can take a long time
            // in certain circumstances (e.g., when the underlying gateway is configured with a small number of tags).
            var result = AFOperations.FindPIPoints(owner, piServerName, multiSelect, false);
            return result;
        }

        public static void ShowPointPropertySheet(IWin32Window owner, IEnumerable<PIPoint> pointList)
        {
            // Copying into a list makes Count available and enumerates the sequence once; points
            // can never be null here, so only the empty case returns early.
            List<PIPoint> points = new List<PIPoint>(pointList);
            if (points == null || points.Count <= 0)
            {
                return;
            }

            // A single point goes to the single-object overload, so the sheet shows that point
            // alone and not a one-entry collection.
            if (points.Count == 1)
            {
                AFOperations.ShowProperties(owner, points[0]);
            }
            else
            {
                AFOperations.ShowProperties(owner, points);
            }
        }

        /// <summary>
        /// Returns null when the dialog result is not a PIServer, for example when the user closes
        /// it without choosing a server.
        /// </summary>
        public static PIServer ShowConnectionsDialog(IWin32Window owner)
        {
            PIServer lastConnectedServer = AFOperations.ShowPIServers(owner, null, false) as PIServer;
            return lastConnectedServer;
        }
    }
}
