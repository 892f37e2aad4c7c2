/*
 * Fills an analysis templates collection node when it loads. Under ByName organization it defers
 * to the base collection load. Under ByCategory it collects each valid template into one group per
 * valid category, plus an unknown group for templates without categories, then adds the unknown
 * group followed by one arranged collection per category in sorted order. Under any other setting
 * each valid template becomes a direct child.
 */
using System;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent AnalysisTemplates collection
	/// </summary>
	internal class AFTreeNodeAnalysisTemplates : AFTreeNodeCollection
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeAnalysisTemplates(AFTreeView treeview, TreeNode parentNode, AFAnalysisTemplates afobject, object afcontext)
		  : base(treeview, parentNode, afobject, afcontext, null, true)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// AF object as AFAnalysisTemplates reference
		/// </summary>
		internal AFAnalysisTemplates AnalysisTemplates
		{
			get
			{
				return mAFObject as AFAnalysisTemplates;
			}
		}

		#endregion

		#region AFTreeNode overrides

		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			// ByName uses the inherited AFTreeNodeCollection load, which pages the list by
			// UserSettings.MaximumTreeBranchPageSize; the grouping path below does not page.
			if (this.AFTreeView.AnalysisTemplateOrganization == AFTreeOrganization.ByName)
			{ // simple
				base.InternalLoad();
				return;
			}

			AFNamedCollectionList<AFCategory> categories = null;
			AFNamedCollectionList<AFAnalysisTemplate> unknown = null;
			AFAnalysisTemplates list = this.AnalysisTemplates;
			bool unknownFound = false;
			System.Collections.Generic.Dictionary<string, AFNamedCollectionList<AFAnalysisTemplate>> tree = null;
			for (int i = 0; i < list.Count; i++)
			{
				AFAnalysisTemplate template = list[i];
				if (AFValid(template))
				{
					// Only ByCategory clears this, so the other organizations besides ByName
					// create each template as its own child node.
					bool created = true;

					if (this.AFTreeView.AnalysisTemplateOrganization == AFTreeOrganization.ByCategory)
					{
						created = false;
						AFCategories cats = template.Categories;
						if (cats != null && cats.Count > 0)
						{
							// create categories list
							if (categories == null)
							{
								categories = new AFNamedCollectionList<AFCategory>();
							}

							// save template for later
							if (categories != null)
							{
								// A template with valid categories X and Y is added to both
								// groups, giving for example tree {X: [T1], Y: [T1]}.
								for (int c = 0; c < cats.Count; c++)
								{
									AFCategory category = cats[c];
									if (AFValid(category))
									{
										if (!categories.Contains(category))
										{
											categories.Add(category);
										}

										// create tree if needed...
										if (tree == null)
										{
											tree = new System.Collections.Generic.Dictionary<string, AFNamedCollectionList<AFAnalysisTemplate>>();
										}

										// add template for given category
										if (tree != null)
										{
											AFNamedCollectionList<AFAnalysisTemplate> templates = null;

											// Groups are keyed by category Name, so categories
											// sharing a name share one group.
											if (tree.ContainsKey(category.Name))
											{
												templates = tree[category.Name];
											}
											else
											{
												templates = new AFNamedCollectionList<AFAnalysisTemplate>(template.Database);
												if (templates != null)
												{
													tree[category.Name] = templates;
												}
											}

											if (templates != null)
											{
												templates.Add(template);
											}
										}
									}
								}
							}
						}
						// unknown categories
						else
						{
							// A null or empty Categories puts the template in the unknown group.
							unknownFound = true;
							if (unknown == null)
							{
								unknown = new AFNamedCollectionList<AFAnalysisTemplate>(list.Database);
							}
							if (unknown != null)
							{
								unknown.Add(template);
							}
						}
					}

					// security is taken care of in the AF sdk
					if (created)
					{
						this.AFTreeView.CreateAnalysisTemplate(this, template);
					}
				}
			}

			if (this.AFTreeView.AnalysisTemplateOrganization == AFTreeOrganization.ByCategory)
			{
				if (unknownFound)
				{
					// The unknown group is created before the sorted category groups and is passed
					// null as its category.
					this.AFTreeView.CreateArrangedCollection(this, unknown, AFIdentity.Category, null);
				}

				if (categories != null)
				{
					// Sorting sets the order of the category group nodes, rather than the order in
					// which categories were first met.
					categories.Sort();
					for (int c = 0; c < categories.Count; c++)
					{
						AFCategory category = categories[c];
						if (category != null && tree != null && tree.ContainsKey(category.Name))
						{
							AFNamedCollectionList<AFAnalysisTemplate> templates = tree[category.Name];
							if (templates != null)
							{
								this.AFTreeView.CreateArrangedCollection(this, templates, AFIdentity.Category, category);
							}
						}
					}
				}
			}
		}

		#endregion

	} // end: class

} // OSIsoft.AF.UI
