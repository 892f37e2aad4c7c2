/*
 * Lists the processes running when the form loads, each with a check box. On OK it builds an XML
 * document with one Process element per checked item, and under each one a Module element per
 * loaded module with its name, file and file version. When a process can't be reopened or its
 * modules can't be read, the error goes into that element as an Error attribute instead of
 * stopping the report. ProcInfoXml is null until OK is clicked.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace OSISoft.PISDKDiagnostics
{
    /// <summary>
    /// Picker of running processes for the process module report: on OK, ProcInfoXml holds each
    /// checked process with the modules (DLLs) it has loaded and their file versions.
    /// </summary>
    public class ProcessSelection : Form
    {
        private ListView processList;
        private Button okButton;
        private Button cancelButton;
        /// <summary>
        /// Built anew on each OK click; the caller reads it through ProcInfoXml after the dialog
        /// returns OK.
        /// </summary>
        private XmlDocument procInfoXml;

        public ProcessSelection()
        {
            this.processList = new ListView();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.processList.CheckBoxes = true;
            this.processList.View = View.Details;
            this.processList.FullRowSelect = true;
            this.processList.Columns.Add("Process", 200);
            this.processList.Columns.Add("PID", 70);
            this.processList.SetBounds(8, 8, 300, 260);
            this.processList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.okButton.Text = "OK";
            this.okButton.SetBounds(152, 276, 75, 23);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.Text = "Cancel";
            // Cancel closes through its DialogResult alone. OK has none and closes only through
            // okButton_Click, so the document is built before the dialog ends.
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.SetBounds(233, 276, 75, 23);
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Text = "Select Processes";
            this.ClientSize = new Size(316, 307);
            // Pressing Enter also runs okButton_Click through AcceptButton.
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.Controls.AddRange(new Control[] { this.processList, this.okButton, this.cancelButton });
            this.Load += new EventHandler(this.ProcessSelection_Load);
        }

        /// <summary>The support folder the report goes to.</summary>
        public string SaveToFolderName { get; set; }

        /// <summary>The main form of the caller.</summary>
        public Form ParentFrm { get; set; }

        /// <summary>The modules of the processes checked when OK was clicked.</summary>
        public XmlDocument ProcInfoXml
        {
            get { return procInfoXml; }
        }

        private void ProcessSelection_Load(object sender, EventArgs e)
        {
            // The list is a snapshot taken at load, and a process can exit before OK is clicked.
            this.processList.Items.Clear();
            foreach (Process proc in Process.GetProcesses())
            {
                ListViewItem item = this.processList.Items.Add(proc.ProcessName);
                item.SubItems.Add(proc.Id.ToString());
                // OK uses the id in Tag to reopen the process; the PID column text is only shown
                // and copied into the XML.
                item.Tag = proc.Id;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            procInfoXml = new XmlDocument();
            XmlElement root = procInfoXml.CreateElement("ProcModuleDiags", "www.vendor.example/PISDK-Diags.xsd");
            procInfoXml.AppendChild(root);
            // With nothing checked, the document holds only the root element.
            foreach (ListViewItem item in this.processList.CheckedItems)
            {
                XmlElement procElement = procInfoXml.CreateElement("Process", root.NamespaceURI);
                procElement.SetAttribute("Name", item.Text);
                procElement.SetAttribute("PID", item.SubItems[1].Text);
                root.AppendChild(procElement);
                Process proc;
                try
                {
                    // Throws when the process has exited since the list was filled. The element
                    // then keeps its name and PID plus the error, and gets no modules.
                    proc = Process.GetProcessById((int)item.Tag);
                }
                catch (Exception ex)
                {
                    procElement.SetAttribute("Error", Properties.Resources.PRC_Opn_Proc_Fail + " " + ex.Message);
                    continue;
                }
                try
                {
                    // Reading Modules can throw for a process this one may not inspect. Modules
                    // appended before the failure stay in the element.
                    foreach (ProcessModule module in proc.Modules)
                    {
                        XmlElement moduleElement = procInfoXml.CreateElement("Module", root.NamespaceURI);
                        moduleElement.SetAttribute("Name", module.ModuleName);
                        moduleElement.SetAttribute("FileName", module.FileName);
                        // A module without version info gets an empty attribute rather than none.
                        moduleElement.SetAttribute("FileVersion", module.FileVersionInfo.FileVersion ?? "");
                        procElement.AppendChild(moduleElement);
                    }
                }
                catch (Exception ex)
                {
                    procElement.SetAttribute("Error", Properties.Resources.DLL_Enum_Fail + " " + ex.Message);
                }
            }
            // Set before Close so that a modal caller sees OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
