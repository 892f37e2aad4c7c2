using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.WPF
{
    /// <summary>
    /// Checks the attribute mapped to a variable of an analysis.
    /// </summary>
    public interface IVariableValidator
    {
        System.Windows.Controls.ValidationResult Validate(VariableViewModel variableViewModel, IAFAttribute attribute);
        void RefreshValidations();
    }
}
