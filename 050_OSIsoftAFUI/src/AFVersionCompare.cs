/*
 * Shows the saved versions of one versionable object in a list and, in a tree, the differences
 * between the one or two versions selected there. SetVersionableObject or SetCollection fills
 * mList, and LoadList turns each valid version into a list item tagged with its AFVersion, sorts
 * the list and selects the first two items. Each selection change runs Compare(), which reads the
 * selected tags and goes through Compare(object, object) to the typed Compare and SingleNode
 * builders. Those builders join property rows from AddPropertyNode and collection sections from
 * the Find*Classes methods, which sort children into identical, changed, deleted and new. A
 * context menu offers history, properties and delete for the tree node or list item that has
 * focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// User control built on AFBaseUserControl. It relies on that base class for
    /// SaveInitializingState/RestoreInitializingState, the UpdateOnLoad and mbUpdateOnLoad deferral
    /// flags, LoadUpdate, AFValid, ReadOnly and DisplayErrorMessage. The control holds one
    /// comparison view at a time: every rebuild clears treeDifferences and fills it again from the
    /// current list selection.
    /// </summary>
    internal class AFVersionCompare : AFBaseUserControl
    {
        /// <summary>
        /// Relative tolerance used by SinglesAreEqual when comparing float attribute values: two
        /// floats count as equal when their difference is below 0.1% of the larger magnitude.
        /// </summary>
        private const float kSinglePrecision = 0.001f;
        /// <summary>
        /// Relative tolerance used by DoublesAreEqual: for example 1000.0 and 1000.005 differ by
        /// 0.005, which is below 1000 × 0.00001 = 0.01, so they are treated as equal.
        /// </summary>
        private const double kDoublePrecision = 0.00001;

        internal const int kiIdenticalIndex = 0;
        internal const int kiDifferentIndex = 1;
        internal const int kiDeletedIndex = 2;
        internal const int kiNewIndex = 3;

        /// <summary>
        /// Records which control the context menu was opened over: true for treeDifferences, false
        /// for listCompareObjects. contextMenuStrip_Opening sets it, and the History and Properties
        /// click handlers read it to decide whose selection to act on.
        /// </summary>
        protected bool mbTreeMenu = false;
        /// <summary>
        /// The object whose versions are listed, set by SetVersionableObject. DeleteItem compares
        /// the owner of the selected version with it, and contextMenuStrip_Opening uses it to
        /// decide whether History and Delete are enabled.
        /// </summary>
        protected IAFVersionable mVersionObject = null;
        /// <summary>
        /// Versions shown in listCompareObjects. SetCollection assigns it with an "as" cast, so a
        /// collection that is not an IList&lt;AFVersion&gt; leaves it null and LoadList then shows
        /// an empty list.
        /// </summary>
        protected IList<AFVersion> mList = null;
        protected Font mNewFont = null;
        protected Font mDeletedFont = null;
        protected Font mChangedFont = null;
        /// <summary>
        /// Sorter installed on listCompareObjects in the constructor; ResetSort sets its column and
        /// order before asking the list to sort.
        /// </summary>
        protected ListViewColumnSorter mLvwColumnSorter = null;
        /// <summary>
        /// The three context menu items are created from AFMenu in the constructor, get their Click
        /// handlers there, and are unhooked and disposed in DisposeOfToolStripItems.
        /// </summary>
        protected ToolStripMenuItem mHistoryItem = null;
        protected ToolStripMenuItem mPropertiesItem = null;
        protected ToolStripMenuItem mDeleteItem = null;
        /// <summary>
        /// A default KeyValuePair has a null Key. The extended-property helpers treat a null Key as
        /// "no property": GetExtendedProperyString returns an empty builder for it and
        /// AddChangedExtendedPropertiesNode returns null.
        /// </summary>
        private static KeyValuePair<string, object> mNullExtendedProperty = new KeyValuePair<string, object>();
        private KeyValuePair<string, object> NullExtendedProperty
        {
            get
            {
                return mNullExtendedProperty;
            }
        }
        private ImageList imageList;
        private System.ComponentModel.IContainer components;
        private AFSplitContainer splitContainer;
        /// <summary>
        /// Left-hand list of versions; each item's Tag holds the AFVersion it stands for, and its
        /// selection drives the comparison.
        /// </summary>
        private System.Windows.Forms.ListView listCompareObjects;
        /// <summary>
        /// Tree of AFCompareTreeNode objects describing the comparison; it is cleared and rebuilt
        /// by each call to Compare().
        /// </summary>
        private System.Windows.Forms.TreeView treeDifferences;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        #region helpers
        /// <summary>
        /// Builds the display text for an attribute with its name. Without a data reference, the
        /// value comes from GetAttributeValue and a null value prints as an empty string. With a
        /// data reference, the text shows the plug-in name and config string instead of a value. A
        /// null attribute gives an empty builder.
        /// </summary>
        protected StringBuilder GetAttributeString(AFAttribute attribute)
        {
            StringBuilder sb = new StringBuilder();
            if (attribute != null)
            {
                if (attribute.DataReferencePlugIn == null)
                {
                    // The value is read only for attributes without a data reference, so no
                    // data-reference lookup runs just to build a label.
                    object value = GetAttributeValue(attribute);

                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    sb.AppendFormat(Resources.NODE_Attribute, attribute.Name, value);
                }
                else
                {
                    sb.AppendFormat(NonTranslatable.NODE_AttributeAndDataReference, attribute.Name, attribute.DataReferencePlugIn.Name, attribute.ConfigString);
                }
            }
            return sb;
        }
        /// <summary>
        /// Same as GetAttributeString but without the attribute name. AddChangedAttributeNode calls
        /// it once for each side of a changed attribute to fill the old and new parts of the node
        /// text.
        /// </summary>
        protected StringBuilder GetAttributeValueString(AFAttribute attribute)
        {
            StringBuilder sb = new StringBuilder();
            if (attribute != null)
            {
                if (attribute.DataReferencePlugIn == null)
                {
                    object value = GetAttributeValue(attribute);

                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    sb.AppendFormat(Resources.NODE_AttributeValue, value);
                }
                else
                {
                    sb.AppendFormat(NonTranslatable.NODE_AttributeDataReference, attribute.DataReferencePlugIn.Name, attribute.ConfigString);
                }
            }
            return sb;
        }
        /// <summary>
        /// Formats one extended property as key and value, printing the TYPE_Null resource for a
        /// null value. A pair with a null Key, such as NullExtendedProperty, gives an empty
        /// builder.
        /// </summary>
        protected StringBuilder GetExtendedProperyString(KeyValuePair<string, object> pair)
        {
            StringBuilder sb = new StringBuilder();
            if (pair.Key != null)
            {
                sb.AppendFormat("Key = {0} Value = {1}", pair.Key, (pair.Value != null) ? pair.Value.ToString() : Resources.TYPE_Null);
            }
            return sb;
        }
        /// <summary>
        /// Template counterpart of GetAttributeValueString. The value is read with GetValue(null),
        /// so no element context is passed in, and a null result prints as an empty string.
        /// </summary>
        protected StringBuilder GetAttributeTemplateValueString(AFAttributeTemplate template)
        {
            StringBuilder sb = new StringBuilder();
            if (template != null)
            {
                if (template.DataReferencePlugIn == null)
                {
                    object value = template.GetValue(null);

                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    sb.AppendFormat(Resources.NODE_AttributeValue, value);
                }
                else
                {
                    sb.AppendFormat(NonTranslatable.NODE_AttributeDataReference, template.DataReferencePlugIn.Name, template.ConfigString);
                }
            }
            return sb;
        }

        /// <summary>
        /// Creates a node for a bare identity, labelled with the identity name and the NODE_Empty
        /// marker. GetElementTemplateNode uses it as the base of a "changed template" node and then
        /// replaces the text.
        /// </summary>
        protected AFCompareTreeNode GetBasicObjectNode(AFIdentity identity)
        {
            AFCompareTreeNode node = new AFCompareTreeNode(this, identity);

            StringBuilder sb = new StringBuilder();
            string propertyValue1 = AFHelper.GetIdentityString(identity);

            sb.AppendFormat(NonTranslatable.NODE_Equal, propertyValue1, Resources.NODE_Empty);
            node.Text = sb.ToString();
            return node;
        }
        /// <summary>
        /// Builds a plain node for any supported object. It returns null when
        /// GetBasicObjectNodeString yields nothing, so callers must check for null before adding
        /// the node or setting NodeType.
        /// </summary>
        protected AFCompareTreeNode GetBasicObjectNode(object inObj, bool bSubnode)
        {
            string s = GetBasicObjectNodeString(inObj, bSubnode);
            if (s == null || s.Length <= 0)
            {
                return null;
            }
            AFIdentity identity = AFHelper.GetIdentity(inObj);
            AFCompareTreeNode node = new AFCompareTreeNode(this, identity, s.ToString(), inObj);
            return node;
        }
        /// <summary>
        /// Chooses the label for an object by its identity. Extended properties are checked first
        /// and return at once; every other object goes through the switch, and any identity not
        /// listed there gives an empty string, which makes GetBasicObjectNode return null.
        /// </summary>
        protected string GetBasicObjectNodeString(object inObj, bool bSubnode)
        {
            StringBuilder sb = new StringBuilder();
            // The KeyValuePair test comes before AFHelper.GetIdentity, so extended-property pairs
            // get their own key/value text rather than being looked up as AF objects.
            if (inObj is KeyValuePair<string, object>)
            {
                KeyValuePair<string, object> kvp = (KeyValuePair<string, object>)inObj;
                sb.AppendFormat("Extended Property key = {0} value = {1}", kvp.Key, (kvp.Value != null) ? kvp.Value.ToString() : Resources.TYPE_Null);
                return sb.ToString();
            }

            AFIdentity identity = AFHelper.GetIdentity(inObj);
            switch (identity)
            {
                case AFIdentity.ElementTemplate:
                    sb.AppendFormat("{0}", AFHelper.GetName(inObj));
                    break;
                case AFIdentity.Attribute:
                    sb = GetAttributeString(inObj as AFAttribute);
                    break;
                case AFIdentity.Model:
                case AFIdentity.Port:
                    sb.AppendFormat("{0}", AFHelper.GetName(inObj));
                    break;
                case AFIdentity.Element:
                    // For sub-element rows, the element's name is shown with its version's
                    // effective date. When there is no version, or bSubnode is false, the builder
                    // stays empty and the plain name is used below.
                    if (bSubnode)
                    {
                        AFVersion inVersion = AFHelper.GetVersion(inObj);
                        if (inVersion != null)
                        {
                            sb.AppendFormat(Resources.NODE_SubElement, AFHelper.GetName(inObj), inVersion.EffectiveDate);
                        }
                    }
                    // Fallback to the bare name, so an element always gets a non-empty label.
                    if (sb.Length <= 0)
                    {
                        sb.AppendFormat("{0}", AFHelper.GetName(inObj));
                    }
                    break;
                case AFIdentity.TableConnection:
                    sb.AppendFormat("{0}", AFHelper.GetName(inObj));
                    break;
                case AFIdentity.Table:
                    sb.AppendFormat("{0}", AFHelper.GetName(inObj));
                    break;
                case AFIdentity.ModelTemplate:
                    sb.AppendFormat("{0}", AFHelper.GetName(inObj));
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Only AFObject instances become node tags. Extended-property pairs and null are left
        /// untagged, so contextMenuStrip_Opening finds no Tag and keeps Properties and History
        /// disabled for those rows.
        /// </summary>
        protected void AddTag(AFCompareTreeNode node, object tag)
        {
            if (node == null)
            {
                return;
            }
            AFObject afObject = tag as AFObject;
            if (afObject != null)
            {
                node.Tag = tag;
            }
        }
        /// <summary>
        /// Builds a "deleted" row: identity from the object, tag set when it is an AFObject, text
        /// from GetBasicObjectNodeString wrapped in the NODE_Deleted format, NodeType Deleted. For
        /// a non-null input it returns a node even when the label is empty, unlike AddNewNode. A
        /// null input gives null.
        /// </summary>
        protected AFCompareTreeNode AddDeletedNode(object inObj)
        {
            AFCompareTreeNode node = null;
            if (inObj != null)
            {
                node = new AFCompareTreeNode(this, AFHelper.GetIdentity(inObj));
                if (node != null)
                {
                    AddTag(node, inObj);
                    StringBuilder sb = new StringBuilder();
                    string s = GetBasicObjectNodeString(inObj, true);
                    if (s.Length <= 0)
                    {
                        s = string.Empty;
                    }
                    sb.AppendFormat(NonTranslatable.NODE_Deleted, s);
                    node.Text = sb.ToString();
                    node.NodeType = AFCompareTreeNode.CompareType.Deleted;
                }
            }
            return node;
        }
        /// <summary>
        /// Builds a "new" row from GetBasicObjectNode and marks it New. It returns null when the
        /// object is null or its label is empty, and the Find*Classes callers add that null to
        /// their lists as it is; AddChildNodes later skips such entries.
        /// </summary>
        protected AFCompareTreeNode AddNewNode(object inObj)
        {
            AFCompareTreeNode node = null;
            if (inObj != null)
            {
                node = GetBasicObjectNode(inObj, true);
                if (node != null)
                {
                    AddTag(node, inObj);
                    node.NodeType = AFCompareTreeNode.CompareType.New;
                }
            }
            return node;
        }

        /// <summary>
        /// Changed-attribute row tagged with the primary attribute. The text is NODE_ValueChanged
        /// filled with the name, the primary value string and the secondary value string, in that
        /// order. It returns null if either side is missing.
        /// </summary>
        protected AFCompareTreeNode AddChangedAttributeNode(AFAttribute primary, AFAttribute secondary)
        {
            if (primary == null || secondary == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Attribute);
            if (node != null)
            {
                AddTag(node, primary);
                node.NodeType = AFCompareTreeNode.CompareType.Changed;

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.NODE_ValueChanged, primary.Name, GetAttributeValueString(primary), GetAttributeValueString(secondary));
                node.Text = sb.ToString();
            }
            return node;
        }
        /// <summary>
        /// Changed-extended-property row. Its identity is Unknown, and AddTag leaves it untagged
        /// because a KeyValuePair is not an AFObject. It returns null when either key is null.
        /// </summary>
        protected AFCompareTreeNode AddChangedExtendedPropertiesNode(KeyValuePair<string, object> primary, KeyValuePair<string, object> secondary)
        {
            if (primary.Key == null || secondary.Key == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this,AFIdentity.Unknown);
            if (node != null)
            {
                AddTag(node, primary);
                node.NodeType = AFCompareTreeNode.CompareType.Changed;

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.NODE_ValueChanged, primary.Key, GetExtendedProperyString(primary), GetExtendedProperyString(secondary));
                node.Text = sb.ToString();
            }
            return node;
        }
        /// <summary>
        /// Changed-attribute-template row built like AddChangedAttributeNode, with values from
        /// GetAttributeTemplateValueString.
        /// </summary>
        protected AFCompareTreeNode AddChangedAttributeTemplateNode(AFAttributeTemplate primary, AFAttributeTemplate secondary)
        {
            if (primary == null || secondary == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.AttributeTemplate);
            if (node != null)
            {
                AddTag(node, primary);
                node.NodeType = AFCompareTreeNode.CompareType.Changed;

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.NODE_ValueChanged, primary.Name, GetAttributeTemplateValueString(primary), GetAttributeTemplateValueString(secondary));
                node.Text = sb.ToString();
            }
            return node;
        }

        /// <summary>
        /// Relative comparison: the allowed difference is the larger magnitude times precision.
        /// Both zero returns true. If only one value is zero, say 0 and 5, the allowed difference
        /// is 5 × precision while the actual difference is 5, so they differ.
        /// </summary>
        protected bool DoublesAreEqual(double d1, double d2, double precision)
        {
            double absD1 = Math.Abs(d1);
            double absD2 = Math.Abs(d2);
            double largerD = (absD1 > absD2) ? absD1 : absD2;

            // Returning early here keeps the strict "<" test below from failing for 0 and 0, where
            // the allowed difference would itself be zero.
            if (largerD == 0)
            {
                return true;
            }

            largerD = largerD * precision;
            return Math.Abs(d1 - d2) < largerD;
        }
        /// <summary>
        /// Uses the default double tolerance kDoublePrecision.
        /// </summary>
        protected bool DoublesAreEqual(double d1, double d2)
        {
            return DoublesAreEqual(d1, d2, kDoublePrecision);
        }
        /// <summary>
        /// Float version of DoublesAreEqual. For example 2.0f and 2.001f differ by 0.001, below
        /// 2.001 × 0.001 ≈ 0.002, so they count as equal.
        /// </summary>
        protected bool SinglesAreEqual(float d1, float d2, float precision)
        {
            float absD1 = Math.Abs(d1);
            float absD2 = Math.Abs(d2);
            float largerD = (absD1 > absD2) ? absD1 : absD2;

            if (largerD == 0)
            {
                return true;
            }

            largerD = largerD * precision;
            return Math.Abs(d1 - d2) < largerD;
        }
        /// <summary>
        /// Uses the default float tolerance kSinglePrecision.
        /// </summary>
        protected bool SinglesAreEqual(float d1, float d2)
        {
            return SinglesAreEqual(d1, d2, kSinglePrecision);
        }

        /// <summary>
        /// Decides whether two matched attributes differ. Cheap metadata checks run first, and the
        /// first difference returns true. The value is compared last: with a tolerance for doubles
        /// and floats, exactly for strings, and through AFType.ValuesEqual for anything else. Both
        /// null means unchanged; exactly one null means changed.
        /// </summary>
        protected bool AttributesChanged(AFAttribute primary, AFAttribute secondary)
        {
            if (primary == null && secondary == null)
            {
                return false;
            }

            if (primary == null && secondary != null)
            {
                return true;
            }

            if (primary != null && secondary == null)
            {
                return true;
            }

            // Name and Description use the string != operator, which is case-sensitive, whereas
            // the Name and Description rows built by Compare compare case-insensitively.
            if (primary.Name != secondary.Name)
            {
                return true;
            }

            if (primary.Description != secondary.Description)
            {
                return true;
            }

            // Only the number of child attributes is compared here. The children themselves are
            // compared separately through GetAttributesNode and appear beneath this attribute's
            // row.
            if (primary.Attributes.Count != secondary.Attributes.Count)
            {
                return true;
            }

            if (primary.IsConfigurationItem != secondary.IsConfigurationItem)
            {
                return true;
            }

            if (primary.Type != secondary.Type)
            {
                return true;
            }

            if (primary.IsConfigurationItem != secondary.IsConfigurationItem)
            {
                return true;
            }

            // When either side has a data reference, the result depends only on whether the two
            // references are the same and no value is read. This avoids evaluating data references
            // during the comparison.
            if (primary.DataReference != null || secondary.DataReference != null)
            {
                return (primary.DataReference != secondary.DataReference);
            }

            // Values come from GetAttributeValue, the same path used to build the displayed value
            // strings.
            object primaryValue = GetAttributeValue(primary);
            object secondaryValue = GetAttributeValue(secondary);
            // Both values must have the same numeric type to use a tolerance. A double compared
            // with a float falls through to AFType.ValuesEqual.
            if (primaryValue is Double && secondaryValue is Double)
            {
                return !DoublesAreEqual((Double)primaryValue, (Double)secondaryValue);
            }

            else if (primaryValue is float && secondaryValue is float)
            {
                return !SinglesAreEqual((float)primaryValue, (float)secondaryValue);
            }

            else if (primaryValue is string && secondaryValue is string)
            {
                return !string.Equals((string)primaryValue, (string)secondaryValue);
            }

            else if (!AFType.ValuesEqual(primaryValue, secondaryValue))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Template counterpart of AttributesChanged. Unlike the attribute version, a data
        /// reference here does not end the check: DataReference, Type and DefaultUOM are each
        /// compared, and then the default values from GetValue(null) are compared with the same
        /// type rules.
        /// </summary>
        protected bool AttributeTemplatesChanged(AFAttributeTemplate primary, AFAttributeTemplate secondary)
        {
            if (primary == null && secondary == null)
            {
                return false;
            }

            if (primary == null && secondary != null)
            {
                return true;
            }

            if (primary != null && secondary == null)
            {
                return true;
            }

            if (primary.Name != secondary.Name)
            {
                return true;
            }

            if (primary.Description != secondary.Description)
            {
                return true;
            }

            // As with attributes, only the count of child templates is compared here; the children
            // are compared when GetAttributeTemplatesNode recurses.
            if (primary.AttributeTemplates.Count != secondary.AttributeTemplates.Count)
            {
                return true;
            }

            if (primary.IsConfigurationItem != secondary.IsConfigurationItem)
            {
                return true;
            }

            if (primary.DataReference != secondary.DataReference)
            {
                return true;
            }

            if (primary.Type != secondary.Type)
            {
                return true;
            }

            if (primary.DefaultUOM != secondary.DefaultUOM)
            {
                return true;
            }

            object primaryValue = primary.GetValue(null);
            object secondaryValue = secondary.GetValue(null);
            if (primaryValue is Double && secondaryValue is Double)
            {
                return !DoublesAreEqual((Double)primaryValue, (Double)secondaryValue);
            }

            else if (primaryValue is float && secondaryValue is float)
            {
                return !SinglesAreEqual((float)primaryValue, (float)secondaryValue);
            }

            else if (primaryValue is string && secondaryValue is string)
            {
                return !string.Equals((string)primaryValue, (string)secondaryValue);
            }

            else if (!AFType.ValuesEqual(primaryValue, secondaryValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Changed-port row tagged with the primary port. Its text is only the port name; what
        /// changed is not spelled out.
        /// </summary>
        protected AFCompareTreeNode AddChangedPortNode(AFPort primary, AFPort secondary)
        {
            if (primary == null || secondary == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Port);
            if (node != null)
            {
                AddTag(node, primary);
                node.NodeType = AFCompareTreeNode.CompareType.Changed;
                node.Text = primary.Name;
            }
            return node;
        }
        /// <summary>
        /// Decides whether two matched ports differ by name, description, maximum connections,
        /// categories, default-port flag and allowed element template. Both null returns false;
        /// exactly one null returns true.
        /// </summary>
        protected bool PortsChanged(AFPort primary, AFPort secondary)
        {
            if (primary == null && secondary == null)
            {
                return false;
            }

            if (primary == null && secondary != null)
            {
                return true;
            }

            if (primary != null && secondary == null)
            {
                return true;
            }

            if (primary.Name != secondary.Name)
            {
                return true;
            }

            if (primary.Description != secondary.Description)
            {
                return true;
            }

            if (primary.MaxConnections != secondary.MaxConnections)
            {
                return true;
            }

            // Compare Categories
            string entryCategories = CategoriesListDlg.GetCategoriesString(primary);
            string exitCategories = CategoriesListDlg.GetCategoriesString(secondary);
            // Categories are reduced to display strings and compared ignoring case under the
            // current culture, so a change only in letter case does not count.
            if (string.Equals(entryCategories, exitCategories, StringComparison.CurrentCultureIgnoreCase) == false)
            {
                return true;
            }

            if (AFHelper.IsDefaultPort(primary) != AFHelper.IsDefaultPort(secondary))
            {
                return true;
            }

            // Compare Allowed Element Template Object
            if (primary.AllowedElementTemplate != secondary.AllowedElementTemplate)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changed-element row tagged with the primary element; its text is only the element name.
        /// </summary>
        protected AFCompareTreeNode AddChangedElementNode(AFElement primary, AFElement secondary)
        {
            if (primary == null || secondary == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Element);
            if (node != null)
            {
                AddTag(node, primary);
                node.NodeType = AFCompareTreeNode.CompareType.Changed;
                node.Text = primary.Name;
            }
            return node;
        }
        /// <summary>
        /// Child elements are judged only on name, description and categories. Their attributes and
        /// children are not compared, and FindElementClasses adds no nested nodes under element
        /// rows.
        /// </summary>
        protected bool ElementsChanged(AFElement primary, AFElement secondary)
        {
            if (primary == null && secondary == null)
            {
                return false;
            }

            if (primary == null && secondary != null)
            {
                return true;
            }

            if (primary != null && secondary == null)
            {
                return true;
            }

            if (primary.Name != secondary.Name)
            {
                return true;
            }

            if (primary.Description != secondary.Description)
            {
                return true;
            }

            // Compare Categories
            string entryCategories = CategoriesListDlg.GetCategoriesString(primary);
            string exitCategories = CategoriesListDlg.GetCategoriesString(secondary);
            if (string.Equals(entryCategories, exitCategories, StringComparison.CurrentCultureIgnoreCase) == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sorts extended properties into four lists of nodes: "new" means the key exists only in
        /// primary, "deleted" means it exists only in secondary. All four lists are always
        /// allocated, so callers never receive null lists.
        /// </summary>
        protected void FindExtendedPropertiesClasses(IDictionary<string, object> primary, IDictionary<string, object> secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }
            // Both dictionaries empty: nothing to report, and all four lists stay empty.
            if ((primary != null && primary.Count <= 0) && (secondary != null && secondary.Count <= 0))
            {
                return;
            }

            // A null or empty primary makes every secondary entry deleted; the next branch handles
            // the mirror case where secondary is missing or empty.
            if (primary == null || primary.Count <= 0)
            {
                if (secondary != null) // Deleted
                {
                    foreach (KeyValuePair<string, object> child in secondary)
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);
                    }
                }
            }
            else if (secondary == null || secondary.Count <= 0)
            {
                if (primary != null) // New
                {
                    foreach (KeyValuePair<string, object> child in primary)
                    {
                        AFCompareTreeNode bsn = AddNewNode(child);
                        newOnes.Add(bsn);
                    }
                }
            }
            else
            {
                // Both sides have entries: keys are matched exactly through ContainsKey. Keys
                // found only in primary are new, keys whose values differ by AFType.ValuesEqual
                // are changed, and the rest are identical.
                foreach (KeyValuePair<string, object> child in primary)
                {
                    string key = child.Key;
                    if (!secondary.ContainsKey(key)) // New
                    {
                        AFCompareTreeNode csn = AddNewNode(child);
                        newOnes.Add(csn);
                    }
                    else if (!AFType.ValuesEqual(child.Value, secondary[key], false)) // Changed
                    {
                        // A new pair is built with the secondary value under the same key, so the
                        // changed row can show both values side by side.
                        KeyValuePair<string, object> kvp = new KeyValuePair<string, object>(key, secondary[key]);
                        AFCompareTreeNode csn = AddChangedExtendedPropertiesNode(child, kvp);
                        changed.Add(csn);
                    }
                    else // Identical
                    {
                        AFCompareTreeNode bsn = GetBasicObjectNode(child, true);
                        if (bsn != null)
                        {
                            bsn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(bsn);
                        }
                    }
                }
                // A second pass over secondary picks up keys that primary lacks; keys found in
                // both were already handled by the first loop.
                foreach (KeyValuePair<string, object> child in secondary) // Deleted
                {
                    if (!primary.ContainsKey(child.Key))
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);
                    }
                }
            }
        }
        /// <summary>
        /// Attribute-collection version of the classification. Attributes are matched by ID, not
        /// name, so a renamed attribute stays one entry and shows as Changed. Every row gets its
        /// own nested attributes node from GetAttributesNode, which recurses through FindAttributes
        /// and ends where both child collections are empty.
        /// </summary>
        protected void FindAttributeClasses(AFAttributes primary, AFAttributes secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }
            if ((primary != null && primary.Count <= 0) && (secondary != null && secondary.Count <= 0))
            {
                return;
            }

            // Primary null or empty: every secondary attribute is deleted, and its own children
            // are listed with (null, child.Attributes) so they also appear as deleted.
            if (primary == null || primary.Count <= 0)
            {
                if (secondary != null) // Deleted
                {
                    foreach (AFAttribute child in secondary)
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);

                        AFCompareTreeNode attributesNode = GetAttributesNode(null, child.Attributes);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else if (secondary == null || secondary.Count <= 0)
            {
                if (primary != null) // New
                {
                    // Primary enumerated through IEnumerable, yielding each AFAttribute; its
                    // children are listed with (child.Attributes, null) so they also appear as
                    // new.
                    foreach (AFAttribute child in (primary as IEnumerable))
                    {
                        AFCompareTreeNode bsn = AddNewNode(child);
                        newOnes.Add(bsn);
                        AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, null);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else
            {
                foreach (AFAttribute child in (primary as IEnumerable))
                {
                    // Lookup by ID in the secondary collection; a null result means the attribute
                    // exists only in primary.
                    AFAttribute secondChild = secondary[child.ID];
                    if (secondChild == null) // New
                    {
                        AFCompareTreeNode csn = AddNewNode(child);
                        newOnes.Add(csn);

                        AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, null);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else if (AttributesChanged(child, secondChild)) // Changed
                    {
                        AFCompareTreeNode csn = AddChangedAttributeNode(child, secondChild);
                        changed.Add(csn);

                        // Changed and identical attributes both recurse with both sides' children,
                        // so a change deep in the hierarchy shows under a parent that is itself
                        // identical.
                        AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, secondChild.Attributes);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else // Identical
                    {
                        AFCompareTreeNode bsn = GetBasicObjectNode(child, true);
                        if (bsn != null)
                        {
                            bsn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(bsn);
                            AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, secondChild.Attributes);
                            if (attributesNode != null)
                            {
                                bsn.Nodes.Add(attributesNode);
                            }
                        }
                    }
                }
                // Second pass: secondary attributes whose ID is missing from primary are deleted.
                foreach (AFAttribute child in (secondary as IEnumerable))
                {
                    if (primary[child.ID] == null) // Deleted
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);
                        AFCompareTreeNode attributesNode = GetAttributesNode(null, child.Attributes);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Element-level version of FindAttributeClasses. Here a null element, rather than an empty
        /// collection, selects the all-deleted or all-new case. When both elements exist, their
        /// Attributes collections are matched by ID exactly as above.
        /// </summary>
        protected void FindAttributeClasses(AFElement primary, AFElement secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }

            if (primary == null)
            {
                if (secondary != null) // Deleted
                {
                    foreach (AFAttribute child in secondary.Attributes)
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);
                        AFCompareTreeNode attributesNode = GetAttributesNode(null, child.Attributes);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else if (secondary == null)
            {
                if (primary != null) // New
                {
                    foreach (AFAttribute child in primary.Attributes)
                    {
                        AFCompareTreeNode csn = AddNewNode(child);
                        newOnes.Add(csn);
                        AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, null);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else
            {
                foreach (AFAttribute child in primary.Attributes)
                {
                    AFAttribute secondChild = secondary.Attributes[child.ID];
                    if (secondChild == null) // New
                    {
                        AFCompareTreeNode csn = AddNewNode(child);
                        newOnes.Add(csn);

                        AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, null);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else if (AttributesChanged(child, secondChild)) // Changed
                    {
                        AFCompareTreeNode csn = AddChangedAttributeNode(child, secondChild);
                        changed.Add(csn);

                        AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, secondChild.Attributes);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else // Identical
                    {
                        AFCompareTreeNode csn = GetBasicObjectNode(child, true);
                        if (csn != null)
                        {
                            csn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(csn);
                            AFCompareTreeNode attributesNode = GetAttributesNode(child.Attributes, secondChild.Attributes);
                            if (attributesNode != null)
                            {
                                csn.Nodes.Add(attributesNode);
                            }
                        }
                    }
                }
                foreach (AFAttribute child in secondary.Attributes)
                {
                    if (primary.Attributes[child.ID] == null) // Deleted
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);
                        AFCompareTreeNode attributesNode = GetAttributesNode(null, child.Attributes);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Attribute-template version of the classification, with the same ID matching and the same
        /// recursion through GetAttributeTemplatesNode for nested templates.
        /// </summary>
        protected void FindAttributeTemplateClasses(AFAttributeTemplates primary, AFAttributeTemplates secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }
            if ((primary != null && primary.Count <= 0) && (secondary != null && secondary.Count <= 0))
            {
                return;
            }

            if (primary == null || primary.Count <= 0)
            {
                if (secondary != null) // Deleted
                {
                    foreach (AFAttributeTemplate child in secondary)
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);

                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(null, child.AttributeTemplates);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else if (secondary == null || secondary.Count <= 0)
            {
                if (primary != null) // New
                {
                    foreach (AFAttributeTemplate child in primary)
                    {
                        AFCompareTreeNode bsn = AddNewNode(child);
                        newOnes.Add(bsn);

                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, null);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else
            {
                foreach (AFAttributeTemplate child in primary)
                {
                    AFAttributeTemplate secondChild = secondary[child.ID];
                    if (secondChild == null) // New
                    {
                        AFCompareTreeNode csn = AddNewNode(child);
                        newOnes.Add(csn);

                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, null);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else if (AttributeTemplatesChanged(child, secondChild)) // Changed
                    {
                        AFCompareTreeNode csn = AddChangedAttributeTemplateNode(child, secondChild);
                        changed.Add(csn);

                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, secondChild.AttributeTemplates);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else // Identical
                    {
                        AFCompareTreeNode bsn = GetBasicObjectNode(child, true);
                        if (bsn != null)
                        {
                            bsn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(bsn);

                            AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, secondChild.AttributeTemplates);
                            if (attributesNode != null)
                            {
                                bsn.Nodes.Add(attributesNode);
                            }
                        }
                    }
                }
                foreach (AFAttributeTemplate child in secondary)
                {
                    if (primary[child.ID] == null) // Deleted
                    {
                        AFCompareTreeNode csn = AddDeletedNode(child);
                        deleted.Add(csn);
                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(null, child.AttributeTemplates);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Element-template version: a null template selects the all-deleted or all-new case;
        /// otherwise the two AttributeTemplates collections are matched by ID.
        /// </summary>
        protected void FindAttributeTemplateClasses(AFElementTemplate primary, AFElementTemplate secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }

            if (primary == null)
            {
                if (secondary != null) // Deleted
                {
                    foreach (AFAttributeTemplate child in secondary.AttributeTemplates)
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);
                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(null, child.AttributeTemplates);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else if (secondary == null)
            {
                if (primary != null) // New
                {
                    foreach (AFAttributeTemplate child in primary.AttributeTemplates)
                    {
                        AFCompareTreeNode csn = AddNewNode(child);
                        newOnes.Add(csn);
                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, null);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
            else
            {
                foreach (AFAttributeTemplate child in primary.AttributeTemplates)
                {
                    AFAttributeTemplate secondChild = secondary.AttributeTemplates[child.ID];
                    if (secondChild == null) // New
                    {
                        AFCompareTreeNode csn = AddNewNode(child);
                        newOnes.Add(csn);

                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, null);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else if (AttributeTemplatesChanged(child, secondChild)) // Changed
                    {
                        AFCompareTreeNode csn = AddChangedAttributeTemplateNode(child, secondChild);
                        changed.Add(csn);

                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, secondChild.AttributeTemplates);
                        if (attributesNode != null)
                        {
                            csn.Nodes.Add(attributesNode);
                        }
                    }
                    else // Identical
                    {
                        AFCompareTreeNode csn = GetBasicObjectNode(child, true);
                        if (csn != null)
                        {
                            csn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(csn);

                            AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(child.AttributeTemplates, secondChild.AttributeTemplates);
                            if (attributesNode != null)
                            {
                                csn.Nodes.Add(attributesNode);
                            }
                        }
                    }
                }
                foreach (AFAttributeTemplate child in secondary.AttributeTemplates)
                {
                    if (primary.AttributeTemplates[child.ID] == null) // Deleted
                    {
                        AFCompareTreeNode bsn = AddDeletedNode(child);
                        deleted.Add(bsn);
                        AFCompareTreeNode attributesNode = GetAttributeTemplatesNode(null, child.AttributeTemplates);
                        if (attributesNode != null)
                        {
                            bsn.Nodes.Add(attributesNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Classifies the ports of two elements by ID. Ports have no nested collection, so no child
        /// nodes are added; AddNewNode or AddDeletedNode results go into the lists directly,
        /// including a null from AddNewNode.
        /// </summary>
        protected void FindPortClasses(AFElement primary, AFElement secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }

            if (primary == null)
            {
                if (secondary != null) // Deleted
                {
                    foreach (AFPort child in secondary.Ports)
                    {
                        deleted.Add(AddDeletedNode(child));
                    }
                }
            }
            else if (secondary == null)
            {
                if (primary != null) // New
                {
                    foreach (AFPort child in primary.Ports)
                    {
                        newOnes.Add(AddNewNode(child));
                    }
                }
            }
            else
            {
                foreach (AFPort child in primary.Ports)
                {
                    AFPort secondChild = secondary.Ports[child.ID];
                    if (secondChild == null) // New
                    {
                        newOnes.Add(AddNewNode(child));
                    }
                    else if (PortsChanged(child, secondChild)) // Changed
                    {
                        changed.Add(AddChangedPortNode(child, secondChild));
                    }
                    else // Identical
                    {
                        AFCompareTreeNode bsn = GetBasicObjectNode(child, true);
                        if (bsn != null)
                        {
                            bsn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(bsn);
                        }
                    }
                }
                foreach (AFPort child in secondary.Ports)
                {
                    if (primary.Ports[child.ID] == null) // Deleted
                    {
                        deleted.Add(AddDeletedNode(child));
                    }
                }
            }
        }
        /// <summary>
        /// Element-template version of FindPortClasses, with the same ID matching.
        /// </summary>
        protected void FindPortClasses(AFElementTemplate primary, AFElementTemplate secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }

            if (primary == null)
            {
                if (secondary != null) // Deleted
                {
                    foreach (AFPort child in secondary.Ports)
                    {
                        deleted.Add(AddDeletedNode(child));
                    }
                }
            }
            else if (secondary == null)
            {
                if (primary != null) // New
                {
                    foreach (AFPort child in primary.Ports)
                    {
                        newOnes.Add(AddNewNode(child));
                    }
                }
            }
            else
            {
                foreach (AFPort child in primary.Ports)
                {
                    AFPort secondChild = secondary.Ports[child.ID];
                    if (secondChild == null) // New
                    {
                        newOnes.Add(AddNewNode(child));
                    }
                    else if (PortsChanged(child, secondChild)) // Changed
                    {
                        changed.Add(AddChangedPortNode(child, secondChild));
                    }
                    else // Identical
                    {
                        AFCompareTreeNode csn = GetBasicObjectNode(child, true);
                        if (csn != null)
                        {
                            csn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(csn);
                        }
                    }
                }
                foreach (AFPort child in secondary.Ports)
                {
                    if (primary.Ports[child.ID] == null) // Deleted
                    {
                        deleted.Add(AddDeletedNode(child));
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether an element collection pages its contents. Count is read first, inside
        /// the try, so a paging list that reports zero items counts as not paging. If reading Count
        /// throws, the answer falls back to IsPaging alone. Anything that is not an IAFList is not
        /// paging.
        /// </summary>
        private bool IsPagingCollection(AFElements elements)
        {
            IAFList list = elements as IAFList;
            if (list == null)
            {
                return false;
            }
            try
            {
                int iCount = list.Count;
                return (list.IsPaging && iCount > 0);
            }
            catch (Exception)
            {
            }
            return list.IsPaging;
        }

        /// <summary>
        /// Classifies direct child elements by ID, without recursing into their children. When both
        /// elements exist and either child collection pages, it returns with all four lists empty
        /// rather than enumerating the pages.
        /// </summary>
        protected void FindElementClasses(AFElement primary, AFElement secondary, out ArrayList identical, out ArrayList changed, out ArrayList deleted, out ArrayList newOnes)
        {
            identical = new ArrayList();
            changed = new ArrayList();
            deleted = new ArrayList();
            newOnes = new ArrayList();
            if (primary == null && secondary == null)
            {
                return;
            }

            if (primary == null)
            {
                if (secondary != null) // Deleted
                {
                    foreach (AFElement child in secondary.Elements)
                    {
                        deleted.Add(AddDeletedNode(child));
                    }
                }
            }
            else if (secondary == null)
            {
                if (primary != null) // New
                {
                    foreach (AFElement child in primary.Elements)
                    {
                        newOnes.Add(AddNewNode(child));
                    }
                }
            }
            else
            {
                if (IsPagingCollection(primary.Elements) || IsPagingCollection(secondary.Elements))
                {
                    return;
                }
                foreach (AFElement child in primary.Elements)
                {
                    AFElement secondChild = secondary.Elements[child.ID];
                    if (secondChild == null) // New
                    {
                        newOnes.Add(AddNewNode(child));
                    }
                    else if (ElementsChanged(child, secondChild)) // Changed
                    {
                        changed.Add(AddChangedElementNode(child, secondChild));
                    }
                    else // Identical
                    {
                        AFCompareTreeNode csn = GetBasicObjectNode(child, true);
                        if (csn != null)
                        {
                            csn.NodeType = AFCompareTreeNode.CompareType.Identical;
                            identical.Add(csn);
                        }
                    }
                }
                foreach (AFElement child in secondary.Elements)
                {
                    if (primary.Elements[child.ID] == null) // Deleted
                    {
                        deleted.Add(AddDeletedNode(child));
                    }
                }
            }
        }

        /// <summary>
        /// Single-object view of extended properties: a header with the entry count and one plain
        /// row per pair. An empty dictionary gives null, so SetNoStateImage omits the section.
        /// </summary>
        protected AFCompareTreeNode GetCollectionNodes(IDictionary<string, object> extendedProperties)
        {
            if (extendedProperties == null)
            {
                return null;
            }

            AFCompareTreeNode node = null;
            if (extendedProperties.Count > 0)
            {
                AFIdentity identity = AFIdentity.Unknown;
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(NonTranslatable.NODE_Collection, Resources.TITLE_ExtendedProperties, extendedProperties.Count);

                node = new AFCompareTreeNode(this, identity, sb.ToString(), null);
                foreach (KeyValuePair<string, object> collectionObj in extendedProperties)
                {
                    AFCompareTreeNode subnode = GetBasicObjectNode(collectionObj, true);
                    if (subnode != null)
                    {
                        node.Nodes.Add(subnode);
                    }
                }
            }
            return node;
        }
        /// <summary>
        /// Single-object view of an AF collection. The list is sorted, a header showing the count
        /// is built, and one plain row is added per item. Attribute and attribute-template rows
        /// with children recurse into their own collections. A null, invalid or empty collection
        /// returns null.
        /// </summary>
        protected AFCompareTreeNode GetCollectionNodes(AFCollection collection)
        {
            if (collection == null)
            {
                return null;
            }

            IAFList list = collection as IAFList;
            AFCompareTreeNode node = null;
            if (AFValid(list) && list.Count > 0)
            {
                AFIdentity listIdentity = AFHelper.GetIdentity(collection);
                // Paging collections are not enumerated: a single placeholder node says they will
                // not be displayed.
                if (list.IsPaging)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(NonTranslatable.NODE_Collection, AFHelper.GetIdentityString(listIdentity), Resources.LABEL_PagedCollectionWillNotBeDisplayed);
                    node = new AFCompareTreeNode(this, listIdentity, sb.ToString(), null);
                    return node;
                }

                // Unless this is a paging collection, sort it
                if (!list.IsPaging)
                {
                    // AFCompareTreeNode.UseNumericSort decides, from the list identity, whether
                    // names are ordered with a numeric-aware comparer or with SimpleSorter. This
                    // sort runs on the collection object itself before its rows are read.
                    if (!AFCompareTreeNode.UseNumericSort(listIdentity))
                    {
                        list.Sort(new SimpleSorter(false));
                    }
                    else
                    {
                        list.Sort(AFHelper.GetNumericComparer(list.ItemIdentity));
                    }
                }

                StringBuilder sb2 = new StringBuilder();
                sb2.AppendFormat(NonTranslatable.NODE_Collection, AFHelper.GetIdentityString(listIdentity), list.Count);
                node = new AFCompareTreeNode(this, listIdentity, sb2.ToString(), null);
                for (int i = 0; i < list.Count; i++)
                {
                    AFCompareTreeNode subnode = GetBasicObjectNode(list[i], true);
                    if (subnode != null)
                    {
                        node.Nodes.Add(subnode);
                        // Only attribute and attribute-template collections descend into children;
                        // other item types get a single row each.
                        if (listIdentity == AFIdentity.Attributes)
                        {
                            AFAttribute attribute = list[i] as AFAttribute;
                            if (attribute != null && attribute.HasChildren)
                            {
                                AFCompareTreeNode attributesNode = GetCollectionNodes(attribute.Attributes);
                                SetNoStateImage(subnode, attributesNode);
                            }
                        }
                        else if (listIdentity == AFIdentity.AttributeTemplates)
                        {
                            AFAttributeTemplate attributeTemplate = list[i] as AFAttributeTemplate;
                            if (attributeTemplate != null && attributeTemplate.HasChildren)
                            {
                                AFCompareTreeNode attributesNode = GetCollectionNodes(attributeTemplate.AttributeTemplates);
                                SetNoStateImage(subnode, attributesNode);
                            }
                        }
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Clears the state image on the node and attaches it under parent. A null node is skipped,
        /// which is how optional sections that produced nothing are left out.
        /// </summary>
        protected void SetNoStateImage(AFCompareTreeNode parent, AFCompareTreeNode node)
        {
            if (node != null)
            {
                node.SetNoStateImage();
                if (parent != null)
                {
                    parent.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Tree for a lone element, used when only one version is selected. Every property row is
        /// built with equal set to true and the same value on both sides, so each row is Identical.
        /// A null Description or Name makes AddPropertyNode return null, and that row is omitted.
        /// </summary>
        protected AFCompareTreeNode SingleNode(AFElement element)
        {
            if (element == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Element, Resources.IDENTITY_Element, element);

            // Name
            AFCompareTreeNode subnode = AddPropertyNode(true, Resources.TITLE_Name, element.Name, element.Name, null);
            SetNoStateImage(node, subnode);

            // Description
            subnode = AddPropertyNode(true, Resources.TITLE_Description, element.Description, element.Description, null);
            SetNoStateImage(node, subnode);

            // Categories
            AFCompareTreeNode categoriesNode = GetObjectCategoriesNode(element, element, Resources.IDENTITY_CategoriesElement);
            SetNoStateImage(node, categoriesNode);

            // Passing the element as both sides makes GetElementTemplateNode take its "same
            // template" path and show the template as identical.
            AFCompareTreeNode templateNode = GetElementTemplateNode(element, element);
            SetNoStateImage(node, templateNode);

            // Child Elements
            AFCompareTreeNode elementsNode = GetCollectionNodes(element.Elements);
            SetNoStateImage(node, elementsNode);

            // Attributes
            AFCompareTreeNode attributesNode = GetCollectionNodes(element.Attributes);
            SetNoStateImage(node, attributesNode);

            // Ports
            AFCompareTreeNode portsNode = GetCollectionNodes(element.Ports);
            SetNoStateImage(node, portsNode);

            // Extended Properties
            AFCompareTreeNode eNode = GetCollectionNodes(element.ExtendedProperties);
            SetNoStateImage(node, eNode);

            // Computed after all children are attached, because SetParentImageBasedOnChildren
            // looks at the children's NodeType values.
            SetParentImageBasedOnChildren(node);
            return node;
        }

        /// <summary>
        /// Tree for a lone element template. It uses the Element identity and label and shows name,
        /// description, categories, base template, attribute templates and ports. Unlike the
        /// element view, extended properties are not listed.
        /// </summary>
        protected AFCompareTreeNode SingleNode(AFElementTemplate template)
        {
            if (template == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Element, Resources.IDENTITY_Element, template);

            // Name
            AFCompareTreeNode subnode = AddPropertyNode(true, Resources.TITLE_Name, template.Name, template.Name, null);
            SetNoStateImage(node, subnode);

            // Description
            subnode = AddPropertyNode(true, Resources.TITLE_Description, template.Description, template.Description, null);
            SetNoStateImage(node, subnode);

            // Categories
            AFCompareTreeNode categoriesNode = GetObjectCategoriesNode(template, template, Resources.IDENTITY_CategoriesElement);
            SetNoStateImage(node, categoriesNode);

            // ElementTemplate
            AFCompareTreeNode templateNode = GetElementTemplateNode(template, template);
            SetNoStateImage(node, templateNode);

            // AttributeTemplates
            AFCompareTreeNode attributeTemplatesNode = GetCollectionNodes(template.AttributeTemplates);
            SetNoStateImage(node, attributeTemplatesNode);

            // Ports
            AFCompareTreeNode portsNode = GetCollectionNodes(template.Ports);
            SetNoStateImage(node, portsNode);

            SetParentImageBasedOnChildren(node);
            return node;
        }
        /// <summary>
        /// Text for a table's external connection. It is empty unless ExternalPersist is set. With
        /// a connection it shows TEXT_ExternalConnection filled with that connection; with no
        /// connection it shows LABEL_External. An exception while reading leaves the string empty.
        /// </summary>
        protected string GetExternalConnection(AFTable table)
        {
            if (!AFValid(table))
            {
                return string.Empty;
            }
            string s = string.Empty;
            if (table.ExternalPersist)
            {
                try
                {
                    if (table.ExternalConnection != null)
                    {
                        s = string.Format(CultureInfo.CurrentCulture, Resources.TEXT_ExternalConnection, table.ExternalConnection);
                    }
                    else
                    {
                        s = Resources.LABEL_External;
                    }
                }
                catch (Exception)
                {

                }
            }
            return s;
        }
        /// <summary>
        /// Reads ExternalCommand and returns an empty string if reading throws. If the property
        /// itself returns null, the null is passed on, and AddPropertyNode then drops that row.
        /// </summary>
        protected string GetExternalCommand(AFTable table)
        {
            if (!AFValid(table))
            {
                return string.Empty;
            }
            string s = string.Empty;
            try
            {
                s = table.ExternalCommand;
            }
            catch (Exception)
            {
            }
            return s;
        }
        /// <summary>
        /// Reads ExternalType with the same exception handling as GetExternalCommand.
        /// </summary>
        protected string GetExternalType(AFTable table)
        {
            if (!AFValid(table))
            {
                return string.Empty;
            }
            string s = string.Empty;
            try
            {
                s = table.ExternalType;
            }
            catch (Exception)
            {
            }
            return s;
        }
        /// <summary>
        /// Tree for a lone table. The three external rows pass string.Empty as the unused second
        /// value; AddPropertyNode only needs it to be non-null when equal is true.
        /// </summary>
        protected AFCompareTreeNode SingleNode(AFTable table)
        {
            if (!AFValid(table))
            {
                return null;
            }
            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Table, Resources.IDENTITY_Table, table);
            AFCompareTreeNode subnode = AddPropertyNode(true, Resources.TITLE_Name, table.Name, table.Name, null);
            SetNoStateImage(node, subnode);

            subnode = AddPropertyNode(true, Resources.TITLE_Description, table.Description, table.Description, null);
            SetNoStateImage(node, subnode);

            // Primary-only mode copies the primary flag into the second slot, so the secondary
            // argument false is ignored.
            subnode = GetBooleanNode(table.ExternalPersist, false, Resources.LABEL_ExternalPersist, true);
            SetNoStateImage(node, subnode);

            subnode = AddPropertyNode(true, Resources.LABEL_ExternalCommand, GetExternalCommand(table), string.Empty, null);
            SetNoStateImage(node, subnode);

            string s1 = GetExternalConnection(table);
            subnode = AddPropertyNode(true, Resources.LABEL_ExternalConnection, s1, string.Empty, null);
            SetNoStateImage(node, subnode);

            subnode = AddPropertyNode(true, Resources.LABEL_ExternalType, GetExternalType(table), string.Empty, null);
            SetNoStateImage(node, subnode);

            SetParentImageBasedOnChildren(node);
            return node;
        }
        /// <summary>
        /// Tree for a lone table connection, showing only name and description.
        /// </summary>
        protected AFCompareTreeNode SingleNode(AFTableConnection tableConnection)
        {
            if (!AFValid(tableConnection))
            {
                return null;
            }
            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.TableConnection, Resources.IDENTITY_TableConnection, tableConnection);
            AFCompareTreeNode subnode = AddPropertyNode(true, Resources.TITLE_Name, tableConnection.Name, tableConnection.Name, null);
            SetNoStateImage(node, subnode);

            subnode = AddPropertyNode(true, Resources.TITLE_Description, tableConnection.Description, tableConnection.Description, null);
            SetNoStateImage(node, subnode);

            SetParentImageBasedOnChildren(node);
            return node;
        }

        /// <summary>
        /// Joins the four element lists into one and sorts it with SimpleSorter, so identical,
        /// changed, deleted and new rows are mixed in sorted order rather than grouped.
        /// </summary>
        protected ArrayList FindElements(AFElement primary, AFElement secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindElementClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new SimpleSorter(false));
            return list;
        }
        /// <summary>
        /// Joins the four extended-property lists and sorts them with NumericStringComparer; the
        /// other Find* joiners below follow the same pattern for their item kinds.
        /// </summary>
        protected ArrayList FindExtendedProperties(IDictionary<string, object> primary, IDictionary<string, object> secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindExtendedPropertiesClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new NumericStringComparer<object>());
            return list;
        }
        protected ArrayList FindAttributes(AFAttributes primary, AFAttributes secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindAttributeClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new NumericStringComparer<object>());
            return list;
        }
        protected ArrayList FindAttributes(AFElement primary, AFElement secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindAttributeClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new NumericStringComparer<object>());
            return list;
        }
        protected ArrayList FindAttributeTemplates(AFAttributeTemplates primary, AFAttributeTemplates secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindAttributeTemplateClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new NumericStringComparer<object>());
            return list;
        }
        protected ArrayList FindAttributeTemplates(AFElementTemplate primary, AFElementTemplate secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindAttributeTemplateClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new NumericStringComparer<object>());
            return list;
        }
        protected ArrayList FindPorts(AFElement primary, AFElement secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindPortClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new NumericStringComparer<object>());
            return list;
        }
        protected ArrayList FindPorts(AFElementTemplate primary, AFElementTemplate secondary)
        {
            ArrayList identical;
            ArrayList changed;
            ArrayList deleted;
            ArrayList newOnes;
            FindPortClasses(primary, secondary, out identical, out changed, out deleted, out newOnes);
            ArrayList list = new ArrayList();
            if (identical != null)
            {
                list.AddRange(identical);
            }
            if (changed != null)
            {
                list.AddRange(changed);
            }
            if (deleted != null)
            {
                list.AddRange(deleted);
            }
            if (newOnes != null)
            {
                list.AddRange(newOnes);
            }
            list.Sort(new NumericStringComparer<object>());
            return list;
        }
        /// <summary>
        /// Header node for a compared collection. Equal counts show NODE_Collection with that
        /// count; different counts show NODE_CollectionChanged with both, for example 3 and 5 for
        /// primary and secondary. If either side is null, the node keeps Unknown identity and no
        /// text.
        /// </summary>
        protected AFCompareTreeNode GetCollectionNode(AFCollection primary, AFCollection secondary)
        {
            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Unknown,  null, null);
            if (primary != null && secondary != null)
            {
                StringBuilder sb = new StringBuilder();
                IList primaryList = primary as IList;
                IList secondaryList = secondary as IList;

                AFIdentity identity = AFHelper.GetIdentity(primary);
                if (primaryList.Count == secondaryList.Count)
                {
                    sb.AppendFormat(NonTranslatable.NODE_Collection, AFHelper.GetIdentityString(identity), primaryList.Count);
                }
                else
                {
                    sb.AppendFormat(Resources.NODE_CollectionChanged, AFHelper.GetIdentityString(identity), primaryList.Count, secondaryList.Count);
                }

                node.Identity = identity;
                node.Text = sb.ToString();
            }
            return node;
        }
        /// <summary>
        /// Extended-property version of GetCollectionNode. It always uses the Unknown identity and
        /// the TITLE_ExtendedProperties label.
        /// </summary>
        protected AFCompareTreeNode GetCollectionNode(IDictionary<string, object> primary, IDictionary<string, object> secondary)
        {
            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Unknown,  null, null);
            if (primary != null && secondary != null)
            {
                StringBuilder sb = new StringBuilder();
                ICollection<KeyValuePair<string, object>> primaryList = primary;
                ICollection<KeyValuePair<string, object>> secondaryList = secondary;
                AFIdentity identity = AFIdentity.Unknown;
                if (primaryList.Count == secondaryList.Count)
                {
                    sb.AppendFormat(NonTranslatable.NODE_Collection, Resources.TITLE_ExtendedProperties, primaryList.Count);
                }
                else
                {
                    sb.AppendFormat(Resources.NODE_CollectionChanged, Resources.TITLE_ExtendedProperties, primaryList.Count, secondaryList.Count);
                }

                node.Identity = identity;
                node.Text = sb.ToString();
            }
            return node;
        }
        /// <summary>
        /// Attaches every AFCompareTreeNode in children under parent, skipping null entries and
        /// non-node items, then marks parent Changed if any child is not Identical.
        /// </summary>
        protected void AddChildNodes(AFCompareTreeNode parent, ArrayList children)
        {
            if (parent == null || children == null || children.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < children.Count; i++)
            {
                AFCompareTreeNode node = children[i] as AFCompareTreeNode;
                if (node != null)
                {
                    parent.Nodes.Add(node);
                }
            }
            SetParentImageBasedOnChildren(parent);
        }
        /// <summary>
        /// Element section of a two-sided comparison. The paging check comes before FindElements,
        /// so paged children show as a single "will not be compared" node instead of an empty or
        /// partial list.
        /// </summary>
        protected AFCompareTreeNode GetElementsNode(AFElement primary, AFElement secondary)
        {
            AFCompareTreeNode node = null;
           if ((primary != null && IsPagingCollection(primary.Elements)) || (secondary != null && IsPagingCollection(secondary.Elements)))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(NonTranslatable.NODE_Collection, AFHelper.GetIdentityString(AFIdentity.Elements), Resources.LABEL_PagedCollectionWillNotBeCompared);
                node = new AFCompareTreeNode(this, AFIdentity.Elements, sb.ToString(), null);
                return node;
            }
            ArrayList childNodes = FindElements(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                // Reached only from Compare(AFElement, AFElement) after both elements were checked
                // for null, so the Elements properties can be read here.
                node = GetCollectionNode(primary.Elements, secondary.Elements);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        /// <summary>
        /// Returns null when neither side has attribute templates, which ends the recursion started
        /// by FindAttributeTemplateClasses.
        /// </summary>
        protected AFCompareTreeNode GetAttributeTemplatesNode(AFAttributeTemplates primary, AFAttributeTemplates secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindAttributeTemplates(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary, secondary);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        /// <summary>
        /// Returns null when the two collections yield no rows, which ends the recursion started by
        /// FindAttributeClasses for leaf attributes.
        /// </summary>
        protected AFCompareTreeNode GetAttributesNode(AFAttributes primary, AFAttributes secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindAttributes(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary, secondary);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        /// <summary>
        /// Extended-property section for two elements. It is null when neither has any entries, so
        /// Compare adds nothing.
        /// </summary>
        protected AFCompareTreeNode GetExtendedPropertiesNode(AFElement primary, AFElement secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindExtendedProperties(primary.ExtendedProperties, secondary.ExtendedProperties);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary.ExtendedProperties, secondary.ExtendedProperties);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        protected AFCompareTreeNode GetExtendedPropertiesNode(AFElementTemplate primary, AFElementTemplate secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindExtendedProperties(primary.ExtendedProperties, secondary.ExtendedProperties);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary.ExtendedProperties, secondary.ExtendedProperties);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        protected AFCompareTreeNode GetExtendedPropertiesNode(IDictionary<string, object> primary, IDictionary<string, object> secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindExtendedProperties(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary, primary);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        protected AFCompareTreeNode GetAttributesNode(AFElement primary, AFElement secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindAttributes(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary.Attributes, secondary.Attributes);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        protected AFCompareTreeNode GetAttributeTemplatesNode(AFElementTemplate primary, AFElementTemplate secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindAttributeTemplates(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary.AttributeTemplates, secondary.AttributeTemplates);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        protected AFCompareTreeNode GetPortsNode(AFElement primary, AFElement secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindPorts(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary.Ports, secondary.Ports);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }
        protected AFCompareTreeNode GetPortsNode(AFElementTemplate primary, AFElementTemplate secondary)
        {
            AFCompareTreeNode node = null;
            ArrayList childNodes = FindPorts(primary, secondary);
            if (childNodes != null && childNodes.Count > 0)
            {
                node = GetCollectionNode(primary.Ports, secondary.Ports);
                if (node != null)
                {
                    AddChildNodes(node, childNodes);
                }
            }
            return node;
        }

        /// <summary>
        /// Row for a default reference type. A null side prints as an empty string. With
        /// bPrimaryOnly, both sides show the primary text and the row is always Identical.
        /// </summary>
        protected AFCompareTreeNode GetDefaultReferenceTypeNode(AFReferenceType primary, AFReferenceType secondary, bool bPrimaryOnly)
        {
            string primaryStr = string.Empty;
            if (primary != null)
            {
                primaryStr = primary.ToString();
            }

            bool equal = bPrimaryOnly || Object.Equals(primary, secondary);
            string secondaryStr = string.Empty;
            if (!bPrimaryOnly && (secondary != null))
            {
                secondaryStr = secondary.ToString();
            }
            else if (bPrimaryOnly)
            {
                secondaryStr = primaryStr;
            }

            return AddPropertyNode(equal, Resources.LABEL_DefaultReferenceType, primaryStr, secondaryStr, null);
        }
        /// <summary>
        /// Row for a boolean property. For example, primary true and secondary false, not
        /// primary-only, give a Changed row showing "True" and "False".
        /// </summary>
        protected AFCompareTreeNode GetBooleanNode(bool primary, bool secondary, string booleanIdentity, bool bPrimaryOnly)
        {
            bool bEqual = bPrimaryOnly || (primary == secondary);
            bool bSecondary = (bPrimaryOnly) ? primary : secondary;
            return AddPropertyNode(bEqual, booleanIdentity, primary.ToString(), bSecondary.ToString(), null);
        }
        /// <summary>
        /// Row for a string property, compared ignoring case under the current culture, so "SELECT"
        /// and "select" are Identical. A null primary, or a null secondary when not primary-only,
        /// makes AddPropertyNode return null and the row disappears.
        /// </summary>
        protected AFCompareTreeNode GetStringNode(string primary, string secondary, string stringIdentity, bool bPrimaryOnly)
        {
            bool bEqual = bPrimaryOnly || String.Equals(primary, secondary, StringComparison.CurrentCultureIgnoreCase);
            string propertyValue2 = (bPrimaryOnly) ? primary : secondary;
            return AddPropertyNode(bEqual, stringIdentity, primary, propertyValue2, null);
        }

        /// <summary>
        /// Row for a list property, compared as delimited strings ignoring case. The same list on
        /// both sides, or a null secondary, copies the primary text and so gives an Identical row.
        /// A null primary with a non-null secondary compares an empty string with the secondary
        /// text.
        /// </summary>
        protected AFCompareTreeNode GetListNode(IList primary, IList secondary, string listIdentity)
        {
            AFCompareTreeNode node = null;
            if (primary == null && secondary == null)
            {
                return node; // == null
            }

            string entryValue = string.Empty; // primary
            if (primary != null)
            {
                entryValue = AFHelper.GetDelimitedString(primary);
            }

            string exitValue = string.Empty; // secondary
            if (primary == secondary)
            {
                exitValue = entryValue;
            }
            else if (secondary != null)
            {
                exitValue = AFHelper.GetDelimitedString(secondary);
            }
            else
            {
                exitValue = entryValue;
            }
            node = AddPropertyNode(String.Equals(entryValue, exitValue, StringComparison.CurrentCultureIgnoreCase), listIdentity, entryValue, exitValue, null);
            return node;
        }
        /// <summary>
        /// Categories version of GetListNode, using CategoriesListDlg.GetCategoryItems for the text
        /// of each side.
        /// </summary>
        protected AFCompareTreeNode GetCategoriesNode(AFCategories primary, AFCategories secondary, string categoriesIdentity)
        {
            AFCompareTreeNode node = null;
            if (primary == null && secondary == null)
            {
                return node; // == null
            }

            string entryValue = string.Empty; // primary
            if (primary != null)
            {
                entryValue = CategoriesListDlg.GetCategoryItems(primary);
            }

            string exitValue = string.Empty; // secondary
            if (primary == secondary)
            {
                exitValue = entryValue;
            }
            else if (secondary != null)
            {
                exitValue = CategoriesListDlg.GetCategoryItems(secondary);
            }
            else
            {
                exitValue = entryValue;
            }
            node = AddPropertyNode(String.Equals(entryValue, exitValue, StringComparison.CurrentCultureIgnoreCase), categoriesIdentity, entryValue, exitValue, null);
            return node;
        }
        /// <summary>
        /// Categories row for any object, using CategoriesListDlg.GetCategoriesString. Both Compare
        /// methods and both SingleNode methods for elements and templates use it.
        /// </summary>
        protected AFCompareTreeNode GetObjectCategoriesNode(object primary, object secondary, string categoriesIdentity)
        {
            AFCompareTreeNode node = null;
            if (primary == null && secondary == null)
            {
                return node; // == null
            }

            string entryValue = string.Empty; // primary
            if (primary != null)
            {
                entryValue = CategoriesListDlg.GetCategoriesString(primary);
            }

            string exitValue = string.Empty; // secondary
            if (primary == secondary)
            {
                exitValue = entryValue;
            }
            else if (secondary != null)
            {
                exitValue = CategoriesListDlg.GetCategoriesString(secondary);
            }
            else
            {
                exitValue = entryValue;
            }
            node = AddPropertyNode(String.Equals(entryValue, exitValue, StringComparison.CurrentCultureIgnoreCase), categoriesIdentity, entryValue, exitValue, null);
            return node;
        }

        /// <summary>
        /// Row for an element's template.
        /// </summary>
        protected AFCompareTreeNode GetElementTemplateNode(AFElement primary, AFElement secondary)
        {
            if (primary == null && secondary == null)
            {
                return null; // == null
            }

            AFCompareTreeNode node = null;
            if (primary == null)
            {
                node = GetBasicObjectNode(secondary.Template, false);
                if (node != null)
                {
                    node.NodeType = AFCompareTreeNode.CompareType.New;
                }
            }
            else if (secondary == null)
            {
                node = GetBasicObjectNode(secondary.Template, false);
                if (node != null)
                {
                    node.NodeType = AFCompareTreeNode.CompareType.New;
                }
            }
            else
            {
                // The same template, compared by reference, gives an Identical row named after it.
                // If both sides have no template, node stays null and the row is omitted.
                if (primary.Template == secondary.Template)
                {
                    if (primary.Template != null)
                    {
                        node = GetBasicObjectNode(primary.Template, false);
                    }
                    if (node != null)
                    {
                        node.NodeType = AFCompareTreeNode.CompareType.Identical;
                    }
                }
                else
                {
                    // Different templates give a Changed row whose text names the identity and
                    // both templates, with NODE_Empty standing in for a missing side.
                    node = GetBasicObjectNode(AFIdentity.ElementTemplate);
                    node.NodeType = AFCompareTreeNode.CompareType.Changed;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.NODE_Changed, AFHelper.GetIdentityString(AFIdentity.ElementTemplate), (primary.Template != null) ? GetBasicObjectNodeString(primary.Template, false) : Resources.NODE_Empty, (secondary.Template != null) ? GetBasicObjectNodeString(secondary.Template, false) : Resources.NODE_Empty);
                    if (sb.Length > 0)
                    {
                        node.Text = sb.ToString();
                    }
                }
            }
            return node;
        }
        /// <summary>
        /// Base-template version of GetElementTemplateNode for element templates. In the changed
        /// case the names come from BaseTemplate.ToString() rather than GetBasicObjectNodeString.
        /// </summary>
        protected AFCompareTreeNode GetElementTemplateNode(AFElementTemplate primary, AFElementTemplate secondary)
        {
            if (primary == null && secondary == null)
            {
                return null; // == null
            }

            AFCompareTreeNode node = null;
            if (primary == null)
            {
                node = GetBasicObjectNode(secondary.BaseTemplate, false);
                if (node != null)
                {
                    node.NodeType = AFCompareTreeNode.CompareType.New;
                }
            }
            else if (secondary == null)
            {
                node = GetBasicObjectNode(secondary.BaseTemplate, false);
                if (node != null)
                {
                    node.NodeType = AFCompareTreeNode.CompareType.New;
                }
            }
            else
            {
                if (primary.BaseTemplate == secondary.BaseTemplate)
                {
                    if (primary.BaseTemplate != null)
                    {
                        node = GetBasicObjectNode(primary.BaseTemplate, false);
                    }
                    if (node != null)
                    {
                        node.NodeType = AFCompareTreeNode.CompareType.Identical;
                    }
                }
                else
                {
                    node = GetBasicObjectNode(AFIdentity.ElementTemplate);
                    node.NodeType = AFCompareTreeNode.CompareType.Changed;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.NODE_Changed, AFHelper.GetIdentityString(AFIdentity.ElementTemplate), (primary.BaseTemplate != null) ? primary.BaseTemplate.ToString() : Resources.NODE_Empty, (secondary.BaseTemplate != null) ? secondary.BaseTemplate.ToString() : Resources.NODE_Empty);
                    if (sb.Length > 0)
                    {
                        node.Text = sb.ToString();
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Builds the two-sided comparison tree for elements. If only one element exists, it falls
        /// back to SingleNode for that element. Otherwise the top node gets no state image and
        /// children are added in a fixed order: name, description, categories, template, child
        /// elements, attributes, ports and extended properties. Sections that return null are
        /// skipped.
        /// </summary>
        protected AFCompareTreeNode Compare(AFElement primary, AFElement secondary)
        {
            if (primary == null && secondary == null)
            {
                return null; // == null
            }

            if (primary == null) // return secondary;
            {
                return SingleNode(secondary);
            }

            if (secondary == null) // return primary
            {
                return SingleNode(primary);
            }

            AFCompareTreeNode topNode = new AFCompareTreeNode(this, AFIdentity.Element, Resources.IDENTITY_Element, primary);

            topNode.SetNoStateImage();

            // Name
            AFCompareTreeNode node = AddPropertyNode(String.Equals(primary.Name, secondary.Name, StringComparison.CurrentCultureIgnoreCase), Resources.TITLE_Name, primary.Name, secondary.Name, null);
            topNode.Nodes.Add(node);

            // Description
            node = AddPropertyNode(string.Equals(primary.Description, secondary.Description, StringComparison.CurrentCultureIgnoreCase), Resources.TITLE_Description, primary.Description, secondary.Description, null);
            topNode.Nodes.Add(node);

            // Categories
            node = GetObjectCategoriesNode(primary, secondary, Resources.IDENTITY_CategoriesElement);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Template
            node = GetElementTemplateNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Elements
            node = GetElementsNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Attributes
            node = GetAttributesNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Ports
            node = GetPortsNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Extended Properties
            node = GetExtendedPropertiesNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }
            return topNode;
        }
        /// <summary>
        /// Template version of Compare: the same fixed order, with attribute templates in place of
        /// child elements and attributes.
        /// </summary>
        protected AFCompareTreeNode Compare(AFElementTemplate primary, AFElementTemplate secondary)
        {
            if (primary == null && secondary == null)
            {
                return null; // == null
            }

            if (primary == null) // return secondary;
            {
                return SingleNode(secondary);
            }

            if (secondary == null) // return primary
            {
                return SingleNode(primary);
            }

            AFCompareTreeNode topNode = new AFCompareTreeNode(this, AFIdentity.Element, Resources.IDENTITY_Element, primary);

            topNode.SetNoStateImage();

            // Name
            AFCompareTreeNode node = AddPropertyNode(String.Equals(primary.Name, secondary.Name, StringComparison.CurrentCultureIgnoreCase), Resources.TITLE_Name, primary.Name, secondary.Name, null);
            topNode.Nodes.Add(node);

            // Description
            node = AddPropertyNode(String.Equals(primary.Description, secondary.Description, StringComparison.CurrentCultureIgnoreCase), Resources.TITLE_Description, primary.Description, secondary.Description, null);
            topNode.Nodes.Add(node);

            // Categories
            node = GetObjectCategoriesNode(primary, secondary, Resources.IDENTITY_CategoriesElement);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Template
            node = GetElementTemplateNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // AttributeTemplates
            node = GetAttributeTemplatesNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Ports
            node = GetPortsNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // Extended Properties
            node = GetExtendedPropertiesNode(primary, secondary);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }
            return topNode;
        }
        /// <summary>
        /// Builds the two-sided comparison tree for tables: name, description, ExternalPersist and
        /// the three external settings. Each external value goes through the helpers that return an
        /// empty string when reading fails.
        /// </summary>
        protected AFCompareTreeNode Compare(AFTable primary, AFTable secondary)
        {
            if (primary == null && secondary == null)
            {
                return null;
            }

            if (primary == null)
            {
                return SingleNode(secondary);
            }

            if (secondary == null)
            {
                return SingleNode(primary);
            }
            AFCompareTreeNode topNode = new AFCompareTreeNode(this, AFIdentity.Table, Resources.IDENTITY_Table, primary);
            topNode.SetNoStateImage();

            // Name
            AFCompareTreeNode node = AddPropertyNode(String.Equals(primary.Name, secondary.Name, StringComparison.CurrentCultureIgnoreCase), Resources.TITLE_Name, primary.Name, secondary.Name, null);
            topNode.Nodes.Add(node);

            // Description
            node = AddPropertyNode(String.Equals(primary.Description, secondary.Description, StringComparison.CurrentCultureIgnoreCase), Resources.TITLE_Description, primary.Description, secondary.Description, null);
            topNode.Nodes.Add(node);

            // ExternalPersist
            node = GetBooleanNode(primary.ExternalPersist, secondary.ExternalPersist, Resources.LABEL_ExternalPersist, false);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // ExternalCommand
            node = GetStringNode(GetExternalCommand(primary), GetExternalCommand(secondary), Resources.LABEL_ExternalCommand, false);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // The connection strings are computed once and passed in, so each table's connection
            // is read only once.
            string externalConnectionEntry = GetExternalConnection(primary);
            string externalConnectionExit = GetExternalConnection(secondary);

            // ExternalConnection
            node = GetStringNode(externalConnectionEntry, externalConnectionExit, Resources.LABEL_ExternalConnection, false);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }

            // ExternalType
            node = GetStringNode(GetExternalType(primary), GetExternalType(secondary), Resources.LABEL_ExternalType, false);
            if (node != null)
            {
                topNode.Nodes.Add(node);
            }
            return topNode;
        }

        /// <summary>
        /// Dispatches a comparison by runtime type. AFVersion inputs are unwrapped to their Owner
        /// objects and dispatched again through this method. Two objects of different runtime types
        /// give null, so the tree stays empty. Identities not listed in the switch also give null.
        /// </summary>
        protected AFCompareTreeNode Compare(object inObj1, object inObj2)
        {
            if (inObj1 == null && inObj2 == null)
            {
                return null; // == null
            }
            AFCompareTreeNode node = null;
            if (inObj1 is AFVersion)
            {
                AFVersion version1 = inObj1 as AFVersion;
                AFVersion version2 = inObj2 as AFVersion;
                // With only one selected version, the owner is compared with null, which reaches
                // the single-object SingleNode view of the typed Compare.
                if (version2 != null)
                {
                    node = Compare(version1.Owner, version2.Owner);
                }
                else
                {
                    node = Compare(version1.Owner, null);
                }
                return node;
            }

            AFIdentity identity = AFIdentity.Unknown;
            if (inObj1 != null && inObj2 != null)
            {
                if (inObj1.GetType() != inObj2.GetType())
                {
                    return null; // == null
                }
                identity = AFHelper.GetIdentity(inObj1);
            }
            else if (inObj1 != null)
            {
                identity = AFHelper.GetIdentity(inObj1);
            }
            else
            {
                identity = AFHelper.GetIdentity(inObj2);
            }
            switch (identity)
            {
                case AFIdentity.Element:
                    node = Compare(inObj1 as AFElement, inObj2 as AFElement);
                    break;
                case AFIdentity.ElementTemplate:
                    node = Compare(inObj1 as AFElementTemplate, inObj2 as AFElementTemplate);
                    break;
                // Models are compared as elements and model templates as element templates,
                // through the same typed overloads.
                case AFIdentity.Model:
                    node = Compare(inObj1 as AFElement, inObj2 as AFElement);
                    break;
                case AFIdentity.Table:
                    node = Compare(inObj1 as AFTable, inObj2 as AFTable);
                    break;
                case AFIdentity.ModelTemplate:
                    node = Compare(inObj1 as AFElementTemplate, inObj2 as AFElementTemplate);
                    break;
                case AFIdentity.TableConnection:
                    node = Compare(inObj1 as AFTableConnection, inObj2 as AFTableConnection);
                    break;
            }
            return node;
        }

        /// <summary>
        /// Returns the Tag of the selected item at the given position in SelectedItems; LoadList
        /// sets that Tag to the item's AFVersion.
        /// </summary>
        protected object GetSelectedAFVersion(int index)
        {
            if (index < 0 && index >= listCompareObjects.Items.Count)
            {
                return null;
            }
            ListViewItem selectedItem = listCompareObjects.SelectedItems[index];
            if (selectedItem != null)
            {
                return selectedItem.Tag;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the difference tree from the current list selection. Two selected items are
        /// compared with each other, one is shown on its own, and any other count leaves the tree
        /// empty. The finally block restores layout, painting and cursors on every path, including
        /// the early returns and errors, which are reported through DisplayErrorMessage.
        /// </summary>
        protected void Compare()
        {
            try
            {
                listCompareObjects.Cursor = Cursors.WaitCursor;
                treeDifferences.Cursor = Cursors.WaitCursor;
                // BeginUpdate and SuspendLayout stop the tree from redrawing while nodes are
                // cleared and rebuilt; they are paired with ResumeLayout and EndUpdate in the
                // finally block.
                treeDifferences.BeginUpdate();
                treeDifferences.SuspendLayout();
                treeDifferences.Nodes.Clear();

                if (listCompareObjects.SelectedItems.Count == 2)
                {
                    try
                    {
                        object pv1 = null;
                        object pv2 = null;
                        // The first selected item becomes primary and the second becomes
                        // secondary, so rows marked New exist only in the first selected version
                        // and rows marked Deleted exist only in the second.
                        pv1 = GetSelectedAFVersion(0);
                        pv2 = GetSelectedAFVersion(1);

                        AFCompareTreeNode compareNode = Compare(pv1, pv2);
                        if (compareNode != null)
                        {
                            treeDifferences.Nodes.Add(compareNode);
                        }
                        // Expanding everything shows nested changes without the user opening each
                        // level.
                        treeDifferences.ExpandAll();
                    }
                    catch (Exception e)
                    {
                        DisplayErrorMessage(null, e);
                    }
                    return;
                }

                if (listCompareObjects.SelectedItems.Count == 1)
                {
                    try
                    {
                        object pv = GetSelectedAFVersion(0);

                        AFCompareTreeNode compareNode = Compare(pv, null);
                        if (compareNode != null)
                        {
                            treeDifferences.Nodes.Add(compareNode);
                        }
                        treeDifferences.ExpandAll();
                    }
                    catch (Exception e)
                    {
                        DisplayErrorMessage(null, e);
                    }
                    return;
                }
            }
            finally
            {
                treeDifferences.ResumeLayout();
                treeDifferences.EndUpdate();

                listCompareObjects.Cursor = Cursors.Default;
                treeDifferences.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Rolls child state up to a parent. It starts at Unknown and becomes Changed at the first
        /// child that is not Identical, which includes New, Deleted and Unknown children. A parent
        /// with no children, or with only Identical children, stays Unknown.
        /// </summary>
        protected void SetParentImageBasedOnChildren(AFCompareTreeNode node)
        {
            if (node == null)
            {
                return;
            }

            node.NodeType = AFCompareTreeNode.CompareType.Unknown;
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                AFCompareTreeNode child = node.Nodes[i] as AFCompareTreeNode;
                if (child != null && child.NodeType != AFCompareTreeNode.CompareType.Identical)
                {
                    node.NodeType = AFCompareTreeNode.CompareType.Changed;
                    break;
                }
            }
        }
        /// <summary>
        /// Creates one property row. If the name or either value is null it returns null, and
        /// callers either skip it or pass it to SetNoStateImage, which ignores null. When equal,
        /// only the first value is shown through NODE_Equal; otherwise NODE_Changed shows both
        /// values and the row is marked Changed.
        /// </summary>
        protected AFCompareTreeNode AddPropertyNode(bool bEqual, string propertyName, string propertyValue1, string propertyValue2, object tag)
        {
            if (propertyName == null || propertyValue1 == null || propertyValue2 == null)
            {
                return null;
            }

            AFCompareTreeNode node = new AFCompareTreeNode(this, AFIdentity.Unknown);
            if (node != null)
            {
                AddTag(node, tag);
                AFCompareTreeNode.CompareType nt = AFCompareTreeNode.CompareType.Identical;
                StringBuilder sb = new StringBuilder();
                if (bEqual)
                {
                    sb.AppendFormat(NonTranslatable.NODE_Equal, propertyName, propertyValue1);
                }
                else
                {
                    sb.AppendFormat(Resources.NODE_Changed, propertyName, propertyValue1, propertyValue2);
                    nt = AFCompareTreeNode.CompareType.Changed;
                }
                node.NodeType = nt;
                node.Text = sb.ToString();
            }
            return node;
        }
        /// <summary>
        /// Reads an attribute's value through AFPropertyPage.GetValue with no extra context. The
        /// status returned through the ref argument is not used here; it is set to Bad only because
        /// a ref argument needs an initial value.
        /// </summary>
        protected object GetAttributeValue(AFAttribute attribute)
        {
            if (attribute == null)
            {
                return null;
            }

            AFValueStatus vs = AFValueStatus.Bad;
            return AFPropertyPage.GetValue(attribute, null, null, ref vs);
        }
        #endregion

        /// <summary>
        /// Sets up the control: designer layout, the state-image strip, the list selection and tree
        /// click handlers, the date-based list sorter, the three context menu items, and the
        /// base-class flag NoLayoutAdjustmentRequired.
        /// </summary>
        public AFVersionCompare()
        {
            InitializeComponent();

            imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth8Bit;
            imageList.ImageSize = new Size(16, 16);
            imageList.TransparentColor = Color.Magenta;
            // AddStrip cuts the bitmap into 16-pixel-wide images, and magenta pixels become
            // transparent. The result is the tree's StateImageList, separate from the shared
            // object-icon list in ImageList.
            Bitmap strip = Resources.afimageVersionCompare;
            imageList.Images.AddStrip(strip);

            listCompareObjects.SelectedIndexChanged += new EventHandler(listCompareObjects_SelectedIndexChanged);
            treeDifferences.ImageList = AFImageList.ImageListAFObject16;
            treeDifferences.StateImageList = imageList;
            treeDifferences.NodeMouseClick += new TreeNodeMouseClickEventHandler(treeDifferences_NodeMouseClick);

            mLvwColumnSorter = new ListViewColumnSorter();
            // The sorter is told to order by AFVersion effective date compared as DateTime rather
            // than by the item text, which also includes the version comment.
            mLvwColumnSorter.UseAFVersionEffectiveDate = true;
            mLvwColumnSorter.CompareType = typeof(DateTime);
            listCompareObjects.ListViewItemSorter = mLvwColumnSorter;

            AFMenu menu = new AFMenu();
            mHistoryItem = menu.GetMenuItem(AFMenu.MenuCommand.ShowHistory);
            if (mHistoryItem != null)
            {
                if (contextMenuStrip != null)
                {
                    contextMenuStrip.Items.Add(mHistoryItem);
                }
                mHistoryItem.Click += new EventHandler(ShowHistoryItem_Click);
            }
            mPropertiesItem = menu.GetMenuItem(AFMenu.MenuCommand.Properties);
            if (mPropertiesItem != null)
            {
                if (contextMenuStrip != null)
                {
                    contextMenuStrip.Items.Add(mPropertiesItem);
                }
                mPropertiesItem.Click += new EventHandler(PropertiesItem_Click);
            }
            mDeleteItem = menu.GetMenuItem(AFMenu.MenuCommand.Delete);
            if (mDeleteItem != null)
            {
                if (contextMenuStrip != null)
                {
                    contextMenuStrip.Items.Add(mDeleteItem);
                }
                mDeleteItem.Click += new EventHandler(DeleteItem_Click);
            }
            // Flag on the base control, set last after all child controls and handlers are in
            // place.
            NoLayoutAdjustmentRequired = true;
        }

        /// <summary>
        /// A right-click also selects the node under the cursor, so that contextMenuStrip_Opening
        /// and the click handlers, which read SelectedNode, act on the node the user clicked.
        /// </summary>
        private void treeDifferences_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                treeDifferences.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// Sorts on column 0 in descending order using the effective-date sorter. LoadList calls it
        /// before selecting the first two items, so the selection follows the sorted order.
        /// </summary>
        protected void ResetSort()
        {
            mLvwColumnSorter.SortColumn = 0;
            mLvwColumnSorter.Order = SortOrder.Descending;
            listCompareObjects.Sort();
        }

        /// <summary>
        /// Compare runs on every selection change, including each of the two selections LoadList
        /// makes, so the tree is rebuilt more than once during a load.
        /// </summary>
        private void listCompareObjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            Compare();
        }

        protected IAFVersionable VersionObject
        {
            get
            {
                return mVersionObject;
            }
            set
            {
                mVersionObject = value;
            }
        }

        /// <summary>
        /// Unhooks each menu item's Click handler, disposes the item and clears the field, so a
        /// second call finds nulls and does nothing.
        /// </summary>
        protected void DisposeOfToolStripItems()
        {
            if (mHistoryItem != null)
            {
                mHistoryItem.Click -= new EventHandler(ShowHistoryItem_Click);
                mHistoryItem.Dispose();
                mHistoryItem = null;
            }
            if (mPropertiesItem != null)
            {
                mPropertiesItem.Click -= new EventHandler(PropertiesItem_Click);
                mPropertiesItem.Dispose();
                mPropertiesItem = null;
            }
            if (mDeleteItem != null)
            {
                mDeleteItem.Click -= new EventHandler(DeleteItem_Click);
                mDeleteItem.Dispose();
                mDeleteItem = null;
            }
        }

        /// <summary>
        /// Sets the list from an outside collection. While the control is hidden, UpdateOnLoad is
        /// set so the base class loads later. Otherwise LoadUpdate fills the list now. If
        /// UpdateOnLoad is still set from an earlier call, loading is left to the base class even
        /// when the control is visible.
        /// </summary>
        public void SetCollection(IList collection)
        {
            try
            {
                if (!this.Visible)
                {
                    UpdateOnLoad = true;
                }
                SaveInitializingState(true);
                listCompareObjects.SuspendLayout();
                listCompareObjects.BeginUpdate();
                // The "as" cast means only an IList<AFVersion> is kept; any other list type leaves
                // mList null and the list empty.
                mList = collection as IList<AFVersion>;
                if (!UpdateOnLoad)
                {
                    LoadUpdate();
                }
            }
            finally
            {
                listCompareObjects.EndUpdate();
                listCompareObjects.ResumeLayout();
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Makes afObject the current object and lists its versions. A null argument is ignored and
        /// changes nothing. While hidden, loading is deferred through mbUpdateOnLoad, and the early
        /// return still passes through the finally block that restores layout and initializing
        /// state.
        /// </summary>
        public void SetVersionableObject(IAFVersionable afObject)
        {
            if (afObject == null)
            {
                return;
            }
            VersionObject = afObject;
            try
            {
                SaveInitializingState(true);
                listCompareObjects.SuspendLayout();
                listCompareObjects.BeginUpdate();
                // If no version history is found, the object's current Version alone is listed, so
                // the list is never empty for a valid object.
                mList = afObject.Version.FindVersions();
                if (mList == null || mList.Count <= 0)
                {
                    List<AFVersion> versions = new List<AFVersion>();
                    versions.Add(afObject.Version);
                    mList = versions;
                }
                if (!this.Visible)
                {
                    mbUpdateOnLoad = true;
                    return;
                }
                LoadList();
            }
            finally
            {
                listCompareObjects.EndUpdate();
                listCompareObjects.ResumeLayout();
                RestoreInitializingState();
            }
        }

        [DefaultValue((string)null)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("Font to use for a new object.")]
        [Category("AF")]
        public Font NewFont
        {
            get
            {
                return mNewFont;
            }
            set
            {
                mNewFont = value;
            }
        }

        [DefaultValue((string)null)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("Font to use for a deleted object.")]
        [Category("AF")]
        public Font DeletedFont
        {
            get
            {
                return mDeletedFont;
            }
            set
            {
                mDeletedFont = value;
            }
        }

        [DefaultValue((string)null)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("Font to use for a changed object.")]
        [Category("AF")]
        public Font ChangedFont
        {
            get
            {
                return mChangedFont;
            }
            set
            {
                mChangedFont = value;
            }
        }

        /// <summary>
        /// Loads the list for the deferred-load path. Any exception from LoadList is swallowed, and
        /// base.LoadUpdate still runs in the finally block.
        /// </summary>
        protected override void LoadUpdate()
        {
            try
            {
                LoadList();
            }
            catch (Exception)
            {
            }
            finally
            {
                base.LoadUpdate();
            }
        }

        /// <summary>
        /// Fills the version list from mList. Each version whose Owner passes AFValid becomes an
        /// item whose text is the effective date in local time, with the comment added through
        /// MSG_VersionAndComment when there is one. After sorting, the first item, and the second
        /// if there is one, are selected, which starts a comparison.
        /// </summary>
        protected void LoadList()
        {
            try
            {
                SaveInitializingState(true);
                listCompareObjects.SuspendLayout();
                listCompareObjects.BeginUpdate();
                listCompareObjects.Items.Clear();
                if (mList != null && mList.Count > 0)
                {
                    for (int i = 0; i < mList.Count; i++)
                    {
                        AFVersion version = mList[i];
                        // Versions with a null or invalid owner are skipped, so the list can hold
                        // fewer items than mList.
                        if (version != null && AFValid(version.Owner))
                        {
                            string text = version.EffectiveDate.LocalTime.ToString();
                            if (!string.IsNullOrEmpty(version.Comment))
                            {
                                text = string.Format(CultureInfo.CurrentCulture, Resources.MSG_VersionAndComment, text, version.Comment);
                            }
                            ListViewItem item = new ListViewItem(text);
                            item.Tag = version;
                            listCompareObjects.Items.Add(item);
                        }
                    }
                    if (listCompareObjects.Items.Count > 0)
                    {
                        ResetSort();
                        listCompareObjects.Items[0].Selected = true;
                        if (listCompareObjects.Items.Count > 1)
                        {
                            listCompareObjects.Items[1].Selected = true;
                        }
                    }
                }
            }
            finally
            {
                listCompareObjects.EndUpdate();
                listCompareObjects.ResumeLayout();
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Keeps the single, headerless column as wide as the list's client area.
        /// </summary>
        private void listCompareObjects_SizeChanged(object sender, EventArgs e)
        {
            listCompareObjects.Columns[0].Width = listCompareObjects.ClientSize.Width;
        }

        protected bool TreeMenu
        {
            get
            {
                return mbTreeMenu;
            }
            set
            {
                mbTreeMenu = value;
            }
        }

        /// <summary>
        /// Decides which menu items to enable from the control that has focus. In the tree,
        /// Properties needs a tagged node, and History also needs that tag to be versionable and
        /// different from VersionObject. In the list, Properties needs exactly one selected item,
        /// and Delete additionally needs more than one item and a writable current object that is
        /// not deleted. With neither control focused, or on any exception, the menu is cancelled.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            bool enableHistory = false;
            bool enableProperties = false;
            bool enableDelete = false;
            try
            {
                if (treeDifferences.Focused)
                {
                    TreeMenu = true;
                    if (treeDifferences.SelectedNode != null && treeDifferences.SelectedNode.Tag != null)
                    {
                        enableHistory = !object.Equals(VersionObject, treeDifferences.SelectedNode.Tag) && treeDifferences.SelectedNode.Tag is IAFVersionable;
                        enableProperties = true;
                    }
                }
                else if (listCompareObjects.Focused)
                {
                    TreeMenu = false;
                    enableHistory = false;
                    enableProperties = listCompareObjects.SelectedItems.Count == 1;
                    enableDelete = listCompareObjects.Items.Count > 1 && listCompareObjects.SelectedItems.Count == 1;
                    if (enableDelete)
                    {
                        // Delete is allowed only when VersionObject exists, is not deleted, has a
                        // Version, and that version's owner is not read-only by security.
                        enableDelete = VersionObject != null && !AFHelper.IsDeleted(VersionObject) && VersionObject.Version != null && !AFHelper.IsSecurityReadOnly(VersionObject.Version.Owner);
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
            }
            // The items are updated only when the menu will actually open.
            if (!e.Cancel)
            {
                mHistoryItem.Enabled = enableHistory;
                mPropertiesItem.Enabled = enableProperties;
                mDeleteItem.Enabled = enableDelete;
            }
        }

        /// <summary>
        /// Shows history for the selected tree node's tag. The "as" cast passes null when the tag
        /// is not versionable; errors are swallowed and the cursor is restored in finally. Nothing
        /// happens when the menu was opened over the list.
        /// </summary>
        private void ShowHistoryItem_Click(object sender, EventArgs e)
        {
            if (TreeMenu)
            {
                try
                {
                    treeDifferences.Cursor = Cursors.WaitCursor;
                    if (treeDifferences.SelectedNode != null && treeDifferences.SelectedNode.Tag != null)
                    {
                        AFOperations.ShowHistory(treeDifferences, treeDifferences.SelectedNode.Tag as IAFVersionable, ReadOnly);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    treeDifferences.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Depth-first search of nodes and their descendants for the first node whose Tag equals
        /// tag by object.Equals; a match becomes treeDifferences.SelectedNode. Nodes without a Tag
        /// are skipped along with their subtrees.
        /// </summary>
        private bool SelectTagNode(TreeNodeCollection nodes, object tag)
        {
            if (tag == null || nodes == null || nodes.Count <= 0)
            {
                return false;
            }
            try
            {
                foreach (TreeNode node in nodes)
                {
                    if (node != null && node.Tag != null)
                    {
                        if (object.Equals(node.Tag, tag))
                        {
                            treeDifferences.SelectedNode = node;
                            break;
                        }
                        if (SelectTagNode(node.Nodes, tag))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Restores a selection after Compare() has rebuilt the tree with new node objects, by
        /// searching every root and its descendants for the remembered tag.
        /// </summary>
        private void SelectTagNode(object tag)
        {
            if (tag == null)
            {
                return;
            }
            try
            {
                foreach (TreeNode node in treeDifferences.Nodes)
                {
                    if (node != null && node.Tag != null)
                    {
                        if (object.Equals(node.Tag, tag))
                        {
                            treeDifferences.SelectedNode = node;
                            break;
                        }
                        if (SelectTagNode(node.Nodes, tag))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the properties dialog for the tree node or list item that has focus. Both paths
        /// rebuild the tree afterwards, because the dialog may have edited the objects being
        /// compared.
        /// </summary>
        private void PropertiesItem_Click(object sender, EventArgs e)
        {
            if (TreeMenu)
            {
                object selectedTag = null;
                try
                {
                    treeDifferences.Cursor = Cursors.WaitCursor;
                    if (treeDifferences.SelectedNode != null && treeDifferences.SelectedNode.Tag != null)
                    {
                        selectedTag = treeDifferences.SelectedNode.Tag;
                        AFOperations.ShowProperties(treeDifferences, treeDifferences.SelectedNode.Tag, null, null, null, ReadOnly, AFIdentity.Unknown);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The tree path rebuilds and reselects the node only when a tag was actually
                    // shown, so the user keeps their place after the rebuild.
                    if (selectedTag != null)
                    {
                        Compare();
                        SelectTagNode(selectedTag);
                    }
                    treeDifferences.Cursor = Cursors.Default;
                }
                return;
            }

            if (listCompareObjects.SelectedItems.Count == 1)
            {
                try
                {
                    listCompareObjects.Cursor = Cursors.WaitCursor;
                    ListViewItem item = listCompareObjects.SelectedItems[0];
                    if (item != null)
                    {
                        object tag = item.Tag;
                        // List items hold AFVersion tags; the dialog is given the version's Owner
                        // so it edits the object rather than the version record.
                        if (tag is AFVersion)
                        {
                            tag = ((AFVersion)tag).Owner;
                        }
                        AFOperations.ShowProperties(listCompareObjects, tag, null, null, null, ReadOnly, AFIdentity.Unknown);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    Compare();
                    listCompareObjects.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Deletes the single selected version when the list has focus and more than one version
        /// remains. If the deleted version belongs to VersionObject, the previous version's owner
        /// is chosen next, or else the next version's, along with the current query date. Otherwise
        /// VersionObject itself is reloaded. An exception clears the choice, so nothing is
        /// reloaded.
        /// </summary>
        private void DeleteItem()
        {
            if (listCompareObjects.ContainsFocus && listCompareObjects.SelectedItems.Count == 1 && listCompareObjects.Items.Count > 1)
            {
                IAFVersionable nextObject = null;
                bool validQueryDate = false;
                AFTime queryDate = default(AFTime);
                try
                {
                    listCompareObjects.Cursor = Cursors.WaitCursor;
                    ListViewItem item = listCompareObjects.SelectedItems[0];
                    if (item != null)
                    {
                        object tag = item.Tag;
                        if (tag != null)
                        {
                            object owner = (tag is AFVersion) ? ((AFVersion)tag).Owner : tag;
                            if (object.Equals(VersionObject, owner))
                            {
                                AFVersion version = VersionObject.Version;
                                AFVersion otherVersion = (version != null) ? version.PreviousVersion() : null;
                                nextObject = (otherVersion != null) ? otherVersion.Owner : null;
                                if (nextObject == null)
                                {
                                    otherVersion = (version != null) ? version.NextVersion() : null;
                                    nextObject = (otherVersion != null) ? otherVersion.Owner : null;
                                }
                                if (VersionObject != null)
                                {
                                    queryDate = VersionObject.QueryDate;
                                    validQueryDate = true;
                                }
                            }
                            else
                            {
                                nextObject = VersionObject;
                            }
                            // Runs the shared Delete command on the selected item's tag and then
                            // removes that item from the list; the list is rebuilt afterwards by
                            // SetTheNextVersionObject.
                            AFOperations.PerformCommand(this, AFMenu.MenuCommand.Delete, tag, null, null, true);
                            listCompareObjects.Items.RemoveAt(item.Index);
                        }
                    }
                }
                catch (Exception)
                {
                    nextObject = null;
                }
                finally
                {
                    if (nextObject != null)
                    {
                        SetTheNextVersionObject(nextObject, queryDate, validQueryDate);
                    }
                    listCompareObjects.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Switches to the chosen object after a delete, applying the saved query date when there
        /// was one, then reloads the list through SetVersionableObject. Errors are swallowed.
        /// </summary>
        private void SetTheNextVersionObject(IAFVersionable nextVersionableObject, AFTime queryDate, bool validQueryDate)
        {
            try
            {
                if (nextVersionableObject != null)
                {
                    if (validQueryDate)
                    {
                        nextVersionableObject = nextVersionableObject.ApplyQueryDate(queryDate);
                    }
                    SetVersionableObject(nextVersionableObject);
                }
            }
            catch (Exception)
            {
            }
        }

        private void DeleteItem_Click(object sender, EventArgs e)
        {
            DeleteItem();
        }

        /// <summary>
        /// Handles the Delete key for the whole control. The key is always reported as handled,
        /// even when DeleteItem's conditions are not met, so it is not passed on to the focused
        /// child control.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        [SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Delete)
            {
                DeleteItem();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Windows Forms Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaches both image lists from the tree before disposing anything. The state-image
            // list owned by this control is disposed; the shared object-icon list is only
            // detached.
            if (disposing)
            {
                if (treeDifferences != null)
                {
                    treeDifferences.ImageList = null;
                    treeDifferences.StateImageList = null;
                }
                DisposeOfToolStripItems();
                if (components != null)
                {
                    components.Dispose();
                }

                if (imageList != null)
                {
                    imageList.Dispose();
                }
                imageList = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: a split container with the version list and label1 in one
        /// panel and the difference tree and label2 in the other, plus the context menu. Most sizes
        /// and texts come from the control's resources. The list is a headerless, full-row Details
        /// view whose selection stays visible when focus moves to the tree.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFVersionCompare));
            this.splitContainer = new AFSplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.listCompareObjects = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.treeDifferences = new System.Windows.Forms.TreeView();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.label1);
            this.splitContainer.Panel1.Controls.Add(this.listCompareObjects);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.label2);
            this.splitContainer.Panel2.Controls.Add(this.treeDifferences);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Name = "label1";
            // 
            // listCompareObjects
            // 
            resources.ApplyResources(this.listCompareObjects, "listCompareObjects");
            this.listCompareObjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName});
            this.listCompareObjects.FullRowSelect = true;
            this.listCompareObjects.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listCompareObjects.HideSelection = false;
            this.listCompareObjects.Name = "listCompareObjects";
            this.listCompareObjects.UseCompatibleStateImageBehavior = false;
            this.listCompareObjects.View = System.Windows.Forms.View.Details;
            this.listCompareObjects.SizeChanged += new System.EventHandler(this.listCompareObjects_SizeChanged);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = Resources.String2;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.SystemColors.Control;
            this.label2.Name = "label2";
            // 
            // treeDifferences
            // 
            resources.ApplyResources(this.treeDifferences, "treeDifferences");
            this.treeDifferences.Name = "treeDifferences";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // AFVersionCompare
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Controls.Add(this.splitContainer);
            this.Name = "AFVersionCompare";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
