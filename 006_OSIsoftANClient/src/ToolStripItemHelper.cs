using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Forms;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    internal static class ToolStripItemHelper
    {
        /// <summary>
        /// Sets the specified toolstrip-item's enabled-state, and its tool-tip text based on ANValidationResult.
        /// </summary>
        /// <param name="toolStripItem">The tool-strip item.</param>
        /// <param name="result">The validation result.</param>
        /// <param name="hasPermissionText">The toolstrip item's tooltip when the validationresult has success. Typically this is null (i.e. don't change the tooltip).</param>
        public static void SetEnabledAndTooltip(this ToolStripItem toolStripItem, ANValidationResult result, [Localizable(true)] string hasPermissionText = null)
        {
            toolStripItem.Enabled = result.HasPermission;
            // On failure the tooltip carries the reason, so the disabled item explains itself.
            toolStripItem.ToolTipText = result.HasPermission ? hasPermissionText : result.LocalizedReason;
        }

        /// <summary>
        /// Sets the specified toolstrip-item's enabled-state, and its tool-tip text based on wpf-validationresult.
        /// </summary>
        /// <param name="toolStripItem">The tool-strip item.</param>
        /// <param name="result">The validation result.</param>
        /// <param name="hasPermissionText">The toolstrip item's tooltip when the validationresult has success. Typically this is null (i.e. don't change the tooltip).</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "toolStripItem cannot be null since it's an extension method.")]
        public static void SetEnabledAndTooltip(this ToolStripItem toolStripItem, ValidationResult result, [Localizable(true)] string hasPermissionText = null)
        {
            toolStripItem.Enabled = result.IsValid;
            // On failure the tooltip is the string form of the error content.
            toolStripItem.ToolTipText = result.IsValid ? hasPermissionText : result.ErrorContent.ToString();
        }
    }
}
