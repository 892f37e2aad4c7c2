/*
 * Lets the user pick a source element and port and a destination element and port within one
 * model, then adds a connection between them. Both element combos are filled from the model's
 * valid elements. Choosing an element refills its port combo with that element's valid ports and
 * selects the first one, and every selection change re-evaluates whether OK is allowed. Callers
 * may preset one end with SetInitialPort and the other with SetSecondaryElement before showing. OK
 * checks out the model, adds the connection, records it and closes; an error leaves the dialog
 * open.
 */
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
    /// Dialog that connects two ports in a model: an element of the model and one of its ports as the
    /// source, another as the destination. OK adds the connection to the model; the connections made
    /// are kept in <see cref="NewConnections"/>.
    /// </summary>
    public class MakeConnectionDialog : AFDialogForm
    {
        private readonly AFModel mModel;
        private readonly ComboBox cmbSourceElement;
        private readonly ComboBox cmbSourcePort;
        private readonly ComboBox cmbDestinationElement;
        private readonly ComboBox cmbDestinationPort;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        /// <summary>
        /// Only btnOK_Click adds to this list, and a null result from the model is never recorded.
        /// </summary>
        private readonly List<AFConnection> mNewConnections = new List<AFConnection>();

        public MakeConnectionDialog(AFModel model)
        {
            mModel = model;
            SuspendLayout();
            // Three columns: labels sized to fit, then element and port combos sharing the
            // remaining width 60/40; controls added in order fill each row from left to right.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, Padding = new Padding(9) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            cmbSourceElement = NewCombo("cmbSourceElement");
            cmbSourcePort = NewCombo("cmbSourcePort");
            cmbDestinationElement = NewCombo("cmbDestinationElement");
            cmbDestinationPort = NewCombo("cmbDestinationPort");
            layout.Controls.Add(new Label { Text = Properties.Resources.TITLE_Source, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(cmbSourceElement);
            layout.Controls.Add(cmbSourcePort);
            layout.Controls.Add(new Label { Text = Properties.Resources.TITLE_Destination, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(cmbDestinationElement);
            layout.Controls.Add(cmbDestinationPort);
            // OK has no DialogResult of its own; btnOK_Click sets it only after the connection is
            // added, so a failure keeps the dialog open.
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK };
            btnOK.Click += btnOK_Click;
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(layout);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(520, 130);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "MakeConnectionDialog";
            Text = Properties.Resources.TITLE_MakeConnection;
            ResumeLayout(false);

            FillElements(cmbSourceElement);
            FillElements(cmbDestinationElement);
            // Changing an element discards the earlier port choice: FillPorts clears the port
            // combo and selects its first port, or leaves none when the element has no valid
            // ports.
            cmbSourceElement.SelectedIndexChanged += delegate { FillPorts(cmbSourcePort, cmbSourceElement.SelectedItem as AFBaseElement, null); UpdateOK(); };
            cmbDestinationElement.SelectedIndexChanged += delegate { FillPorts(cmbDestinationPort, cmbDestinationElement.SelectedItem as AFBaseElement, null); UpdateOK(); };
            cmbSourcePort.SelectedIndexChanged += delegate { UpdateOK(); };
            cmbDestinationPort.SelectedIndexChanged += delegate { UpdateOK(); };
            // Sets OK's starting state; no element is selected yet, so the port combos are empty
            // and OK starts disabled.
            UpdateOK();
        }

        private static ComboBox NewCombo(string name)
        {
            return new ComboBox { Name = name, Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        }

        /// <summary>The source port chosen.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFPort SourcePort
        {
            get { return cmbSourcePort.SelectedItem as AFPort; }
        }

        /// <summary>The destination port chosen.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFPort DestinationPort
        {
            get { return cmbDestinationPort.SelectedItem as AFPort; }
        }

        /// <summary>The connections made in the dialog.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<AFConnection> NewConnections
        {
            get { return mNewConnections; }
        }

        /// <summary>Starts from a port: an input port is the destination, any other the source.</summary>
        public void SetInitialPort(AFPort port)
        {
            if (port == null || port.Element == null)
                return;
            // An input port can only be a destination here; output and undirected ports start on
            // the source side.
            bool destination = port.Type == AFPortType.Input;
            // Selecting the element may raise SelectedIndexChanged, which fills the ports and
            // picks the first; the FillPorts call after it refills them and selects the given
            // port.
            SelectElement(destination ? cmbDestinationElement : cmbSourceElement, port.Element);
            FillPorts(destination ? cmbDestinationPort : cmbSourcePort, port.Element, port);
        }

        /// <summary>Sets the other end to the element, at a port that fits a port of the given type at the first end.</summary>
        public void SetSecondaryElement(AFElement element, AFPortType portType)
        {
            if (element == null)
                return;
            // The other end is the destination unless the first end is an input; e.g. portType
            // Output puts this element in the destination combo and looks there for an Input port.
            bool destination = portType != AFPortType.Input;
            ComboBox elements = destination ? cmbDestinationElement : cmbSourceElement;
            ComboBox ports = destination ? cmbDestinationPort : cmbSourcePort;
            SelectElement(elements, element);
            // Input pairs with Output, Output with Input, and any other type with Undirected.
            AFPortType wanted = portType == AFPortType.Input ? AFPortType.Output : portType == AFPortType.Output ? AFPortType.Input : AFPortType.Undirected;
            // When no port has the wanted type, whatever port was selected before stays selected.
            foreach (object item in ports.Items)
            {
                AFPort candidate = item as AFPort;
                if (candidate != null && candidate.Type == wanted)
                {
                    ports.SelectedItem = candidate;
                    break;
                }
            }
        }

        private void FillElements(ComboBox combo)
        {
            combo.Items.Clear();
            // With no model both element combos stay empty, so no ports appear and OK never
            // enables.
            if (mModel == null)
                return;
            foreach (AFElement element in mModel.Elements)
                if (AFHelper.AFValid(element))
                    combo.Items.Add(element);
        }

        private static void SelectElement(ComboBox combo, AFBaseElement element)
        {
            // An element missing from the list (for example one filtered out as invalid) is added
            // so it can still be selected.
            if (!combo.Items.Contains(element))
                combo.Items.Add(element);
            combo.SelectedItem = element;
        }

        private static void FillPorts(ComboBox combo, AFBaseElement element, AFPort selected)
        {
            combo.Items.Clear();
            if (element != null)
                foreach (AFPort port in element.Ports)
                    if (AFHelper.AFValid(port))
                        combo.Items.Add(port);
            // The requested port is selected only when it is among the valid ports; otherwise the
            // first port is, and an element with no ports leaves nothing selected.
            if (selected != null && combo.Items.Contains(selected))
                combo.SelectedItem = selected;
            else if (combo.Items.Count > 0)
                combo.SelectedIndex = 0;
        }

        private void UpdateOK()
        {
            // OK needs a writable dialog and two chosen ports that are not the same port, so a
            // port cannot be connected to itself here.
            btnOK.Enabled = !ReadOnly && SourcePort != null && DestinationPort != null && !object.Equals(SourcePort, DestinationPort);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The model is checked out before its connection list is changed.
                AFHelper.CheckOut(mModel);
                AFConnection connection = mModel.Connections.Add(SourcePort, DestinationPort);
                // A null result is not recorded, but the dialog still closes with OK.
                if (connection != null)
                    mNewConnections.Add(connection);
                // Records the time of this change, in UTC, in the shared
                // AFOperations.LastOperation.
                AFOperations.LastOperation = DateTime.UtcNow;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Text, ex);
            }
        }
    }
}
