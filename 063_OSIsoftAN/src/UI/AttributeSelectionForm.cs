/*
 * A modal picker listing every attribute of an element, or every attribute template of an element
 * template, as flattened pipe-separated paths. Both public constructors chain to the private one,
 * which builds the layout, then collect the paths depth-first and fill the list. Each entry
 * records whether it has children, and that flag decides whether OK and double-click may accept
 * it. On accept, RelativePath gets the chosen path and the dialog closes with OK. On cancel,
 * RelativePath stays empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Lets the user pick an attribute of an element (or an attribute template of an element
    /// template); RelativePath is the picked attribute's path relative to the element.
    /// </summary>
    internal class AttributeSelectionForm : Form
    {
        private readonly ListBox _list = new ListBox();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        /// <summary>
        /// One entry per list row, in the same order as the list box, so a list index can be used
        /// directly: the path and whether the entry has child attributes.
        /// </summary>
        private readonly List<Tuple<string, bool>> _items = new List<Tuple<string, bool>>();

        public AttributeSelectionForm(AFElement element)
            : this()
        {
            // A null element leaves the list empty and the title unchanged, so OK stays disabled.
            if (element != null)
            {
                Text = element.Name;
                AddAttributes(element.Attributes, string.Empty);
            }
            Fill();
        }

        public AttributeSelectionForm(AFElementTemplate elementTemplate)
            : this()
        {
            if (elementTemplate != null)
            {
                Text = elementTemplate.Name;
                AddTemplates(elementTemplate.AttributeTemplates, string.Empty);
            }
            Fill();
        }

        private AttributeSelectionForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 320);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            _list.Dock = DockStyle.Top;
            _list.Height = 270;
            _list.DoubleClick += (s, e) => Accept();
            _list.SelectedIndexChanged += (s, e) => UpdateButtons();

            _ok.Text = "OK";
            _ok.Location = new Point(150, 285);
            _ok.Click += (s, e) => Accept();
            _cancel.Text = "Cancel";
            _cancel.Location = new Point(235, 285);
            _cancel.DialogResult = DialogResult.Cancel;

            Controls.Add(_list);
            Controls.Add(_ok);
            Controls.Add(_cancel);
            AcceptButton = _ok;
            CancelButton = _cancel;
        }

        /// <summary>
        /// Whether an attribute that has child attributes (a default attribute of a child element)
        /// may be picked itself.
        /// </summary>
        public bool AllowElementWithDefaultAttributeSelect { get; set; }

        /// <summary>The picked attribute's path relative to the element, or empty.</summary>
        public string RelativePath { get; private set; } = string.Empty;

        private void AddAttributes(AFAttributes attributes, string parentPath)
        {
            foreach (AFAttribute attribute in attributes)
            {
                // Paths are built depth-first with "|" between levels. Example: attribute Pump
                // with child Flow yields "Pump" and then "Pump|Flow".
                string path = parentPath + (parentPath.Length == 0 ? string.Empty : "|") + attribute.Name;
                _items.Add(Tuple.Create(path, attribute.HasChildren));
                if (attribute.HasChildren)
                {
                    AddAttributes(attribute.Attributes, path);
                }
            }
        }

        private void AddTemplates(AFAttributeTemplates templates, string parentPath)
        {
            foreach (AFAttributeTemplate template in templates)
            {
                string path = parentPath + (parentPath.Length == 0 ? string.Empty : "|") + template.Name;
                _items.Add(Tuple.Create(path, template.AttributeTemplates.Count > 0));
                // Recurses into every template; an empty child collection adds nothing.
                AddTemplates(template.AttributeTemplates, path);
            }
        }

        private void Fill()
        {
            _list.Items.AddRange(_items.Select(i => (object)i.Item1).ToArray());
            UpdateButtons();
        }

        private bool CanSelect(int index)
        {
            // Nothing selected (-1) can never be accepted. An entry with children is accepted only
            // when AllowElementWithDefaultAttributeSelect is true, and the property is read at the
            // moment of the check.
            return index >= 0 && (AllowElementWithDefaultAttributeSelect || !_items[index].Item2);
        }

        private void UpdateButtons()
        {
            _ok.Enabled = CanSelect(_list.SelectedIndex);
        }

        private void Accept()
        {
            // Double-click goes through the same check as the OK button, so a disabled choice
            // cannot be accepted by double-clicking either.
            if (!CanSelect(_list.SelectedIndex))
            {
                return;
            }
            RelativePath = _items[_list.SelectedIndex].Item1;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
