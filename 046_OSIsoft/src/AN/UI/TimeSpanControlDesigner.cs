using System.Windows.Forms.Design;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Design-time behaviour of TimeSpanControl: its height follows its one line of controls, so the
    /// designer offers horizontal resizing only.
    /// </summary>
    internal class TimeSpanControlDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get { return base.SelectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable); }
        }
    }
}
