/*
 * Tree node for a collection of templates of one instance type, with its label and icon taken from
 * that type. On expansion, InternalLoad walks the list and acts on the tree's organization for
 * that type. It creates template nodes directly, leaves derived or referenced templates for their
 * parent template nodes to show, or groups templates into category collections. By-name
 * organization is the only one that pages: it starts at startingDisplayNode and closes with a
 * paging node after a full page. FilteredList, Contains and GetPageList share one rule: use the
 * type-filtered list when there is one, else the whole collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeElementTemplates : AFTreeNodeCollection
	{
		internal AFTreeNodeElementTemplates(AFTreeView treeview, TreeNode parentNode, AFElementTemplates afobject, object afcontext, object affilter, string name, Type instanceType)
			: base(treeview, parentNode, afobject, afcontext, instanceType, false) {

			// The placeholder is always added, because whether any matching templates exist is not
			// checked until load.
			Nodes.Add(new OSIsoft.AF.UI.DummyNode());
			TreeNodeCollection nodeCol = AFTreeNode.GetNodes(treeview, parentNode);
			if (nodeCol != null)
				nodeCol.Add(this);

			// Each known instance type picks its own label and icon identity. Any other type gets
			// the generic label and AFIdentity.None.
			AFIdentity afIdentity = AFIdentity.None;
			if (instanceType == typeof(AFElement)) {
				this.Text = Properties.Resources.IDENTITY_ElementTemplates;
				afIdentity = AFIdentity.ElementTemplate;
			}
			else if (instanceType == typeof(AFCase)) {
				this.Text = Properties.Resources.IDENTITY_CaseTemplates;
				afIdentity = AFIdentity.CaseTemplate;
			}
			else if (instanceType == typeof(AFEventFrame)) {
				this.Text = Properties.Resources.IDENTITY_EventFrameTemplates;
				afIdentity = AFIdentity.EventFrameTemplate;
			}
			else if (instanceType == typeof(AFNotification)) {
				this.Text = Properties.Resources.IDENTITY_NotificationTemplates;
				afIdentity = AFIdentity.NotificationTemplate;
			}
			else if (instanceType == typeof(AFModel)) {
				this.Text = Properties.Resources.IDENTITY_ModelTemplates;
				afIdentity = AFIdentity.ModelTemplate;
			}
			else if (instanceType == typeof(AFTransfer)) {
				this.Text = Properties.Resources.IDENTITY_TransferTemplates;
				afIdentity = AFIdentity.TransferTemplate;
			}
			else
				this.Text = Properties.Resources.IDENTITY_TemplatesCollection;

			int imageIndex = AFImageList.ImageIndex(afIdentity);
			// With a parent node, the icon state is computed against the parent's AF object; at
			// the root, no parent object is used.
			if (parentNode != null)
				this.ImageKey = AFImageList.InternalGetStateImageKey(treeview.ImageList, afobject, (parentNode as AFTreeNode).AFObject, imageIndex, AFImageState.None);
			else
				this.ImageKey = AFImageList.GetStateImageKey(treeview.ImageList, afobject, null);
			// The same key is used for the selected and unselected states, so the icon does not
			// change on selection.
			this.SelectedImageKey = this.ImageKey;
		}

		internal AFElementTemplates ElementTemplates { get { return mAFObject as AFElementTemplates; } }

		protected override void InternalLoad() {
			AFNamedCollectionList<AFCategory> catNameList = null;
			AFNamedCollectionList<AFElementTemplate> othersCollection = null;
			AFElementTemplates afElementTemplates = this.ElementTemplates;
			bool hasOthers = false;
			bool didPaging = false;
			Dictionary<string, AFNamedCollectionList<AFElementTemplate>> collectionByCatDictionary = null;
			// Stays by-name when no Type filter is set.
			AFTreeOrganization org = AFTreeOrganization.ByName;
			Type instanceType = typeof(System.Object);
			Type t = AFFilter as Type;
			if (t != (Type)null) {
				instanceType = t;
				if (instanceType != (Type)null)
					org = this.AFTreeView.GetTemplateSubtreeOrganization(instanceType);
			}
			// Only by-name organization pages, so every other organization loads from the first
			// template. A negative start is reset as well.
			if ((startingDisplayNode < 0) || (org != AFTreeOrganization.ByName))
				startingDisplayNode = 0;
			int nodeCount = 0;
			// Prefers the type-filtered list and falls back to the whole collection. GetPageList
			// makes the same choice, so startingDisplayNode indexes the same list.
			IAFList elementTemplates = this.FilteredList;
			if (!this.AFValid(elementTemplates))
				elementTemplates = mAFObject as IAFList;
			if (this.AFValid(elementTemplates)) {
				for (int i = startingDisplayNode; i < elementTemplates.Count; i++) {
					AFElementTemplate afElementTemplate = elementTemplates[i] as AFElementTemplate;
					if (AFValid(afElementTemplate)) {
						Type dlgT = AFFilter as Type;
						// Without a Type filter every template passes; with one, only templates of
						// exactly that instance type pass.
						if (null == dlgT || dlgT == afElementTemplate.InstanceType) {
							bool createNodeNow = true;
							// A template with a base template is left out here, because the base
							// template's node lists its derived templates when it is expanded.
							if ((org == AFTreeOrganization.ByTemplateInheritance) && (afElementTemplate.BaseTemplate != null))
								createNodeNow = false;		// node going into a hierarchy
							else if (org == AFTreeOrganization.ByCategory) {
								// A template joins the bucket of every category it has, so it can
								// appear under several categories. A template without categories
								// goes to the others bucket.
								createNodeNow = false;
								// try for categories with multiple values
								AFCategories categories = afElementTemplate.Categories;
								if ((categories != null) && (categories.Count > 0)) {
									if (catNameList == null)
										catNameList = new AFNamedCollectionList<AFCategory>();
									if (catNameList != null) {
										for (int j = 0; j < categories.Count; ++j) {
											AFCategory afCat = categories[j];
											if (AFValid(afCat)) {
												if (!catNameList.Contains(afCat))
													catNameList.Add(afCat);
												if (collectionByCatDictionary == null)
													collectionByCatDictionary = new Dictionary<string, AFNamedCollectionList<AFElementTemplate>>();
												if (collectionByCatDictionary != null) {
													AFNamedCollectionList<AFElementTemplate> collectionByCat = null;
													if (collectionByCatDictionary.ContainsKey(afCat.Name))
														collectionByCat = collectionByCatDictionary[afCat.Name];
													else {
														collectionByCat = new AFNamedCollectionList<AFElementTemplate>(afElementTemplate.Database);
														if (collectionByCat != null)
															collectionByCatDictionary[afCat.Name] = collectionByCat;
													}
													if (collectionByCat != null)
														collectionByCat.Add(afElementTemplate);
												}
											}
										}
									}
								}
								else {
									hasOthers = true;
									if (othersCollection == null)
										othersCollection = new AFNamedCollectionList<AFElementTemplate>(afElementTemplates.Database);
									if (othersCollection != null)
										othersCollection.Add(afElementTemplate);
								}
							}
							else if ((org == AFTreeOrganization.ByTemplateReferences) && (afElementTemplate.ParentReferenceTypes != null)) {
								AFNamedCollectionList<AFReferenceType> referenceTypes = afElementTemplate.ParentReferenceTypes;
								for (int j = 0; j < referenceTypes.Count; ++j) {
									AFReferenceType referenceType = referenceTypes[j];
									// A template that is the child in a reference type with both
									// ends set is left out here, since the node of its allowed
									// parent template lists it.
									if (AFValid(referenceType) && referenceType.AllowedChildElementTemplate != null && referenceType.AllowedParentElementTemplate != null) {
										createNodeNow = false;
										break;
									}
								}
							}
							if (createNodeNow) {
								if (org == AFTreeOrganization.ByName) {
									// The leading paging node is added once, before the first
									// created template, when the page does not start at index 0.
									if (!didPaging && (startingDisplayNode > 0)) {
										CollectionPagingNode pagingNodeStart = new CollectionPagingNode(true);
										AFTreeView.Create(this, pagingNodeStart);
										isPaged = true;
										didPaging = true;
									}
									// nodeCount counts created templates, not list positions. With
									// a page size of 100, the 101st template to be created yields
									// the trailing paging node instead, and the loop stops.
									nodeCount++;
									if (nodeCount > UserSettings.MaximumTreeBranchPageSize) {
										CollectionPagingNode pagingNodeEnd = new CollectionPagingNode(false);
										AFTreeView.Create(this, pagingNodeEnd);
										isPaged = true;
										break;
									}
									AFTreeView.CreateElementTemplate(this, afElementTemplate);
								}
								else
									AFTreeView.CreateElementTemplate(this, afElementTemplate);
							}
						}
					}
				}
				if (org == AFTreeOrganization.ByCategory) {
					// final create of the organization children
					if (hasOthers) {
						AFElementTemplateFilterCriteria afFilterSO = new AFElementTemplateFilterCriteria(AFTreeOrganization.ByCategory, null, (AFFilter as Type));
						if (afElementTemplates != null)
							afFilterSO.Database = afElementTemplates.Database;
						AFTreeView.CreateArrangedCollection(this, othersCollection, AFIdentity.Category, afFilterSO);
					}
					if (catNameList != null) {
						// Categories are sorted before their groups are created, so group order
						// does not follow template order.
						catNameList.Sort();
						Type elementTemplateFilterType = (AFFilter as Type);
						for (int i = 0; i < catNameList.Count; ++i) {
							AFCategory afCat = catNameList[i];
							if (afCat != null && (collectionByCatDictionary != null) && collectionByCatDictionary.ContainsKey(afCat.Name)) {
								AFNamedCollectionList<AFElementTemplate> collectionByCat = collectionByCatDictionary[afCat.Name];
								if (collectionByCat != null) {
									AFNamedCollectionList<AFElementTemplate> filteredCollectionByCat = new AFNamedCollectionList<AFElementTemplate>(afElementTemplates.Database);
									// Each category group keeps only templates whose InstanceType
									// equals the filter type.
									for (int j = 0; j < collectionByCat.Count; ++j) {
										AFElementTemplate afET = collectionByCat[j];
										if ((afET != null) && (afET.InstanceType == elementTemplateFilterType))
											filteredCollectionByCat.Add(afET);
									}
									AFElementTemplateFilterCriteria afFilterSO = new AFElementTemplateFilterCriteria(AFTreeOrganization.ByCategory, afCat, (AFFilter as Type));
									AFTreeView.CreateArrangedCollection(this, filteredCollectionByCat, AFIdentity.Category, afFilterSO);
								}
							}
						}
					}
				}
			}
		}

		protected IAFList FilteredList {
			get {
				IAFList list = null;
				// Null unless the node holds an AFElementTemplates and its filter is a Type; in
				// that case the collection is filtered by that type.
				if (mAFObject != null && mAFObject is AFElementTemplates) {
					if (AFFilter is Type) {
						list = ((AFElementTemplates)mAFObject).FilterBy((Type)AFFilter);
					}
				}
				return list;
			}
		}

		internal override bool Contains(object afobject) {
			// False when the node does not hold an AFElementTemplates; otherwise membership is
			// checked in the same list InternalLoad walks.
			if (mAFObject != null && mAFObject is AFElementTemplates) {
				IAFList list = this.FilteredList;
				if (!this.AFValid(list))
					list = mAFObject as IAFList;
				if (this.AFValid(list))
					return list.Contains(afobject);
			}
			return false;
		}

		internal override IAFList GetPageList() {
			IAFList list = this.FilteredList;
			if (!this.AFValid(list))
				list = mAFObject as IAFList;
			return list;
		}
	}
}
