/*
 * Adapts the attribute search dialog to attributes of transfers. The base dialog's owner-name and
 * template fields are read as transfer criteria, and CreateCriteria and ShowCriteria convert
 * between the fields and an AFAttributeCriteria in both directions.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Finds attributes of the transfers of a database (by attribute name, transfer name, transfer
    /// template and attribute category); otherwise like <see cref="AttributeSearchDialog"/>.
    /// </summary>
    public class TransferAttributeSearchDialog : AttributeSearchDialog
    {
        /// <summary>
        /// Chains to the other constructor with handlePersistence set to true.
        /// </summary>
        public TransferAttributeSearchDialog()
            : this(true)
        {
        }

        public TransferAttributeSearchDialog(bool handlePersistence)
            : base(handlePersistence)
        {
            Name = "TransferAttributeSearchDialog";
            // Relabels the owner field so the same text box serves as the transfer name filter.
            labelOwnerName.Text = Properties.Resources.TITLE_Transfers;
        }

        /// <summary>The criteria of the fields, for attributes of transfers.</summary>
        protected override AFAttributeCriteria CreateCriteria(AFAttributeCriteria criteria)
        {
            // A criteria object that is passed in is reused and overwritten; a new one is created
            // only when it is null.
            if (criteria == null)
                criteria = new AFAttributeCriteria(Database);
            criteria.Database = Database;
            criteria.NameFilter = txtAttributeName.Text;
            // An existing transfer criteria is kept, so its other settings survive while the
            // database, name and template are replaced.
            AFTransferCriteria transferCriteria = criteria.TransferCriteria ?? new AFTransferCriteria(Database);
            transferCriteria.Database = Database;
            transferCriteria.NameFilter = txtOwnerName.Text;
            transferCriteria.TemplateName = txtTemplate.Text;
            criteria.TransferCriteria = transferCriteria;
            // Element criteria are cleared so only the transfer criteria constrain the owner.
            criteria.ElementCriteria = null;
            // An empty category box, or no database, gives a null category; otherwise the name is
            // looked up in the database's attribute categories.
            criteria.AttributeCategory = (Database != null && !string.IsNullOrEmpty(txtAttributeCategory.Text)) ? Database.AttributeCategories[txtAttributeCategory.Text] : null;
            return criteria;
        }

        protected override void ShowCriteria(AFAttributeCriteria criteria)
        {
            txtAttributeName.Text = criteria.NameFilter ?? string.Empty;
            // Without transfer criteria, the owner and template boxes keep whatever text they
            // already hold.
            if (criteria.TransferCriteria != null)
            {
                txtOwnerName.Text = criteria.TransferCriteria.NameFilter ?? string.Empty;
                txtTemplate.Text = criteria.TransferCriteria.TemplateName ?? string.Empty;
            }
            txtAttributeCategory.Text = (criteria.AttributeCategory != null) ? criteria.AttributeCategory.Name : string.Empty;
        }
    }
}
