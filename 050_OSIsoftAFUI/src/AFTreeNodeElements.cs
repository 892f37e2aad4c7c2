/*
 * Tree node for a collection of elements whose children follow the tree's element organization.
 * InternalLoad groups the elements into arranged collections by category or by template, or
 * creates them directly under reference organization. It hands off to the base collection load for
 * any other organization, or when the collection is over the sort limit. Each grouped load creates
 * its leftover group first, then one group per sorted key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeElements : AFTreeNodeCollection
	{
		internal AFTreeNodeElements(AFTreeView treeview, TreeNode parentNode, AFElements afobject, object afcontext, object affilter, string name)
			: base(treeview, parentNode, afobject, afcontext, affilter, false) {
			// A non-empty name replaces the node text; otherwise the text stays as the base
			// constructor left it.
			if (!String.IsNullOrEmpty(name))
				this.Text = name;
			// The placeholder is always added; the elements are only read at load time.
			this.Nodes.Add(new OSIsoft.AF.UI.DummyNode());
			TreeNodeCollection nodeCol = AFTreeNode.GetNodes(treeview, parentNode);
			if (nodeCol != null)
				nodeCol.Add(this);
		}

		internal AFElements Elements { get { return mAFObject as AFElements; } }

		protected override void InternalLoad() {
			AFTreeView afTreeView = this.AFTreeView;
			if (afTreeView != null) {
				// When AFHelper.ExceedsCollectionSortLimit reports the collection over its limit,
				// grouping is skipped and the base load is used, whatever the organization.
				if (!AFHelper.ExceedsCollectionSortLimit(this.Elements)) {
					if (afTreeView.ElementOrganization == AFTreeOrganization.ByCategory)
						this.InternalLoadByCategory();
					else if (afTreeView.ElementOrganization == AFTreeOrganization.ByTemplateInheritance)
						this.InternalLoadByTemplateInheritance();
					else if (afTreeView.ElementOrganization == AFTreeOrganization.ByTemplateReferences)
						this.InternalLoadByTemplateReference();
					else
						base.InternalLoad();
				}
				else
					base.InternalLoad();
			}
		}

		protected void InternalLoadByCategory() {
			AFTreeView afTreeView = this.AFTreeView;
			if (afTreeView.ElementOrganization == AFTreeOrganization.ByCategory) {
				StringList catNameList = null;
				AFNamedCollectionList<AFElement> othersCollection = null;
				AFElements afElements = this.Elements;
				bool hasOthers = false;
				Dictionary<string, AFNamedCollectionList<AFElement>> collectionByCatDictionary = null;
				if (afElements != null) {
					for (int i = 0; i < afElements.Count; ++i) {
						AFElement afElement = afElements[i];
						if (this.AFValid(afElement)) {
							bool categoriesStringHasInheritedParenthesis = false;
							// When GetCategoriesString sets the flag, the category names are
							// parsed from the returned string; otherwise they come from the
							// element's own Categories.
							string catNameString = CategoriesListDlg.GetCategoriesString(afElement, ref categoriesStringHasInheritedParenthesis);
							StringList catList = null;
							if (categoriesStringHasInheritedParenthesis)
								catList = CategoriesListDlg.GetItemsList(catNameString);
							else {
								AFCategories afCategories = afElement.Categories;
								if ((afCategories != null) && (afCategories.Count > 0))
									catList = CategoriesListDlg.GetItemsList(afCategories);
							}
							// An element joins one bucket per category name, so it can appear in
							// several groups. Elements with no categories go to the others group.
							if ((catList != null) && (catList.Count > 0)) {
								catList.Sort();
								if (catNameList == null)
									catNameList = new StringList();
								if (catNameList != null) {
									for (int j = 0; j < catList.Count; ++j) {
										string catName = catList[j];
										if (!catNameList.Contains(catName))
											catNameList.Add(catName);
										if (collectionByCatDictionary == null)
											collectionByCatDictionary = new Dictionary<string, AFNamedCollectionList<AFElement>>();
										if (collectionByCatDictionary != null) {
											AFNamedCollectionList<AFElement> collectionByCat = null;
											if (collectionByCatDictionary.ContainsKey(catName))
												collectionByCat = collectionByCatDictionary[catName];
											else {
												// Each bucket is created with the database of the
												// first element that reaches it.
												collectionByCat = new AFNamedCollectionList<AFElement>(afElement.Database);
												if (collectionByCat != null)
													collectionByCatDictionary[catName] = collectionByCat;
											}
											if (collectionByCat != null)
												collectionByCat.Add(afElement);
										}
									}
								}
							}
							else {
								hasOthers = true;
								if (othersCollection == null)
									othersCollection = new AFNamedCollectionList<AFElement>(afElements.Database);
								if (othersCollection != null)
									othersCollection.Add(afElement);
							}
						}
					}
				}
				// The others group is created first and passes null where the category groups pass
				// their category name.
				if (hasOthers)
					afTreeView.CreateArrangedCollection(this, othersCollection,
						AFIdentity.Category, null);
				if (catNameList != null) {
					// Category names are sorted so the groups appear in that order, whatever the
					// element order.
					catNameList.Sort();
					for (int i = 0; i < catNameList.Count; ++i) {
						string catName = catNameList[i];
						if ((catName != null) && (collectionByCatDictionary != null) && collectionByCatDictionary.ContainsKey(catName)) {
							AFNamedCollectionList<AFElement> collectionByCat = collectionByCatDictionary[catName];
							if (collectionByCat != null)
								afTreeView.CreateArrangedCollection(this, collectionByCat,
									AFIdentity.Category, catName);
						}
					}
				}
			}
		}
		/// <summary>
		/// Groups elements by their own Template only; base templates further up do not form groups
		/// of their own.
		/// </summary>
		protected void InternalLoadByTemplateInheritance() {
			AFTreeView afTreeView = this.AFTreeView;
			if (afTreeView.ElementOrganization == AFTreeOrganization.ByTemplateInheritance) {
				AFNamedCollectionList<AFElementTemplate> elementTemplateList = null;
				AFNamedCollectionList<AFElement> noTemplateCollection = null;
				AFElements afElements = this.Elements;
				bool hasNoTemplate = false;
				Dictionary<string, AFNamedCollectionList<AFElement>> collectionByElementTemplateDictionary = null;
				for (int i = 0; i < afElements.Count; ++i) {
					AFElement afElement = afElements[i];
					if (this.AFValid(afElement)) {
						AFElementTemplate afElementTemplate = afElement.Template;
						if (this.AFValid(afElementTemplate)) {
							if (elementTemplateList == null)
								elementTemplateList = new AFNamedCollectionList<AFElementTemplate>();
							if (elementTemplateList != null) {
								if (!elementTemplateList.Contains(afElementTemplate))
									elementTemplateList.Add(afElementTemplate);
								if (collectionByElementTemplateDictionary == null)
									collectionByElementTemplateDictionary = new Dictionary<string, AFNamedCollectionList<AFElement>>();
								if (collectionByElementTemplateDictionary != null) {
									AFNamedCollectionList<AFElement> collectionByElementTemplate = null;
									// Buckets are keyed by template Name, and the final loop looks
									// them up by the same Name.
									if (collectionByElementTemplateDictionary.ContainsKey(afElementTemplate.Name))
										collectionByElementTemplate = collectionByElementTemplateDictionary[afElementTemplate.Name];
									else {
										collectionByElementTemplate = new AFNamedCollectionList<AFElement>(afElement.Database);
										if (collectionByElementTemplate != null)
											collectionByElementTemplateDictionary[afElementTemplate.Name] = collectionByElementTemplate;
									}
									if (collectionByElementTemplate != null)
										collectionByElementTemplate.Add(afElement);
								}
							}
						}
						else {
							// Elements without a valid template go to one group, created before
							// the template groups.
							hasNoTemplate = true;
							if (noTemplateCollection == null)
								noTemplateCollection = new AFNamedCollectionList<AFElement>(afElements.Database);
							if (noTemplateCollection != null)
								noTemplateCollection.Add(afElement);
						}
					}
				}
				if (hasNoTemplate)
					afTreeView.CreateArrangedCollection(this, noTemplateCollection, AFIdentity.Element, null);
				if (elementTemplateList != null) {
					elementTemplateList.Sort();
					for (int i = 0; i < elementTemplateList.Count; ++i) {
						AFElementTemplate afElementTemplate = elementTemplateList[i];
						if (afElementTemplate != null && (collectionByElementTemplateDictionary != null) && collectionByElementTemplateDictionary.ContainsKey(afElementTemplate.Name)) {
							AFNamedCollectionList<AFElement> collectionByElementTemplate = collectionByElementTemplateDictionary[afElementTemplate.Name];
							// Each template group carries its template object, where the
							// no-template group passes null.
							if (collectionByElementTemplate != null)
								afTreeView.CreateArrangedCollection(this, collectionByElementTemplate,
									AFIdentity.Element, afElementTemplate);
						}
					}
				}
			}
		}
		/// <summary>
		/// No grouping here: every valid element becomes a direct child node.
		/// </summary>
		protected void InternalLoadByTemplateReference() {
			AFTreeView afTreeView = this.AFTreeView;
			if (afTreeView.ElementOrganization == AFTreeOrganization.ByTemplateReferences) {
				AFElements afElements = this.Elements;
				for (int i = 0; i < afElements.Count; ++i) {
					AFElement afElement = afElements[i];
					if (AFValid(afElement)) {
						// The node passes itself as the parent only while it belongs to a
						// TreeView; otherwise it passes null.
						if (this.TreeView != null)
							afTreeView.Create(this, afElement);
						else
							afTreeView.Create(null, afElement);
					}
				}
			}
		}
	}
}
