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
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Box showing the element types a port may connect to (for example "Flow; Node"), with a button
    /// that opens the allowable connection types dialog. A type chosen there is shown, counts as an
    /// edit and raises <see cref="AFElementTypeUpdated"/>.
    /// </summary>
    public class AFElementTypeCtrl : AFTextButtonCtrl
    {
        public delegate void AFElementTypeUpdatedEventHandler(object sender, EventArgs e);

        private static readonly AFElementType[] kSingleTypes =
        {
            AFElementType.Boundary, AFElementType.Flow, AFElementType.Measurement,
            AFElementType.Node, AFElementType.Other, AFElementType.Transfer,
        };

        private AFElementType mElementType = AFElementType.Any;

        /// <summary>The user chose other element types.</summary>
        public event AFElementTypeUpdatedEventHandler AFElementTypeUpdated;

        public AFElementTypeCtrl()
        {
            btnDialog.IsVisible = true;
            Name = "AFElementTypeCtrl";
        }

        /// <summary>The port whose allowed element types are shown.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFPort AFPort { get; set; }

        /// <summary>The element types shown.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElementType AFElementType
        {
            get { return mElementType; }
            set
            {
                mElementType = value;
                InitializeObject(GetElementTypesString(value));
            }
        }

        /// <summary>The text of element types: Any, None, or the names of the types joined by semicolons.</summary>
        public static string GetElementTypesString(AFElementType types)
        {
            if (types == AFElementType.Any || AllowableConnectionTypesDialog.AllPicked(types))
                return Properties.Resources.LABEL_ElementTypeAny;
            List<string> names = new List<string>();
            foreach (AFElementType type in kSingleTypes)
                if ((types & type) != 0)
                    names.Add(Properties.Resources.ResourceManager.GetString("LABEL_ElementType" + type, Properties.Resources.Culture) ?? type.ToString());
            return names.Count == 0 ? Properties.Resources.LABEL_ElementTypeNone : string.Join(AFHelper.ksListDelimiter + " ", names.ToArray());
        }

        protected override void OnDialogButtonClick(DialogClickEventArgs e)
        {
            base.OnDialogButtonClick(e);
            if (e.Override)
                return;
            e.Override = true;
            using (AllowableConnectionTypesDialog dialog = new AllowableConnectionTypesDialog())
            {
                dialog.AFPort = AFPort;
                dialog.AFElementType = mElementType;
                dialog.ReadOnly = ReadOnly;
                if (dialog.ShowDialog(this) != DialogResult.OK || ReadOnly || dialog.AFElementType == mElementType)
                    return;
                AFElementType = dialog.AFElementType;
            }
            SetEditing(true);
            AFElementTypeUpdatedEventHandler handler = AFElementTypeUpdated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
