/*
 * Tree node for one element template whose children depend on the tree's organization for the
 * template's instance type. Under inheritance organization it lists the templates derived from
 * this one. Under reference organization it lists the child templates allowed by its reference
 * types, together with their derived templates. Attribute templates and ports come first when the
 * tree shows them.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeElementTemplate : AFTreeNodeAFObject
	{
		internal AFTreeNodeElementTemplate(AFTreeView treeview, TreeNode parentNode, AFElementTemplate afobject, object context, object filter)
			: base(treeview, parentNode, afobject, context, filter, false) {
			if ((afobject != null) && (treeview != null)) {
				AFTreeOrganization afOrg = treeview.GetTemplateSubtreeOrganization(afobject.InstanceType);
				// The placeholder is added when expansion may yield something. That is always the
				// case under reference organization or when attributes or ports are shown, and
				// under inheritance only when derived templates exist.
				if ((afOrg == AFTreeOrganization.ByTemplateReferences) || (treeview.ShowAttributes) || (treeview.ShowPorts) ||
					((afOrg == AFTreeOrganization.ByTemplateInheritance) && (AFOperations.HasDerivedTemplates(afobject))))
					Nodes.Add(new OSIsoft.AF.UI.DummyNode());
			}
			TreeNodeCollection nodeCol = AFTreeNode.GetNodes(treeview, parentNode);
			if (nodeCol != null)
				nodeCol.Add(this);
		}

		internal AFElementTemplate ElementTemplate { get { return mAFObject as AFElementTemplate; } }

		protected override void InternalLoad() {
			if (this.AFTreeView.ShowAttributes)
				AFTreeView.Create(this, ElementTemplate.AttributeTemplates);
			// Ports are added only when the template has at least one.
			if (this.AFTreeView.ShowPorts && (ElementTemplate.Ports.Count > 0))
				AFTreeView.Create(this, ElementTemplate.Ports);
			AFElementTemplate afElementTemplate = ElementTemplate;
			if (afElementTemplate != null) {
				AFTreeOrganization org = this.AFTreeView.GetTemplateSubtreeOrganization(afElementTemplate.InstanceType);
				if (org == AFTreeOrganization.ByTemplateInheritance) {
					// Element base template
					AFNamedCollectionList<AFElementTemplate> derivedTemplates = AFOperations.GetDerivedTemplates(afElementTemplate, false);
					if (AFValid(derivedTemplates)) {
						// The list is sorted before nodes are created, so the nodes appear in the
						// list's sort order.
						derivedTemplates.Sort();
						for (int j = 0; j < derivedTemplates.Count; ++j) {
							AFElementTemplate derivedTemplate = derivedTemplates[j];
							if (AFValid(derivedTemplate))
								AFTreeView.CreateElementTemplate(this, derivedTemplate);
						}
					}
				}
				else if (org == AFTreeOrganization.ByTemplateReferences) {
					// make a sorted list
					if (AFValid(afElementTemplate) && afElementTemplate.ChildReferenceTypes != null) {
						AFNamedCollectionList<AFElementTemplate> afETs = new AFNamedCollectionList<AFElementTemplate>();
						AFNamedCollectionList<AFReferenceType> referenceTypes = afElementTemplate.ChildReferenceTypes;
						for (int j = 0; j < referenceTypes.Count; ++j) {
							AFReferenceType referenceType = referenceTypes[j];
							if (AFValid(referenceType)) {
								AFElementTemplate afET = referenceType.AllowedChildElementTemplate;
								if (AFValid(afET)) {
									// Only reference targets compatible with this template are
									// collected, each followed by its derived templates.
									if (AFTreeNode.IsCompatibleElementTemplate(ElementTemplate, afET)) {
										afETs.Add(afET);
										// also add derived templates
										AFNamedCollectionList<AFElementTemplate> derivedTemplates = AFOperations.GetDerivedTemplates(afET, true);
										for (int k = 0; k < derivedTemplates.Count; ++k) {
											AFElementTemplate childET = derivedTemplates[k];
											if (AFValid(childET))
												afETs.Add(childET);
										}
									}
								}
							}
						}
						afETs.Sort();
						for (int j = 0; j < afETs.Count; ++j) {
							AFElementTemplate afET = afETs[j];
							if (AFValid(afET)) {
								// A template gets a node only when FindNodeElementTemplate returns
								// none for it under this node. One template can be reached through
								// several reference types or derived lists.
								TreeNode node = this.AFTreeView.FindNodeElementTemplate(afET, this, this.AFContext, this.AFFilter, true);
								if (node == null)
									AFTreeView.CreateElementTemplate(this, afET);
							}
						}
					}
				}
			}
		}
	}
}
