using System;
using System.Collections.Generic;
using System.ComponentModel;

using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Asset;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN
{
    /// <summary>
    /// Handles managing analysis global configuration settings for the PI System.
    /// </summary>
    internal interface IANGlobalConfigurationStore : IANWCFClientConfigurator<IANClientToManagerWCFContract>, IEditableObject
    {
        /// <summary>
        /// Occurs when configuration changed. 
        /// </summary>
        event EventHandler ConfigurationChanged;

        /// <summary>
        /// PI System that store configuration settings
        /// </summary>
        PISystem PISystem { get; }

        /// <summary>
        /// Gets the ID of pi system that contains this configuration.
        /// </summary>
        /// <value>
        /// The ID of PI system.
        /// </value>
        Guid PISystemID { get; }

        /// <summary>
        /// Gets the friendly name of pi system that contains this configuration.
        /// </summary>
        /// <value>
        /// The friendly name of PI system.
        /// </value>
        String PISystemName { get; }

        /// <summary>
        /// Gets list of group ids.
        /// Parameter groups ids returned are by host if configuration relates to an analysis configuration.
        /// Parameter groups ids returned are by analysis service if configuration relates to a global analysis configuration.
        /// </summary>
        /// <param name="groupIDsInUse">List of group ids from other analysis configurations.</param>
        /// <returns>set of groups in use</returns>
        bool TryGetGroupIDsInUse(out IList<Int16> groupIDsInUse);

        /// <summary>
        /// Determines whether analysis service configuration contains property by given name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>returns booleans value for analysis service configuration attribute exists</returns>
        bool Contains(string propertyName);

        /// <summary>
        /// Gets analysis service configuration attribute value by given attribute name.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="propertyValue">Value of the property (out).</param>
        /// <returns>Value of the property.</returns>
        bool TryGetValue(string propertyName, out string propertyValue);

        /// <summary>
        /// Sets analysis service configuration attribute value by given attribute name.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="propertyValue">Value of the property (in).</param>
        void SetValue(string propertyName, string propertyValue);

        /// <summary>
        /// Removes analysis service configuration attribute by given attribute name.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        bool Remove(string propertyName);

        /// <summary>
        /// Updates analysis service global configuration in PI System.
        /// </summary>
        void UpdateConfiguration();
    }

}
