/*
 * Lets a property grid edit an enum value through a drop-down. EditValue shows a
 * FlagsEditorControl built from the current value and, once the drop-down closes, parses that
 * control's Flags text back into the value's own enum type.
 */
namespace OSIsoft.SMT.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;

    /// <summary>
    /// A UI type editor for flag enums using a checked list box.
    /// </summary>
    internal class FlagsUIEditor : UITypeEditor
    {

        public FlagsUIEditor()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            FlagsEditorControl editor = new FlagsEditorControl(value);
            // DropDownControl blocks until the drop-down closes, so Flags is read only after the
            // user has finished choosing.
            edSvc.DropDownControl(editor);

            return System.Enum.Parse(value.GetType(), editor.Flags);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }


    }
}
