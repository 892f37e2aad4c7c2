/*
 * Fills an analyses collection node with children when it loads, in two passes over the list. The
 * first pass skips invalid entries and, depending on the tree view's AnalysisOrganization, groups
 * each analysis under its template, groups it under every valid category it has, or, for any other
 * setting, creates a child node for it directly. Analyses with no valid template, or with no
 * categories, go into a shared unknown list. The second pass adds that unknown group first, then
 * one arranged collection per template or category in sorted order, taking each group's analyses
 * from a dictionary keyed by name.
 */
using System;
using System.Windows.Forms;

using OSIsoft.AF.Analysis;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent Analyses collection
	/// </summary>
	internal class AFTreeNodeAnalyses : AFTreeNodeCollection
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeAnalyses(AFTreeView treeview, TreeNode parentNode, AFAnalyses afobject, object afcontext)
		  : base(treeview, parentNode, afobject, afcontext, null, true)
		{
		}

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeAnalyses(AFTreeView treeview, TreeNode parentNode, AFNamedCollectionList<AFAnalysis> afobject, object afcontext)
		  : base(treeview, parentNode, afobject, afcontext, null, true)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// AF object as IAFList reference
		/// </summary>
		internal IAFList Analyses
		{
			get
			{
				return mAFObject as IAFList;
			}
		}

		#endregion

		#region AFTreeNode overrides

		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			AFNamedCollectionList<AFCategory> categories = null;
			AFNamedCollectionList<AFAnalysisTemplate> templates = null;
			AFNamedCollectionList<AFAnalysis> unknown = null;
			// Count is read with no null check, so loading relies on Analyses returning a list,
			// that is, on mAFObject being an IAFList.
			IAFList list = this.Analyses;
			bool unknownFound = false;
			// Maps a template or category name to its analyses. This dictionary and the templates
			// and categories lists are created lazily, so they stay null when nothing is grouped,
			// and the second pass checks for that.
			System.Collections.Generic.Dictionary<string, AFNamedCollectionList<AFAnalysis>> tree = null;
			for (int i = 0; i < list.Count; i++)
			{
				AFAnalysis analysis = list[i] as AFAnalysis;
				if (AFValid(analysis))
				{
					// Stays true only when the organization is neither grouping mode, so such
					// analyses become direct children of this node instead of going into a group.
					bool created = true;
					if (this.AFTreeView.AnalysisOrganization == AFTreeOrganization.ByTemplateInheritance)
					{
						created = false;
						AFAnalysisTemplate template = analysis.Template;
						if (AFValid(template))
						{
							// create template list
							if (templates == null)
							{
								templates = new AFNamedCollectionList<AFAnalysisTemplate>();
							}

							// save analysis for later
							if (templates != null)
							{
								if (!templates.Contains(template))
								{
									templates.Add(template);
								}

								// create tree if needed...
								if (tree == null)
								{
									tree = new System.Collections.Generic.Dictionary<string, AFNamedCollectionList<AFAnalysis>>();
								}

								// add analysis for given template
								if (tree != null)
								{
									AFNamedCollectionList<AFAnalysis> analyses = null;

									// Groups are keyed by Name, so templates sharing a name share
									// one group. Example: A1 and A2 using template T and A3 using
									// U give tree {T: [A1, A2], U: [A3]} and templates [T, U].
									if (tree.ContainsKey(template.Name))
									{
										analyses = tree[template.Name];
									}
									else
									{
										analyses = new AFNamedCollectionList<AFAnalysis>(analysis.Database);
										if (analyses != null)
										{
											tree[template.Name] = analyses;
										}
									}

									if (analyses != null)
									{
										analyses.Add(analysis);
									}
								}
							}
						}
						// unknown inheritance
						else
						{
							// An analysis whose template is not valid is listed under unknown,
							// which is shown as one group with no template.
							unknownFound = true;
							if (unknown == null)
							{
								unknown = new AFNamedCollectionList<AFAnalysis>();
							}
							if (unknown != null)
							{
								unknown.Add(analysis);
							}
						}
					}
					else if (this.AFTreeView.AnalysisOrganization == AFTreeOrganization.ByCategory)
					{
						created = false;
						AFCategories cats = analysis.Categories;
						if (cats != null && cats.Count > 0)
						{
							// create categories list
							if (categories == null)
							{
								categories = new AFNamedCollectionList<AFCategory>();
							}

							// save analysis for later
							if (categories != null)
							{
								// An analysis is added to the group of each valid category it has,
								// so one with categories X and Y appears under both.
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
											tree = new System.Collections.Generic.Dictionary<string, AFNamedCollectionList<AFAnalysis>>();
										}

										// add analysis for given category
										if (tree != null)
										{
											AFNamedCollectionList<AFAnalysis> analyses = null;

											if (tree.ContainsKey(category.Name))
											{
												analyses = tree[category.Name];
											}
											else
											{
												analyses = new AFNamedCollectionList<AFAnalysis>(analysis.Database);
												if (analyses != null)
												{
													tree[category.Name] = analyses;
												}
											}

											if (analyses != null)
											{
												analyses.Add(analysis);
											}
										}
									}
								}
							}
						}
						// unknown categories
						else
						{
							// A null or empty Categories sends the analysis to the unknown group.
							unknownFound = true;
							if (unknown == null)
							{
								unknown = new AFNamedCollectionList<AFAnalysis>(list.Database);
							}
							if (unknown != null)
							{
								unknown.Add(analysis);
							}
						}
					}

					// security is taken care of in the AF sdk
					if (created)
					{
						this.AFTreeView.CreateAnalysis(this, analysis);
					}
				}
			}

			// Second pass: groups are emitted only after every analysis has been sorted into them,
			// since a group's contents are known only once the whole list has been read.
			if (this.AFTreeView.AnalysisOrganization == AFTreeOrganization.ByTemplateInheritance)
			{
				if (unknownFound)
				{
					// The unknown group is passed null as its template and is created before the
					// named groups.
					this.AFTreeView.CreateArrangedCollection(this, unknown, AFIdentity.Analysis, null);
				}

				if (templates != null)
				{
					// Sorting the collected templates sets the order of the group nodes,
					// independent of the order in which analyses were met.
					templates.Sort();
					for (int t = 0; t < templates.Count; t++)
					{
						AFAnalysisTemplate template = templates[t];
						if (template != null && tree != null && tree.ContainsKey(template.Name))
						{
							AFNamedCollectionList<AFAnalysis> analyses = tree[template.Name];
							if (analyses != null)
							{
								this.AFTreeView.CreateArrangedCollection(this, analyses, AFIdentity.Analysis, template);
							}
						}
					}
				}
			}
			else if (this.AFTreeView.AnalysisOrganization == AFTreeOrganization.ByCategory)
			{
				if (unknownFound)
				{
					// In category mode the groups are created with AFIdentity.Category, whereas
					// the template groups above use AFIdentity.Analysis.
					this.AFTreeView.CreateArrangedCollection(this, unknown, AFIdentity.Category, null);
				}

				if (categories != null)
				{
					categories.Sort();
					for (int c = 0; c < categories.Count; c++)
					{
						AFCategory category = categories[c];
						if (category != null && tree != null && tree.ContainsKey(category.Name))
						{
							AFNamedCollectionList<AFAnalysis> analyses = tree[category.Name];
							if (analyses != null)
							{
								this.AFTreeView.CreateArrangedCollection(this, analyses, AFIdentity.Category, category);
							}
						}
					}
				}
			}
		}

		#endregion

	} // end: class

} // OSIsoft.AF.UI
