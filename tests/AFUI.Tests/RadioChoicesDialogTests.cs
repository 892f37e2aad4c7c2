/*
 * Shows the internal AskWithRadioChoicesDialog with one choice's text box hidden, and checks that
 * the layout keeps every radio inside the group box. The type is loaded from the assembly that
 * holds StringList and created through its non-public constructor. Its private fields are then
 * read by name through reflection. No server is used; the dialog is shown and one DoEvents pass
 * lets its layout run.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The radio choices dialog (AskWithRadioChoicesDialog) with its three choices, each with an
    /// optional text box.
    /// </summary>
    public sealed class RadioChoicesDialogTests
    {
        /// <summary>
        /// throwOnError true: a missing type makes the class's static setup throw, which fails
        /// every test at once.
        /// </summary>
        private static readonly Type Dialog = typeof(StringList).Assembly.GetType("OSIsoft.AF.UI.Dialog.AskWithRadioChoicesDialog", true);

        private static Control Child(Form dialog, string name)
        {
            // Reads a non-public instance field by name; a wrong name makes GetField return null
            // and the call throw.
            return (Control)Dialog.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        }

        private static Form ShowWithTextBoxHidden(string hiddenTextChoice)
        {
            // true allows a non-public parameterless constructor.
            var dialog = (Form)Activator.CreateInstance(Dialog, true);
            Type choice = Dialog.GetNestedType("UserChoice", BindingFlags.Public | BindingFlags.NonPublic);
            // Enum.Parse turns the name, e.g. "ChoiceB", into the nested UserChoice value; false
            // hides that choice's text box.
            Dialog.GetMethod("SetChoiceTextVisibility").Invoke(dialog, new[] { Enum.Parse(choice, hiddenTextChoice), (object)false });
            dialog.Show();
            Application.DoEvents();
            return dialog;
        }

        [Fact]
        public void Show_TextBoxOfChoiceBHidden_AllThreeRadiosStayInTheGroup()
        {
            using (Form dialog = ShowWithTextBoxHidden("ChoiceB"))
            {
                Assert.True(Child(dialog, "radioChoiceB").Visible);
                // The radio's Bottom is compared with the group box's height, so a ChoiceC radio
                // pushed below the box would fail the check.
                Assert.True(Child(dialog, "radioChoiceC").Bottom <= Child(dialog, "groupBoxChoices").Height);
            }
        }
    }
}
