/*
 * Grid view for the unit conversion screen: it sets its tool tip and help topic, and stores
 * per-user integer and boolean settings under its own settings key.
 */
#region Using
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using System.Windows.Forms;
using OSIsoft.AF.UnitsOfMeasure;
using AFPlugInUOM.Properties;
#endregion

namespace AFPlugInUOM
{
#region UOM Grid View

    class UOMGridView : AFGridView
    {
        public UOMGridView()
            : base()
        {
            this.SetBtnShowToolTip(Resources.TT_UOMCalculatorPanel);
            HelpFile = "AF.chm";
            HelpTopic = @"GUID-04127A98-46EE-4C70-889A-995B718C13A0.html";
        }
        protected override string BaseRegistryString
        {
            // Appending "_UOMConversion" to the base key keeps these values apart from settings
            // stored under the base key itself.
            get { return string.Format("{0}_{1}", base.BaseRegistryString, "UOMConversion"); }
        }
        internal void SaveInt(string name, int value)
        {
            UserSettings.SaveInt(BaseRegistryString, name, value);
        }
        internal int GetInt(string name)
        {
            // Returns 0 when nothing has been saved, which the navigator reads as no stored panel
            // width.
            return UserSettings.GetInt(BaseRegistryString, name, 0);
        }
        internal void savePropertyState(string name, bool value)
        {
            UserSettings.SaveBool(BaseRegistryString, name, value);
        }
        /// <summary>
        /// The value argument is the default returned when no setting exists yet.
        /// </summary>
        internal bool getPropertyState(string name, bool value)
        {
            return UserSettings.GetBool(BaseRegistryString, name, value);
        }
    }
#endregion
}
