/*
 * Shows the items of an IAFList as a checkable list and reports which items the user checked or
 * unchecked compared with a starting selection. A caller sets AFList and CheckedItems before
 * showing the dialog. InitializeShowDialog rebuilds the rows from AFList and checks those found in
 * the CheckedItems lookup. On OK, EndShowDialog compares each row's check state with that lookup
 * to fill Added and Deleted. The static helpers GetAddedAndDeleted, UpdateList and CopyList do the
 * same kind of set arithmetic on plain lists and apply it, without using any dialog instance.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace OSIsoft.AF.UI
{
	internal class SelectFromCollectionDialog : AFFormBase
	{
		/// <summary>
		/// Source list whose items become the rows; it is read both when the rows are built and
		/// when the results are computed on OK.
		/// </summary>
		protected IAFList mAFList;
		/// <summary>
		/// Items checked on OK that were not in the starting selection; cleared on each
		/// initialization, so it reflects only the last OK.
		/// </summary>
		protected ArrayList mAdded = new ArrayList();
		/// <summary>
		/// Items unchecked on OK that were in the starting selection; cleared together with mAdded.
		/// </summary>
		protected ArrayList mDeleted = new ArrayList();
		protected ArrayList mCheckedItems;
		/// <summary>
		/// Used as a set: keys are the starting selection with nulls and duplicates dropped, and
		/// values are always null. Membership follows the items' Equals and GetHashCode.
		/// </summary>
		protected HybridDictionary mCheckedDictionary = new HybridDictionary();

		public SelectFromCollectionDialog()
		{
			InitializeComponent();
			SetDefaultRegistryKey();

			listCollection.ListViewItemSorter = new SimpleSorter();
			listCollection.ItemCheck +=new ItemCheckEventHandler(listCollection_ItemCheck);
		}

		private void listCollection_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Check changes made while the rows are built must not enable OK, so OK becomes
			// available only after the user toggles a box.
			if (Initializing)
				return;
			btnOK.Enabled = true;
		}

		public IAFList AFList
		{
			get{return mAFList;}
			set
			{
				mAFList = value;			
			}
		}

		public ArrayList CheckedItems
		{
			get { return mCheckedItems; }
			set 
			{
				// Keeps the caller's list reference as given and rebuilds the lookup from it; for
				// example, [A, null, A, B] yields keys A and B. A null list leaves the lookup
				// empty, so every row starts unchecked.
				mCheckedItems = value;
				mCheckedDictionary.Clear();

				if (mCheckedItems != null)
				{
					for (int i=0; i<mCheckedItems.Count; i++)
					{
						object obj = mCheckedItems[i];
						if (obj != null && !mCheckedDictionary.Contains(obj))
							mCheckedDictionary[obj] = null;
					}
				}
			}
		}

		public ArrayList Added
		{
			get { return mAdded; }
		}

		public ArrayList Deleted
		{
			get { return mDeleted; }
		}

		protected HybridDictionary CheckedDictionary
		{
			get {return mCheckedDictionary;}
		}

		protected void MatchColumnToWidth()
		{
			if (listCollection == null)
				return;

			// With exactly one column, the column is stretched to the list's client width so it
			// fills the view; with any other column count, widths are left alone.
			if (listCollection.Columns.Count == 1)
				listCollection.Columns[0].Width = listCollection.ClientRectangle.Size.Width;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			try
			{
				// Any failure while sizing is swallowed so that loading the form goes on.
				MatchColumnToWidth();
			}
			catch (Exception)
			{
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			MatchColumnToWidth();
		}

		protected override void InitializeShowDialog()
		{
			try
			{
				// Marks the dialog as initializing for the whole rebuild; the finally block
				// restores that state even when an exception is swallowed below.
				SaveInitializingState(true);
				listCollection.SuspendLayout();
				listCollection.BeginUpdate();

				// Clearing the rows and both result lists makes each showing start fresh, and OK
				// stays disabled until the user changes a check.
				listCollection.Items.Clear();
				mAdded.Clear();
				mDeleted.Clear();

				btnOK.Enabled = false;

				System.Collections.IList list = AFList;
				// A null, deleted or empty AF list falls through to a single placeholder row with
				// checkboxes turned off.
				if (list != null && !AFHelper.IsAFListAndIsDeleted(list) && list.Count > 0)
				{
					listCollection.CheckBoxes = true;

					System.Collections.Generic.List<ListViewItem> arr = new System.Collections.Generic.List<ListViewItem>();
					for (int i=0; i<list.Count; i++)
					{
						object obj = list[i];
						if (obj != null)
						{
							ListViewItem item = new ListViewItem(obj.ToString());
							// The Tag holds the list item itself, which EndShowDialog later looks
							// up in mCheckedDictionary.
							item.Tag = obj;
							item.Checked = true;
							item.Checked = mCheckedDictionary.Contains(obj);
							arr.Add(item);
						}
					}

					if (arr.Count > 0)
						listCollection.Items.AddRange(arr.ToArray());
				}
				else
				{
					listCollection.CheckBoxes = false;
					// The placeholder row carries no Tag.
					ListViewItem listItem = new ListViewItem(Properties.Resources.LABEL_ListEmpty);
					listCollection.Items.Add(listItem);
				}

				listCollection.Sort();
			}
			catch (Exception)
			{
			}
			finally
			{
				listCollection.EndUpdate();
				listCollection.ResumeLayout();
				RestoreInitializingState();
			}
		}

		protected override void EndShowDialog(System.Windows.Forms.DialogResult dr)
		{
			if (dr == System.Windows.Forms.DialogResult.OK)
			{
				IAFList list = AFList;
				// Same guard as when the rows were built, so the placeholder row is never
				// compared. Example: the starting selection is {A, B}, and the user leaves A
				// checked, unchecks B and checks C; Added gets C and Deleted gets B.
				if (list != null && !AFHelper.IsAFListAndIsDeleted(list) && list.Count > 0)
				{
					for (int i=0; i<listCollection.Items.Count; i++)
					{
						ListViewItem item = listCollection.Items[i];
						if (item != null)
						{
							if (item.Checked && !mCheckedDictionary.Contains(item.Tag))
								mAdded.Add(item.Tag);

							if (!item.Checked && mCheckedDictionary.Contains(item.Tag))
								mDeleted.Add(item.Tag);
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds which non-null items of updateList are missing from originalList (added) and which
		/// original items no longer appear (deleted). Example: original [A, B, C] and update [B, C,
		/// D]. The lookup starts as {B, C, D}. A is not found and goes to deleted. B and C are
		/// removed from the lookup, leaving added = [D].
		/// </summary>
		internal static void GetAddedAndDeleted(ArrayList originalList, ArrayList updateList, 
			out ArrayList added, out ArrayList deleted)
		{
			// For each entry in the updated list, iterate the original list and see if (entry == original) 
			// If updated does not have something from the original list, delete it, else do nothing
			// If a remaining updated entry doesn't match anything left from the original list, it was added
			added = new ArrayList();
			deleted = new ArrayList();
			
			// With an empty or null original, added is a plain copy of updateList, nulls and
			// duplicates included, and deleted stays empty.
			if (originalList == null || originalList.Count <= 0)
			{
				// if the original list is empty, then all updates are added - just copy the whole list
				if (updateList != null)
					added = new ArrayList(updateList);
				return;
			}

			// With an empty or null update and a non-empty original, deleted is a copy of the
			// whole original list.
			if (updateList == null || updateList.Count <= 0)
			{
				// if there is no update list, then the original was deleted
				if (originalList != null)
					deleted = new ArrayList(originalList);
				return;
			}

			// Use a dictionary with a copy, so we can remove these
			HybridDictionary dictCheckForAdded = new HybridDictionary();
			for (int i=0; i<updateList.Count; i++)
			{
				object objCheckForAdded = updateList[i];
				if (objCheckForAdded != null)
					dictCheckForAdded[objCheckForAdded] = null;
			}

			for (int i=0; i<originalList.Count; i++)
			{
				object obj = originalList[i];
				if (obj != null)
				{
					// If we don't have the object, original not in updated, it was deleted
					// If not, remove it from dictCheckForAdded
					if (!dictCheckForAdded.Contains(obj))
					{
						// This second check handles duplicates in the original. For original [A,
						// A] and update [A], the first A removes A from the lookup; the second A
						// is then found in updateList and is not reported as deleted.
						if (!updateList.Contains(obj))
							deleted.Add(obj);
					}
					else
						dictCheckForAdded.Remove(obj);
				}
			}

			// should only have the added ones in dictCheckForAdded (because we removed the original ones from the dictionary for any that originally existed)
			if (dictCheckForAdded.Count > 0)
				added = new ArrayList(dictCheckForAdded.Keys);
		}

		/// <summary>
		/// Applies a delta to list. Every non-null item in deleted is removed first. Then each
		/// non-null item in added is appended only when IndexOf does not find it, so re-adding an
		/// existing item has no effect. A failing Add is ignored and the loop goes on. Any other
		/// exception escapes only when bThrowError is true, leaving the list partly updated.
		/// </summary>
		internal static void UpdateList(IList list, ArrayList added, ArrayList deleted, bool bThrowError)
		{
			if (list == null)
				return;

			try
			{

				if (deleted != null)
				{
					for (int i=0; i<deleted.Count; i++)
					{
						object remove = deleted[i];
						if (remove != null)
							list.Remove(remove);
					}
				}

				if (added != null)
				{
					for (int i=0; i<added.Count; i++)
					{
						object add = added[i];
						if (add != null)
						{
							int index = list.IndexOf(add);
							try
							{
								if (index < 0)
									list.Add(add);
							}
							catch
							{
							}
						}
					}
				
				}
			}
			catch (Exception)
			{
				if (bThrowError)
					throw;
			}
		}

		/// <summary>
		/// Replaces toList's contents with fromList's items in order, nulls included. Fixed-size or
		/// read-only targets are left unchanged, and a null or deleted AF source leaves the target
		/// empty.
		/// </summary>
		internal static void CopyList(IList toList, IList fromList)
		{
			if (toList.IsFixedSize)
				return;
			if (toList.IsReadOnly)
				return;

			toList.Clear();
			if (fromList != null && !AFHelper.IsAFListAndIsDeleted(fromList))
			{
				for (int i=0; i<fromList.Count; i++)
					toList.Add(fromList[i]);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectFromCollectionDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.listCollection = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// listCollection
			// 
			resources.ApplyResources(this.listCollection, "listCollection");
			this.listCollection.CheckBoxes = true;
			this.listCollection.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName});
			this.listCollection.FullRowSelect = true;
			this.listCollection.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listCollection.Name = "listCollection";
			this.listCollection.UseCompatibleStateImageBehavior = false;
			this.listCollection.View = System.Windows.Forms.View.Details;
			// 
			// columnName
			// 
			resources.ApplyResources(this.columnName, "columnName");
			// 
			// SelectFromCollectionDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.listCollection);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectFromCollectionDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);

		}
		#endregion
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ListView listCollection;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.ComponentModel.IContainer components;
	}
}
