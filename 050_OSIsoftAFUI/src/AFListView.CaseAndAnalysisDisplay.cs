/*
 * Builds the column headers and fills the rows of this list view for several AF object kinds:
 * cases, category collections, categories, plain AF objects, enumeration sets, layers,
 * adjustments, analyses, notifications, notification contact templates and contacts. A Display
 * method, where there is one, first rebuilds the headers, then sets CollectionParent, and then
 * walks the collection, passing every valid member to an Add method. The Add method creates the
 * row with AddToItemsCollection and hands it to the matching Update method, which fills Text, Tag,
 * ImageKey and the subitems in the same order the headers were added. Icons for locked, annotated
 * and captured states are cloned once from the grid image list and kept in fields that several
 * methods share.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
	{
		#region Private Methods

		#region Case

		/// <summary>
		/// Sets up the case headers in one of two layouts. The normal layout has name, locked icon,
		/// annotated icon, start time, end time, description and template. The category layout has
		/// name, category and template categories. UpdateAFCase adds subitems in exactly this
		/// order, so a column change here needs the same change there. The text width divisor is 5
		/// for the normal layout and 3 for the category layout.
		/// </summary>
		private void AddCaseColumns()
		{
			//get the case columns
			int nWidth = 5;
			if (UseCategoryDisplay)
			{
				nWidth = 3;
			}
			// kBitmapWidth is taken off the width of every text column.
			int nColumnWidth = GetColumnWidth(nWidth) - kBitmapWidth;
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nColumnWidth);
			if (!ShowNameOnly)
			{
				// Index 1 is the locked icon column in the normal layout and the category column
				// in the category layout.
				DefaultSortColumn = 1;
				if (!UseCategoryDisplay)
				{
					OwnerDraw = true; //so can draw closed or locked icon on case location

					//adds bitmap icon column
					int nIconColumn = AddColumn(Properties.Resources.MENU_IsLocked, kBitmapWidth);
					// The closed image goes into the column Tag only when AddColumn returns a
					// valid index.
					if (nIconColumn >= 0)
					{
						// Loads all the state images on first use.
						if (mClosedImage == null)
						{
							mClosedImage = GetClosedImage();
						}

						Columns[nIconColumn].Tag = mClosedImage;
					}
					nIconColumn = AddColumn(Properties.Resources.MENU_IsAnnotated, kBitmapWidth);
					Columns[nIconColumn].Tag = mAnnotatedImage;
					HasAnnotationsColumn = true;

					int nColumn = AddColumn(Properties.Resources.MENU_StartTime, nColumnWidth);
					// Start and end times are registered in TagSortColumns. For these columns
					// UpdateAFCase stores the raw AFTime in the subitem Tag.
					TagSortColumns.Add(nColumn);

					nColumn = AddColumn(Properties.Resources.MENU_EndTime, nColumnWidth);
					TagSortColumns.Add(nColumn);
				}
				if (UseCategoryDisplay)
				{
					AddColumn(Properties.Resources.MENU_Category, nColumnWidth);
					AddColumn(Properties.Resources.TITLE_BulkCategoriesTemplateCatgories, nColumnWidth);
				}
				if (!UseCategoryDisplay)
				{
					AddColumn(Properties.Resources.MENU_Description, nColumnWidth);
					AddColumn(Properties.Resources.MENU_Template, nColumnWidth);
				}
			}
		}

		/// <summary>
		/// Returns the cached closed image. While the field is still null it calls GetImages, so
		/// every later call tries again if the image list was unavailable.
		/// </summary>
		private Image GetClosedImage()
		{
			if (mClosedImage == null)
			{
				GetImages();
			}

			return mClosedImage;
		}

		private void GetImages()
		{
			// Clones four images from the grid image list into fields, looking each one up by its
			// index. An image that comes back null leaves its field unchanged. The ImageList is
			// disposed when the using block ends.
			using (ImageList closedImage = AFGridViewBase.GetGridImageList())
			{
				//protect cloned image from being disposed with ImageList
				if (closedImage == null)
				{
					// The fields stay null here, and the lazy getters will call this method again.
					return;
				}

				Image image = closedImage.Images[AFGridViewBase.IsCloseImageIndex];
				if (image != null)
				{
					mClosedImage = image.Clone() as Image;
				}

				image = closedImage.Images[AFGridViewBase.IsAnnotatedImageIndex];
				if (image != null)
				{
					mAnnotatedImage = image.Clone() as Image;
				}

				image = closedImage.Images[AFGridViewBase.IsCapturedImageIndex];
				if (image != null)
				{
					mCapturedImage = image.Clone() as Image;
				}

				image = closedImage.Images[AFGridViewBase.IsClosedAndCapturedindex];
				if (image != null)
				{
					mClosedAndCapturedImage = image.Clone() as Image;
				}
			}
		}

		/// <summary>
		/// Returns the captured-values image, loading the images on first use in the same way as
		/// GetClosedImage.
		/// </summary>
		private Image GetCapturedImage()
		{
			if (mCapturedImage == null)
			{
				GetImages();
			}

			return mCapturedImage;
		}

		/// <summary>
		/// Returns the annotated image, loading the images on first use.
		/// </summary>
		private Image GetAnnotatedImage()
		{
			if (mAnnotatedImage == null)
			{
				GetImages();
			}

			return mAnnotatedImage;
		}

		/// <summary>
		/// Returns the combined locked and captured image, loading the images on first use.
		/// </summary>
		private Image GetClosedAndCapturedImage()
		{
			if (mClosedAndCapturedImage == null)
			{
				GetImages();
			}

			return mClosedAndCapturedImage;
		}

		/// <summary>
		/// Chooses the icon and tooltip for an event frame from its lock and capture state. When
		/// the frame is neither locked nor captured, both ref arguments keep the values the caller
		/// passed in.
		/// </summary>
		private void GetLockedCaptureState(AFEventFrame eventFrame, ref string tooltip, ref Image image)
		{
			if (mClosedImage == null)
			{
				mClosedImage = GetClosedImage();
			}

			if (mCapturedImage == null)
			{
				mCapturedImage = GetCapturedImage();
			}

			if (mClosedAndCapturedImage == null)
			{
				mClosedAndCapturedImage = GetClosedAndCapturedImage();
			}

			bool locked = eventFrame.IsLocked;
			bool captured = eventFrame.AreValuesCaptured;
			// Example: a frame that is locked but not captured gets mClosedImage and MSG_IsLocked.
			// One that is captured but not locked gets mCapturedImage and MSG_IsCaptured.
			if (locked && captured)
			{
				image = mClosedAndCapturedImage;
				tooltip = Properties.Resources.MSG_IsLockedAndCaptured;
			}
			else if (locked)
			{
				image = mClosedImage;
				tooltip = Properties.Resources.MSG_IsLocked;
			}
			else if (captured)
			{
				image = mCapturedImage;
				tooltip = Properties.Resources.MSG_IsCaptured;
			}
		}

		/// <summary>
		/// Fills a row for a case, or refills an existing one. It returns silently if the row is
		/// null or the case is not valid. Subitems are cleared first so that refreshing a row does
		/// not pile up duplicates.
		/// </summary>
		private void UpdateAFCase(ListViewItem item, AFCase afcase)
		{
			if (item == null || !AFValid(afcase))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();

				string result = string.Empty;

				//if case name != ID.ToString then add a name
				if (!String.Equals(afcase.Name, afcase.ID.ToString(), StringComparison.OrdinalIgnoreCase))
				{
					result = afcase.Name;
				}

				item.Text = result;
				item.Tag = afcase;
				item.ImageKey = GetStateImageKey(afcase);

				if (!ShowNameOnly)
				{
					if (!UseCategoryDisplay)
					{
						Image img = null;
						// This default stays in place for cases that are neither locked nor
						// captured, and their image Tag stays null.
						string result1 = Properties.Resources.MSG_Unlocked;
						GetLockedCaptureState(afcase, ref result1, ref img);

						item.SubItems.Add(result1).Tag = img;

						ListViewItem.ListViewSubItem subItemAnnotated;
						if (afcase.IsAnnotated)
						{
							subItemAnnotated = item.SubItems.Add(Properties.Resources.MSG_IsAnnotated);
							subItemAnnotated.Tag = mAnnotatedImage;
						}
						else
						{
							subItemAnnotated = item.SubItems.Add(Properties.Resources.MSG_IsNotAnnotated);
						}
						// The key is the same whether or not the case is annotated, so this
						// subitem can always be found by name.
						subItemAnnotated.Name = Properties.Resources.MSG_IsAnnotated;
						// The display text is local time, and the Tag keeps the AFTime for the
						// columns in TagSortColumns.
						item.SubItems.Add(AFHelper.GetLocalTimeString(afcase.StartTime)).Tag = afcase.StartTime;
						item.SubItems.Add(AFHelper.GetLocalTimeString(afcase.EndTime)).Tag = afcase.EndTime;
					}

					if (UseCategoryDisplay)
					{
						// The case's own categories come first, then the template's categories. An
						// empty string is used when there is no template, so both category columns
						// always get a cell.
						string groupCategories = CategoriesListDlg.GetCategoriesString(afcase);
						item.SubItems.Add(groupCategories);
						//template categories
						groupCategories = string.Empty;
						if (afcase.Template != null)
						{
							groupCategories = CategoriesListDlg.GetCategoriesString(afcase.Template);
						}
						item.SubItems.Add(groupCategories);
					}

					if (!UseCategoryDisplay)
					{
						item.SubItems.Add(afcase.Description);

						// An empty cell is added when there is no template, which keeps the row
						// lined up with the Template column.
						if (afcase.Template != null)
						{
							item.SubItems.Add(afcase.Template.Name);
						}
						else
						{
							item.SubItems.Add(string.Empty);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions raised through reflection arrive wrapped in
				// TargetInvocationException, and unwrapping shows the real message. The row text
				// becomes the message in angle brackets, and any subitems added before the failure
				// remain.
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Returns null for a null case. The start-time text given to the new row is replaced when
		/// UpdateAFCase sets the name. For an invalid case UpdateAFCase returns early, so the row
		/// keeps the start time and has no Tag.
		/// </summary>
		private ListViewItem AddAFCase(AFCase afcase)
		{
			if (afcase == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(AFHelper.GetLocalTimeString(afcase.StartTime));
			UpdateAFCase(item, afcase);
			AddObjectEvent(afcase);
			return item;
		}

		/// <summary>
		/// The case headers are built even when the collection is null. Unlike the other Display
		/// methods, this one does not pass the parent to AddObjectEvent.
		/// </summary>
		private void DisplayAFCases(AFNamedCollectionList<AFCase> afcases)
		{
			//add the case list columns
			AddCaseColumns();

			if (afcases == null)
			{
				return;
			}

			//get the parent of the collection
			CollectionParent = AFHelper.GetOwningObject(afcases);
			//display cases
			foreach (AFCase afcase in afcases)
			{
				//display only valid cases
				if (AFValid(afcase))
				{
					AddAFCase(afcase);
				}
			}
		}

		#endregion

		#region AFCategories

		/// <summary>
		/// A category collection is shown as a single name column using the full width for one
		/// column.
		/// </summary>
		private void AddCategoriesColumns()
		{
			int nColumnWidth = GetColumnWidth(1);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nColumnWidth);
		}

		/// <summary>
		/// The row text is the identity string of the collection rather than a name.
		/// </summary>
		private void UpdateAFCategories(ListViewItem item, AFCategories categories)
		{
			if (item == null || !AFValid(categories))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = AFHelper.GetIdentityString(categories.Identity);
				item.Tag = categories;
				item.ImageKey = GetStateImageKey(categories);
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Tag and ImageKey are set both before and after the update. If UpdateAFCategories returns
		/// early for an invalid collection, the row still carries the object and an image. No
		/// object event is registered here.
		/// </summary>
		private ListViewItem AddAFCategories(AFCategories categories)
		{
			if (categories == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(AFHelper.GetIdentityString(categories.Identity));
			item.Tag = categories;
			UpdateAFCategories(item, categories);
			item.ImageKey = GetStateImageKey(categories);
			return item;
		}

		#endregion

		#region AFObject

		/// <summary>
		/// With mbShowPath set, the name, path and description columns each get a third of
		/// GetColumnWidth(3); for example, 300 gives three columns of 100. Without it, name and
		/// description each get half of GetColumnWidth(2).
		/// </summary>
		private void AddAFObjectColumns()
		{
			if (mbShowPath)
			{
				int nColumnWidth = GetColumnWidth(3);
				Columns.Clear();
				AddColumn(Properties.Resources.MENU_Name, nColumnWidth / 3);
				AddColumn(Properties.Resources.MENU_Path, nColumnWidth / 3);
				AddColumn(Properties.Resources.MENU_Description, nColumnWidth / 3);
			}
			else
			{
				int nColumnWidth = GetColumnWidth(2);
				Columns.Clear();
				AddColumn(Properties.Resources.MENU_Name, nColumnWidth / 2);
				AddColumn(Properties.Resources.MENU_Description, nColumnWidth / 2);
			}
		}

		/// <summary>
		/// Fallback layout with only a name column.
		/// </summary>
		private void AddUnknownColumns()
		{
			int nColumnWidth = GetColumnWidth(1);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nColumnWidth);
		}

		private void UpdateAFObject(ListViewItem item, AFObject afobject)
		{
			if (item == null || !AFValid(afobject))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = AFHelper.GetName(afobject);
				item.Tag = afobject;

				// Rows in a parent list with an AF context get a context-aware image key.
				if (IsParentList && AFContext != null)
				{
					item.ImageKey = GetStateImageKeyForParentList(afobject, AFContext);
				}
				else
				{
					item.ImageKey = GetStateImageKey(afobject);
				}

				if (!ShowNameOnly)
				{
					if (mbShowPath)
					{
						// Only base elements have a path, written in NameThenID form relative to
						// their database. Other objects get an empty cell so the description still
						// lands in the third column.
						AFBaseElement baseElement = afobject as AFBaseElement;
						if (baseElement != null)
						{
							item.SubItems.Add(baseElement.GetPath(AFEncodeType.NameThenID, baseElement.Database));
						}
						else
						{
							item.SubItems.Add(string.Empty);
						}
					}
					item.SubItems.Add(AFHelper.GetDescription(afobject));
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Returns null for a null object, otherwise the filled row with its object event
		/// registered.
		/// </summary>
		private ListViewItem AddAFObject(AFObject afobject)
		{
			if (afobject == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(AFHelper.GetName(afobject));
			UpdateAFObject(item, afobject);
			AddObjectEvent(afobject);
			return item;
		}

		#endregion

		#region AFCategory

		/// <summary>
		/// The name column gets the same width whether or not the description column is added.
		/// </summary>
		private void AddCategoryColumns()
		{
			int nColumnWidth = GetColumnWidth(2);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nColumnWidth);

			if (!ShowNameOnly)
			{
				AddColumn(Properties.Resources.MENU_Description, nColumnWidth);
			}
		}

		/// <summary>
		/// Adds a description subitem only when ShowNameOnly is off, matching AddCategoryColumns.
		/// </summary>
		private void UpdateAFCategory(ListViewItem item, AFCategory category)
		{
			if (item == null || !AFValid(category))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = category.Name;
				item.Tag = category;
				item.ImageKey = GetStateImageKey(category);

				if (!ShowNameOnly)
				{
					item.SubItems.Add(category.Description);
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				item.Text = "<" + ex.Message + ">";
			}
		}

		private ListViewItem AddAFCategory(AFCategory category)
		{
			if (category == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(category.Name);
			UpdateAFCategory(item, category);
			AddObjectEvent(category);
			return item;
		}

		/// <summary>
		/// The owning database becomes CollectionParent and is also registered for object events.
		/// </summary>
		private void DisplayAFCategories(AFCategories categories)
		{
			//add the category columns
			AddCategoryColumns();

			if (categories == null)
			{
				return;
			}

			//set parent
			CollectionParent = categories.Database;
			AddObjectEvent(CollectionParent);

			//populate items
			foreach (AFCategory category in categories)
			{
				if (AFValid(category))
				{
					AddAFCategory(category);
				}
			}
		}

		#endregion

		#region AFEnumerationSet

		/// <summary>
		/// The layout depends on mCollection. For PIStateSets the columns are name, enumeration set
		/// and conflicts, each one third wide. Otherwise they are name and description, each half
		/// wide. With ShowNameOnly set, only the name column is added.
		/// </summary>
		private void AddEnumerationSetColumns()
		{
			int nColumnWidth = GetColumnWidth(1);
			int nColumnsWidth2 = GetColumnWidth(2);
			int nColumnsWidth3 = GetColumnWidth(3);
			Columns.Clear();

			bool outOfSpaceForAdditionalColumns = false;

			outOfSpaceForAdditionalColumns = this.mCollection is PIStateSets;

			if (ShowNameOnly)
			{
				AddColumn(Properties.Resources.MENU_Name, nColumnWidth);
			}
			else
			{
				if ( outOfSpaceForAdditionalColumns )
				{
					AddColumn(Properties.Resources.MENU_Name, nColumnsWidth3);
					AddColumn(Properties.Resources.IDENTITY_EnumerationSet, nColumnsWidth3); //EnumerationSet
					AddColumn(Properties.Resources.TITLE_Conflicts, nColumnsWidth3);
				}
				else
				{
					AddColumn(Properties.Resources.MENU_Name, nColumnsWidth2);
					AddColumn(Properties.Resources.MENU_Description, nColumnsWidth2);
				}
			}
		}

		/// <summary>
		/// An AF set shows its description. A PI state set, which has a non-null PIServer, is
		/// compared with the set of the same name in the current AF Explorer database. That
		/// comparison fills the enumeration set and conflicts cells.
		/// </summary>
		private void UpdateAFEnumerationSet(ListViewItem item, AFEnumerationSet enumerationSet)
		{
			if (item == null || !AFValid(enumerationSet))
			{
				return;
			}
			try
			{
				item.SubItems.Clear();
				item.Text = enumerationSet.Name;
				item.Tag = enumerationSet;
				item.ImageKey = GetStateImageKey(enumerationSet);
				bool isPIStateSet = false;

				isPIStateSet = (enumerationSet.PIServer != null);

				if (!ShowNameOnly && !isPIStateSet)
				{
					item.SubItems.Add(enumerationSet.Description);
				}

				if (enumerationSet.PIServer != null)
				{
					// When there is no current database, a PI state set row gets no comparison
					// cells.
					AFDatabase afdatabase = AFHelper.GetAFExplorerCurrentDatabase();

					if (afdatabase != null)
					{
						string sameAs = string.Empty;
						string diffOf = string.Empty;

						AFEnumerationSet afobject = afdatabase.EnumerationSets[enumerationSet.Name];
						// The system state set is not stored in the database's collection by this
						// name, so the built-in SystemStateSet is used for the comparison.
						if ( afobject == null && enumerationSet.Name == Properties.NonTranslatable.MSG_SYSTEM)
						{
							afobject = AFEnumerationSet.SystemStateSet;
						}
						if (afobject != null)
						{
							sameAs = afobject.Name;
							int differences = 0;

							// Every PI value whose number is missing from the AF set, or whose
							// name differs, counts once. Every AF value whose number is missing
							// from the PI set also counts once. Example: PI {0 Off, 1 On, 2 Fault}
							// against AF {0 Off, 1 Running, 3 Idle} gives 1 renamed, 1 missing in
							// AF and 1 missing in PI, so 3 in all.
							foreach (AFEnumerationValue piValue in enumerationSet)
							{
								AFEnumerationValue afValue = afobject.GetByValue(piValue.Value);
								bool missing = (afValue == null);
								bool changed = (!missing && piValue.Name != afValue.Name);
								if (missing || changed)
								{
									differences++;
								}
							}
							foreach (AFEnumerationValue afValue in afobject)
							{
								if (enumerationSet.GetByValue(afValue.Value) == null)
								{
									differences++;
								}
							}
							// Zero differences gives the "none" label, one gives the singular
							// message, and more give the count through MSG_StatesDifferent.
							if (differences == 0)
							{
								diffOf = Properties.Resources.LABEL_DifferencesNone;
							}
							else if (differences == 1)
							{
								diffOf = Properties.Resources.MSG_StateDifferent;
							}
							else
							{
								diffOf = string.Format(Properties.Resources.MSG_StatesDifferent, differences);
							}
						}
						else
						{
							// No matching AF set: sameAs stays empty and the conflicts cell names
							// the missing set.
							diffOf = string.Format(Properties.Resources.MSG_EnumerationSetNotFoundShort, enumerationSet.Name);
						}

						// The system set always shows the reserved label, whatever the comparison
						// found.
						if (enumerationSet.Name == Properties.NonTranslatable.MSG_SYSTEM)
						{
							diffOf = Properties.Resources.LABEL_Reserved;
						}

						item.SubItems.Add(sameAs.ToString());

						item.SubItems.Add(diffOf);
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Returns null for a null set. Otherwise it builds the row and registers the set for
		/// object events.
		/// </summary>
		private ListViewItem AddAFEnumerationSet(AFEnumerationSet enumerationSet)
		{
			if (enumerationSet == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(enumerationSet.Name);
			UpdateAFEnumerationSet(item, enumerationSet);
			AddObjectEvent(enumerationSet);
			return item;
		}

		/// <summary>
		/// The headers are rebuilt before the null check. The owning database is set as parent and
		/// registered.
		/// </summary>
		private void DisplayAFEnumerationSets(AFEnumerationSets enumerationSets)
		{
			//add the column headers
			AddEnumerationSetColumns();

			if (enumerationSets == null)
			{
				return;
			}

			//set parent
			CollectionParent = enumerationSets.Database;
			AddObjectEvent(CollectionParent);

			//populate items
			foreach (AFEnumerationSet enumerationSet in enumerationSets)
			{
				if (AFValid(enumerationSet))
				{
					AddAFEnumerationSet(enumerationSet);
				}
			}
		}

		#endregion

		#region AFLayer

		/// <summary>
		/// Name and description columns each use the width returned for two columns. The
		/// description column is left out when ShowNameOnly is set.
		/// </summary>
		private void AddLayerColumns()
		{
			int nColumnWidth = GetColumnWidth(2);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nColumnWidth);

			if (!ShowNameOnly)
			{
				AddColumn(Properties.Resources.MENU_Description, nColumnWidth);
			}
		}

		/// <summary>
		/// Same pattern as UpdateAFCategory: the name and Tag are always set, and the description
		/// only when ShowNameOnly is off.
		/// </summary>
		private void UpdateAFLayer(ListViewItem item, AFLayer layer)
		{
			if (item == null || !AFValid(layer))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = layer.Name;
				item.Tag = layer;
				item.ImageKey = GetStateImageKey(layer);

				if (!ShowNameOnly)
				{
					item.SubItems.Add(layer.Description);
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Unlike most Add methods, this one registers no object event for the layer.
		/// DisplayAFLayers registers the model instead.
		/// </summary>
		private ListViewItem AddAFLayer(AFLayer layer)
		{
			if (layer == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(layer.Name);
			UpdateAFLayer(item, layer);
			return item;
		}

		/// <summary>
		/// The layers' model becomes CollectionParent.
		/// </summary>
		private void DisplayAFLayers(AFLayers layers)
		{
			//add the layer columns
			AddLayerColumns();

			if (layers == null)
			{
				return;
			}

			//set the parent
			CollectionParent = layers.Model;
			AddObjectEvent(CollectionParent);

			//populate items
			foreach (AFLayer layer in layers)
			{
				if (AFValid(layer))
				{
					AddAFLayer(layer);
				}
			}
		}

		#endregion

		#region AFAdjustment

		/// <summary>
		/// Name, creation time, user, comment, previous value and adjusted value, which is the
		/// order UpdateAFAdjustment adds its cells. Creation time joins TagSortColumns.
		/// </summary>
		private void AddAdjustmentColumns()
		{
			int nWidth = GetColumnWidth(6);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nWidth);
			if (!ShowNameOnly)
			{
				int nColumn = AddColumn(Properties.Resources.MENU_CreationTime, nWidth);
				TagSortColumns.Add(nColumn);
				AddColumn(Properties.Resources.MENU_User, nWidth);
				AddColumn(Properties.Resources.MENU_Comment, nWidth);
				AddColumn(Properties.Resources.MENU_PreviousValue, nWidth);
				AddColumn(Properties.Resources.MENU_AdjustedValue, nWidth);
			}
		}

		private void UpdateAFAdjustment(ListViewItem item, AFAdjustment adjustment)
		{
			if (item == null || !AFValid(adjustment))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = adjustment.Name;
				item.Tag = adjustment;
				item.ImageKey = GetStateImageKey(adjustment);

				if (!ShowNameOnly)
				{
					// Shows local time as text and keeps the AFTime in the Tag for sorting.
					item.SubItems.Add(adjustment.CreationTime.LocalTime.ToString()).Tag = adjustment.CreationTime;
					item.SubItems.Add(adjustment.Creator);
					item.SubItems.Add(adjustment.Comment);
					// A null previous or adjusted value gives an empty cell, so the later columns
					// stay lined up.
					object value = adjustment.PreviousValue;
					if (value != null)
					{
						item.SubItems.Add(value.ToString());
					}
					else
					{
						item.SubItems.Add(string.Empty);
					}
					value = adjustment.AdjustedValue;
					if (value != null)
					{
						item.SubItems.Add(value.ToString());
					}
					else
					{
						item.SubItems.Add(string.Empty);
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}
				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// An adjustment is added only if its Result is valid, and null is returned otherwise.
		/// DisplayAFAdjustments also checks the adjustment itself.
		/// </summary>
		private ListViewItem AddAFAdjustment(AFAdjustment adjustment)
		{
			if (adjustment == null || !AFValid(adjustment.Result))
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(adjustment.Name);
			UpdateAFAdjustment(item, adjustment);
			AddObjectEvent(adjustment);
			return item;
		}

		/// <summary>
		/// The adjustments' database becomes CollectionParent and is registered for object events.
		/// </summary>
		private void DisplayAFAdjustments(AFAdjustments adjustments)
		{
			//add the adjustment columns
			AddAdjustmentColumns();

			if (adjustments == null)
			{
				return;
			}

			//set the parent
			CollectionParent = adjustments.Database;
			AddObjectEvent(CollectionParent);

			//populate items
			foreach (AFAdjustment adjustment in adjustments)
			{
				if (AFValid(adjustment))
				{
					AddAFAdjustment(adjustment);
				}
			}
		}

		#endregion

		#region AFAnalysis

		/// <summary>
		/// Name, description, target and status, in the order UpdateAFAnalysis adds them.
		/// </summary>
		private void AddAnalysisColumns()
		{
			int nWidth = GetColumnWidth(4);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nWidth);
			if (!ShowNameOnly)
			{
				AddColumn(Properties.Resources.MENU_Description, nWidth);
				AddColumn(Properties.Resources.MENU_Target, nWidth);
				AddColumn(Properties.Resources.MENU_Status, nWidth);
			}
		}

		private void UpdateAFAnalysis(ListViewItem item, AFAnalysis analysis)
		{
			if (item == null || !AFValid(analysis))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = AFHelper.GetName(analysis);
				item.Tag = analysis;
				item.ImageKey = GetStateImageKey(analysis);

				if (!ShowNameOnly)
				{
					// The status text list is built from the AFStatus enum once and shared with
					// UpdateAFNotification.
					if (mAFStatusCollection == null)
					{
						mAFStatusCollection = DrawingHelper.GetEnumList(typeof(AFStatus), false);
					}
					item.SubItems.Add(analysis.Description);
					if (analysis.Target != null)
					{
						item.SubItems.Add(AFHelper.GetName(analysis.Target));
					}
					else
					{
						item.SubItems.Add(string.Empty);
					}
					// The enum name is used as the status text when no text list could be built.
					string stat = analysis.Status.ToString();
					if (mAFStatusCollection != null)
					{
						stat = mAFStatusCollection.FindText(analysis.Status, 0);
					}
					item.SubItems.Add(stat);
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}

				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Returns null for a null analysis. Otherwise it builds the row and registers the analysis
		/// for object events.
		/// </summary>
		private ListViewItem AddAFAnalysis(AFAnalysis analysis)
		{
			if (analysis == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(analysis.Name);
			UpdateAFAnalysis(item, analysis);
			AddObjectEvent(analysis);
			return item;
		}

		/// <summary>
		/// The analyses' database becomes CollectionParent and is registered for object events.
		/// </summary>
		private void DisplayAFAnalyses(AFAnalyses analyses)
		{
			//add the analysis rule columns
			AddAnalysisColumns();

			if (analyses == null)
			{
				return;
			}

			//set the parent
			CollectionParent = analyses.Database;
			AddObjectEvent(CollectionParent);

			//populate items
			foreach (AFAnalysis analysis in analyses)
			{
				if (AFValid(analysis))
				{
					AddAFAnalysis(analysis);
				}
			}
		}

		#endregion

		#region AFNotification

		/// <summary>
		/// Same four columns as analyses. UpdateAFNotification fills the target from the
		/// notification's analysis.
		/// </summary>
		private void AddNotificationColumns()
		{
			int nWidth = GetColumnWidth(4);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nWidth);
			if (!ShowNameOnly)
			{
				AddColumn(Properties.Resources.MENU_Description, nWidth);
				AddColumn(Properties.Resources.MENU_Target, nWidth);
				AddColumn(Properties.Resources.MENU_Status, nWidth);
			}
		}

		private void UpdateAFNotification(ListViewItem item, AFNotification notification)
		{
			if (item == null || !AFValid(notification))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = AFHelper.GetName(notification);
				item.Tag = notification;
				item.ImageKey = GetStateImageKey(notification);

				if (!ShowNameOnly)
				{
					if (mAFStatusCollection == null)
					{
						mAFStatusCollection = DrawingHelper.GetEnumList(typeof(AFStatus), false);
					}

					item.SubItems.Add(notification.Description);

					// The target cell is empty when there is no analysis or the analysis has no
					// target.
					AFAnalysis analysis = notification.Analysis;
					if (analysis != null && analysis.Target != null)
					{
						item.SubItems.Add(AFHelper.GetName(analysis.Target));
					}
					else
					{
						item.SubItems.Add(string.Empty);
					}
					// Status text works as in UpdateAFAnalysis, through the shared
					// mAFStatusCollection.
					string stat = notification.Status.ToString();
					if (mAFStatusCollection != null)
					{
						stat = mAFStatusCollection.FindText(notification.Status, 0);
					}
					item.SubItems.Add(stat);
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}

				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Returns null for a null notification. Otherwise it builds the row and registers the
		/// notification for object events.
		/// </summary>
		private ListViewItem AddAFNotification(AFNotification notification)
		{
			if (notification == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(notification.Name);
			UpdateAFNotification(item, notification);
			AddObjectEvent(notification);
			return item;
		}

		#endregion

		#region AFNotificationContactTemplate

		/// <summary>
		/// Name, contact type and description, in the order UpdateAFNotificationContactTemplate
		/// adds them.
		/// </summary>
		private void AddNotificationContactTemplateColumns()
		{
			int nWidth = GetColumnWidth(2);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nWidth);
			if (!ShowNameOnly)
			{
				AddColumn(Properties.Resources.MENU_ContactType, nWidth);
				AddColumn(Properties.Resources.MENU_Description, nWidth);
			}
		}

		private void UpdateAFNotificationContactTemplate(ListViewItem item, AFNotificationContactTemplate template)
		{
			if (item == null || !AFValid(template))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = template.Name;
				item.Tag = template;
				item.ImageKey = GetStateImageKey(template);

				if (!ShowNameOnly)
				{
					// The contact type is shown as its enum name.
					item.SubItems.Add(template.ContactType.ToString());
					item.SubItems.Add(template.Description);
				}
			}
			catch (Exception ex)
			{
				if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
				{
					ex = ex.InnerException;
				}

				item.Text = "<" + ex.Message + ">";
			}
		}

		/// <summary>
		/// Returns null for a null template. Otherwise it builds the row and registers the template
		/// for object events.
		/// </summary>
		private ListViewItem AddAFNotificationContactTemplate(AFNotificationContactTemplate template)
		{
			if (template == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(template.Name);
			UpdateAFNotificationContactTemplate(item, template);
			AddObjectEvent(template);
			return item;
		}

		/// <summary>
		/// The headers are rebuilt before the null check. The PISystem becomes CollectionParent,
		/// not a database.
		/// </summary>
		private void DisplayAFNotificationContactTemplates(AFNotificationContactTemplates notificationContactTemplates)
		{
			//add the contact template columns
			AddNotificationContactTemplateColumns();

			if (notificationContactTemplates == null)
			{
				return;
			}

			//set the parent
			CollectionParent = notificationContactTemplates.PISystem;
			AddObjectEvent(CollectionParent);

			//populate items
			foreach (AFNotificationContactTemplate template in notificationContactTemplates)
			{
				if (AFValid(template))
				{
					AddAFNotificationContactTemplate(template);
				}
			}
		}

		#endregion

		#region Contact

		/// <summary>
		/// Headers only, for name, description and department. Rows for contacts are not filled in
		/// this part of the class.
		/// </summary>
		private void AddContactColumns()
		{
			int nWidth = GetColumnWidth(3);
			Columns.Clear();
			AddColumn(Properties.Resources.MENU_Name, nWidth);
			if (!ShowNameOnly)
			{
				AddColumn(Properties.Resources.MENU_Description, nWidth);
				AddColumn(Properties.Resources.CRI_Department, nWidth);
			}
		}
		#endregion

		#endregion
	}
}
