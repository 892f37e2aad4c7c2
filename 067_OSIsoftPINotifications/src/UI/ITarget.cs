using System;
using System.Collections.Generic;
using OSIsoft.AF;
using System.ComponentModel;
using System.Windows.Controls;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// holds current target
    /// </summary>
    public interface ITarget
    {
        /// <summary>
        /// the target name
        /// </summary>
        string Name { get; }
        
        /// <summary>
        /// the target ID
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// the path of the target element
        /// </summary>
        string Path { get; }

        /// <summary>
        /// flag if target is a template
        /// </summary>
        bool IsTemplate { get; }

        /// <summary>
        /// Gets whether or not the content full path is supported for element.
        /// </summary>
        bool IsElmentContentFullPathSupported { get; }

        /// <summary>
        /// get a list of analyses
        /// </summary>
        IEnumerable<IAnalysisViewModel> Analyses { get; }

        /// <summary>
        /// gets the attributes of the target element
        /// </summary>
        /// <returns>list of attributes</returns>
        IReadOnlyList<AttributeViewModel> GetAttributes();

        /// <summary>
        /// get the current attribute value
        /// </summary>
        /// <param name="attribute">Attribute</param>
        /// <returns>value</returns>
        object GetAttributeValue(AttributeViewModel attribute);

        /// <summary>
        /// Create a new analysis based off the target element of the notification
        /// </summary>
        /// <param name="name">the name of the analysis object</param>
        /// <param name="analysisRulePluginId">Plugin id to use</param>
        /// <param name="description">Description of the analysis</param>
        /// <returns>new analysis</returns>
        IAnalysisViewModel CreateAnalysis(string name, Guid analysisRulePluginId, string description);

        /// <summary>
        /// navigates to the target template
        /// </summary>
        /// <param name="plugInNavigator">the target plugin navigator</param>
        /// <param name="notificationRuleTemplate">Notification Rule Template</param>
        void NavigateToTemplate(IPlugInNavigation plugInNavigator, AFObject notificationRuleTemplate);
    }
}
