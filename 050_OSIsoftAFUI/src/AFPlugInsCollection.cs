using System.Collections.ObjectModel;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides a <see langword="read-only"/> collection of <see cref="OSIsoft.AF.UI.AFPlugIns"/> for a system, see <see cref="OSIsoft.AF.PISystem"/>.
    /// </summary>
    internal class AFPlugInsCollection : KeyedCollection<AFIdentity, AFPlugIns>
    {
        PISystem afsystem;

        internal AFPlugInsCollection(PISystem afsystem)
        {
            // Empty plug-in groups are left out, so every entry in the collection has at least one
            // plug-in.
            this.afsystem = afsystem;
            // Add PlugIns for each addin only if there are any PlugIns for that addin
            if (afsystem.AnalysisRulePlugIns.Count > 0)
                Add((AFPlugIns)afsystem.AnalysisRulePlugIns);

            if (afsystem.DataReferencePlugIns.Count > 0)
                Add((AFPlugIns)afsystem.DataReferencePlugIns);

            if (afsystem.DeliveryChannelPlugIns.Count > 0)
                Add((AFPlugIns)afsystem.DeliveryChannelPlugIns);

            if (afsystem.TimeRulePlugIns.Count > 0)
                Add((AFPlugIns)afsystem.TimeRulePlugIns);
        }

        /// <summary>
        /// Gets the PISystem that owns the PlugIn.
        /// </summary>
        public PISystem PISystem { get { return afsystem; } }

        /// <summary>
        /// Gets the identity of the PlugInCollection which is AnyAddin, see <see cref="OSIsoft.AF.AFIdentity"/>.
        /// </summary>
        public AFIdentity Identity
        {
            // This is a fixed identity value, returned the same for every instance.
            get { return (AFIdentity)4161; }
        }

        /// <summary>
        /// PlugIn unique indentifer (ID) is the key.
        /// </summary>
        /// <param name="item">The item from which to retrieve the key.</param>
        /// <returns>The PlugIn unique indentifer (ID).</returns>
        protected override AFIdentity GetKeyForItem(AFPlugIns item)
        {
            // Each group is keyed by its own identity, so adding two groups with the same identity
            // throws ArgumentException.
            return item.Identity;
        }
    }
}
