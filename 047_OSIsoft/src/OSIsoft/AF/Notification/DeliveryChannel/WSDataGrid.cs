/*
 * Lets a WPF DataGrid begin an edit while a cell or row validation error is present. It overrides
 * the base decision when the base refused and either error flag was set.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.AF.Notification.DeliveryChannel {
    public class WSDataGrid : DataGrid {
        protected override void OnCanExecuteBeginEdit(CanExecuteRoutedEventArgs e) {
            Boolean val1 = false;
            Boolean val2 = false;

            // base HasCellValidationError protected property value
            BindingFlags bf = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            // Reads the non-public HasCellValidationError and HasRowValidationError by reflection;
            // if a property is not found, its flag stays false and the base result stands.
            PropertyInfo pi_HasCellValidationError = GetType().BaseType.GetProperty("HasCellValidationError", bf);
            PropertyInfo pi_HasRowValidationError = GetType().BaseType.GetProperty("HasRowValidationError", bf);
            if (pi_HasCellValidationError != null)
                val1 = (Boolean)pi_HasCellValidationError.GetValue(this, null);
            if (pi_HasRowValidationError != null)
                val2 = (Boolean)pi_HasRowValidationError.GetValue(this, null);

            base.OnCanExecuteBeginEdit(e);

            // Turns a refusal into true only when an error flag was set; setting Handled stops
            // further routing of the command query.
            if ((e.CanExecute == false && val1 == true) || (e.CanExecute == false && val2 == true)) {
                e.CanExecute = true;
                e.Handled = true;
            }
        }
    }
}
