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
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The General page of a transfer: the event frame's rows plus the source and the destination
    /// of the transfer (element and port, read-only here; they are changed by connecting in the
    /// diagram or the transfer's menu).
    /// </summary>
    public class AFGeneralTransferPage : AFGeneralEventFramePage
    {
        // Created in field initializers: the base constructor lays out the rows through
        // AddExtraRows before this class's constructor body runs.
        private readonly System.Windows.Forms.Label labelSource = new System.Windows.Forms.Label();
        private readonly System.Windows.Forms.TextBox txtSource = new System.Windows.Forms.TextBox();
        private readonly System.Windows.Forms.Label labelDestination = new System.Windows.Forms.Label();
        private readonly System.Windows.Forms.TextBox txtDestination = new System.Windows.Forms.TextBox();

        public AFGeneralTransferPage()
        {
            this.Name = "AFGeneralTransferPage";
            afCategories.CategoryIdentity = AFIdentity.Transfer;
        }

        /// <summary>Gets the transfer shown.</summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFTransfer AFTransfer
        {
            get { return this.mAFObject as AFTransfer; }
        }

        protected override int AddExtraRows(int row)
        {
            txtSource.Name = "txtSource";
            txtSource.ReadOnly = true;
            txtDestination.Name = "txtDestination";
            txtDestination.ReadOnly = true;
            row = AddRow(row, labelSource, "Source", txtSource);
            row = AddRow(row, labelDestination, "Destination", txtDestination);
            return row;
        }

        protected override void FillInEventFrameFields(AFEventFrame eventFrame)
        {
            base.FillInEventFrameFields(eventFrame);
            AFTransfer transfer = eventFrame as AFTransfer;
            txtSource.Text = (transfer != null) ? GetEndText(transfer.Source, transfer.SourcePort, transfer) : string.Empty;
            txtDestination.Text = (transfer != null) ? GetEndText(transfer.Destination, transfer.DestinationPort, transfer) : string.Empty;
        }

        protected override void ClearFields()
        {
            base.ClearFields();
            txtSource.Text = string.Empty;
            txtDestination.Text = string.Empty;
        }

        /// <summary>
        /// The text of one end of the transfer: the element's path, and the port's name after a
        /// separator when the transfer is tied to a port ("\\Plant\Tank1 [Outlet]").
        /// </summary>
        private static string GetEndText(AFBaseElement element, AFPort port, AFTransfer transfer)
        {
            try
            {
                if (element == null)
                    return string.Empty;
                string text = element.GetPath(transfer.Database);
                if (port != null && !string.IsNullOrEmpty(port.Name))
                    text = string.Format("{0} [{1}]", text, port.Name);
                return text;
            }
            catch (Exception)
            {
                return element != null ? element.Name : string.Empty;
            }
        }

        /// <summary>
        /// Shows the count of the transfer's extended properties in the link (also called when
        /// they change).
        /// </summary>
        internal void SetExtendedProperties(AFTransfer transfer)
        {
            base.SetExtendedProperties(transfer);
        }

        /// <summary>
        /// Shows the annotations link with the count of the transfer's annotations (also called
        /// when one is added or removed).
        /// </summary>
        internal void SetAnnotations(AFTransfer transfer)
        {
            SetAnnotation(transfer);
        }
    }
}
