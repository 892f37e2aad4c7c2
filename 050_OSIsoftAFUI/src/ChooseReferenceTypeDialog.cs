using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Dialog for choosing the reference type that links a parent to a template or to a set of
	/// children. The choices are narrowed by the first of Template, Children or EventFrameChildren
	/// that is set; with none set, every reference type that is not deleted is listed.
	/// </summary>
	internal class ChooseReferenceTypeDialog : AFFormBase
	{
		private Button btnCancel;
		private Button btnOK;
		private AFComboBox comboReferenceTypes;
		private System.ComponentModel.IContainer components;
		private Label label1;
		/// <summary>
		/// When false, weak reference types are never added to the combo, even if allowed.
		/// </summary>
		private bool mAllowWeakReferences = true;

		// Hiding these properties because we need to keep the lists public, but hide
		// from the forms designer so it doesn't try to serialy the entire list...
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public List<Asset.AFBaseElement> Children
		{
			get { return mBaseElementChildren; }
			set { mBaseElementChildren = value; }
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public List<EventFrame.AFEventFrame> EventFrameChildren
		{
			get { return mEventFrameChildren; }
			set { mEventFrameChildren = value; }
		}

		private const string kReferenceType = "ReferenceType";
		protected AFDatabase mAFDatabase;
		protected AFReferenceType mAFReferenceType;
		private List<AFBaseElement> mBaseElementChildren = null;
		private List<AFEventFrame> mEventFrameChildren = null;

		protected AFBaseElement mParentElement;
		protected AFIdentity mParentIdentity;
		protected AFElementTemplate mTemplate = null;
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public AFElementTemplate Template
		{
			get { return mTemplate; }
			set { mTemplate = value; }
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public AFDatabase AFDatabase
		{
			get { return mAFDatabase; }
			set { mAFDatabase = value; }
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public AFReferenceType AFReferenceType
		{
			get { return mAFReferenceType; }
			set { mAFReferenceType = value; }
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public EventFrame.AFEventFrame AFParentEventFrame
		{
			// Both parent properties share one field, so setting either replaces the other. This
			// getter returns null when the parent is not an event frame.
			get { return mParentElement as EventFrame.AFEventFrame; }
			set
			{
				mParentElement = value;
				// ParentIdentity follows the parent. AFIdentity.None for a null parent makes the
				// fallback below choose parent-child rather than weak.
				mParentIdentity = (mParentElement != null) ? mParentElement.Identity : AFIdentity.None;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public AFBaseElement AFParentElement
		{
			get { return mParentElement; }
			set
			{
				mParentElement = value;
				mParentIdentity = (mParentElement != null) ? mParentElement.Identity : AFIdentity.None;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false)]
		public AFIdentity ParentIdentity
		{
			get { return mParentIdentity; }
		}

		public ChooseReferenceTypeDialog(AFDatabase database, AFReferenceType referenceType, AFBaseElement parent)
		{
			this.AFDatabase = database;
			this.AFReferenceType = referenceType;
			this.AFParentElement = parent;

			InitializeComponent();

			this.SetDefaultRegistryKey();
		}

		/// <summary>
		/// Fields are set before InitializeComponent, and SetDefaultRegistryKey runs after it.
		/// </summary>
		internal ChooseReferenceTypeDialog(AFDatabase database, AFReferenceType referenceType, AFBaseElement parent, bool allowWeakReferences)
		{
			this.mAllowWeakReferences = allowWeakReferences;
			this.AFDatabase = database;
			this.AFReferenceType = referenceType;
			this.AFParentElement = parent;

			InitializeComponent();

			this.SetDefaultRegistryKey();
		}

		// Generate the list of reference types that would appear properly
		// in a target Db for a given parent element instance and template.
		internal static AFNamedCollectionList<AFReferenceType> GetAllowedReferenceTypes(AFBaseElement parent, AFElementTemplate template, out AFReferenceType bestReferenceType)
		{
			// A null return, here or in the other overloads, means "no filtering":
			// InitializeShowDialog then lists every reference type instead of an empty list.
			bestReferenceType = null;
			if (!AFValid(parent))
			{
				return null;
			}

			if (template == null)
			{
				return null;
			}

			List<AFReferenceType> parentReferenceTypes = new List<AFReferenceType>();
			List<AFElementTemplate> templates = new List<AFElementTemplate>();

			parentReferenceTypes = parent.Database.ReferenceTypes.Where(r => (AFValid(r)) && ((r.AllowedParentElementTemplate == null) || (AFHelper.TemplatesAreTypeMatch(parent.Template, r.AllowedParentElementTemplate))) && ((r.AllowedChildElementTemplate == null) || ((AFValid(template)) && (AFHelper.TemplatesAreTypeMatch(template, r.AllowedChildElementTemplate))))).ToList();
			// The template goes to BestReferenceTypeMatch only when some candidate restricts its
			// child template to a match; unrestricted types alone leave the list empty.
			if ((AFValid(template)) && (parentReferenceTypes.Any(r => ((r.AllowedChildElementTemplate != null) && (AFHelper.TemplatesAreTypeMatch(template, r.AllowedChildElementTemplate))))))
			{
				templates.Add(template);
			}

			AFNamedCollectionList<AFReferenceType> allowedReferenceTypes = new AFNamedCollectionList<AFReferenceType>(parent.Database);
			bestReferenceType = AFHelper.BestReferenceTypeMatch(parent, parentReferenceTypes, templates, true, true, allowedReferenceTypes);
			return allowedReferenceTypes;
		}

		// Generate the list of reference types that would appear properly
		// in a target Db for a given parent element instance and set of children.
		// Note that for ChangeTemplate it is irrelevant, since we would never
		// create a cross Db situation for C.T so we don't need this.
		internal static AFNamedCollectionList<AFReferenceType> GetAllowedReferenceTypes(AFBaseElement parent, List<AFBaseElement> children, out AFReferenceType bestReferenceType)
		{
			bestReferenceType = null;
			if (!AFValid(parent))
			{
				return null;
			}

			if ((children == null) || (children.Count <= 0))
			{
				return null;
			}

			List<AFReferenceType> parentReferenceTypes = new List<AFReferenceType>();
			List<AFElementTemplate> templates = new List<AFElementTemplate>();

			if ((children != null) && (children.Count > 0))
			{
				parentReferenceTypes = parent.Database.ReferenceTypes.Where(r => (AFValid(r)) && ((r.AllowedParentElementTemplate == null) || (AFHelper.TemplatesAreTypeMatch(parent.Template, r.AllowedParentElementTemplate))) && ((r.AllowedChildElementTemplate == null) || (children.Any(c => (AFValid(c)) && (AFHelper.TemplatesAreTypeMatch(c.Template, r.AllowedChildElementTemplate)))))).ToList();
				// Holds one entry per matching child, so children that share a template add it
				// more than once.
				templates = children.Where(c => (AFValid(c)) && (parentReferenceTypes.Any(r => ((r.AllowedChildElementTemplate != null) && (AFHelper.TemplatesAreTypeMatch(c.Template, r.AllowedChildElementTemplate)))))).Select(delegate(AFBaseElement c) { return c.Template; }).ToList();
			}

			AFNamedCollectionList<AFReferenceType> allowedReferenceTypes = new AFNamedCollectionList<AFReferenceType>(parent.Database);

			bool fAllowChangeToWeakReferences = AllowChangeToWeakReferences(children, parent);
			bestReferenceType = AFHelper.BestReferenceTypeMatch(parent, parentReferenceTypes, templates, fAllowChangeToWeakReferences, true, allowedReferenceTypes);
			return allowedReferenceTypes;
		}

		internal static AFNamedCollectionList<AFReferenceType> GetAllowedReferenceTypes(EventFrame.AFEventFrame parent, List<EventFrame.AFEventFrame> children, out AFReferenceType bestReferenceType)
		{
			bestReferenceType = null;
			if (!AFValid(parent))
			{
				return null;
			}

			if ((children == null) || (children.Count <= 0))
			{
				return null;
			}

			List<AFReferenceType> parentReferenceTypes = new List<AFReferenceType>();
			List<AFElementTemplate> templates = new List<AFElementTemplate>();

			if ((children != null) && (children.Count > 0))
			{
				// Uses AFValid instead of null checks, so an invalid restriction template counts
				// as no restriction.
				parentReferenceTypes = parent.Database.ReferenceTypes.Where(r => (AFValid(r)) && ((!AFValid(r.AllowedParentElementTemplate)) || (AFHelper.TemplatesAreTypeMatch(parent.Template, r.AllowedParentElementTemplate))) && ((!AFValid(r.AllowedChildElementTemplate)) || (children.Any(c => (AFValid(c)) && (AFHelper.TemplatesAreTypeMatch(c.Template, r.AllowedChildElementTemplate)))))).ToList();
				templates = children.Where(c => (AFValid(c)) && (parentReferenceTypes.Any(r => ((AFValid(r.AllowedChildElementTemplate)) && (AFHelper.TemplatesAreTypeMatch(c.Template, r.AllowedChildElementTemplate)))))).Select(delegate(EventFrame.AFEventFrame c) { return c.Template; }).ToList();
			}

			AFNamedCollectionList<AFReferenceType> allowedReferenceTypes = new AFNamedCollectionList<AFReferenceType>(parent.Database);
			// Unlike the element overload, this one also receives a list of reference types; it is
			// given the candidate types, since BestReferenceTypeMatch fills the allowed list only below.
			bool fAllowChangeToWeakReferences = AllowChangeToWeakReferences(children, parent, parentReferenceTypes);
			bestReferenceType = AFHelper.BestReferenceTypeMatch(parent, parentReferenceTypes, templates, fAllowChangeToWeakReferences, false, allowedReferenceTypes);
			return allowedReferenceTypes;
		}

		/// <summary>
		/// The reference types allowed for event frames added under a parent given as a base
		/// element: an event frame parent is handled as for sub-frames; any other parent (an
		/// element) leaves the types unfiltered (null).
		/// </summary>
		internal static AFNamedCollectionList<AFReferenceType> GetAllowedReferenceTypes(AFBaseElement parent, IList<EventFrame.AFEventFrame> children, out AFReferenceType bestReferenceType)
		{
			bestReferenceType = null;
			EventFrame.AFEventFrame parentEventFrame = parent as EventFrame.AFEventFrame;
			if (parentEventFrame == null || children == null)
			{
				return null;
			}
			return GetAllowedReferenceTypes(parentEventFrame, new List<EventFrame.AFEventFrame>(children), out bestReferenceType);
		}

		/// <summary>
		/// Returns false when some child's only non-weak link is to this parent. Returns true when
		/// the parent is not an AFElement.
		/// </summary>
		private static bool AllowChangeToWeakReferences(List<AFBaseElement> afElements, AFBaseElement afElementParentIn)
		{
			// To be used only to check to see if existing references can be changed to weak references, just 
			// because the ref types are not restricted and allow it.  This is mainly for Preview ChooseReftype.
			AFElement afElementParent = afElementParentIn as AFElement;
			if (afElementParent == null)
			{
				return true;
			}

			// The foreach casts each entry to AFElement, so entries must be null or AFElement or
			// the loop throws.
			foreach (AFElement element in afElements)
			{
				// Only if the element has a parent refernce of the type indicated do we need to check it.
				if ((element != null) && ((afElementParent).Equals(element.Parent)) && ((afElementParent.GetReferenceTypes(element)[0].Strength) != AFReferenceStrength.Weak))
				{
					// Now it's worth checking.
					// If after checking all parents, the ref type is not weak
					// then we cannot allow weak references to be picked in the referencetype dlg
					AFNamedCollectionList<AFElement> allParents = element.GetParents(AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
					// Only the other parents matter. The flag stays true when every other link is
					// weak or there are no other parents. Example: strong link from this parent
					// and a weak one from Q gives false; a strong link from Q lets the loop
					// continue.
					allParents.Remove(afElementParent);
					bool fAllParentsNotWeak = true;

					foreach (AFElement element2 in allParents)
					{
						if ((element2.GetReferenceTypes(element)[0].Strength) != AFReferenceStrength.Weak)
						{
							fAllParentsNotWeak = false;
							break;
						}
					}

					if (fAllParentsNotWeak)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns false when some child strongly referenced by this parent has no other parent under
		/// any non-weak type in allowedReferenceTypes.
		/// </summary>
		private static bool AllowChangeToWeakReferences(List<EventFrame.AFEventFrame> afEventFrames, EventFrame.AFEventFrame afEventFrameParent, IEnumerable<AFReferenceType> allowedReferenceTypes)
		{
			if (afEventFrameParent == null)
			{
				return true;
			}

			AFNamedCollectionList<AFReferenceType> filteredAllowedRefTypes = new AFNamedCollectionList<AFReferenceType>();
			foreach (AFReferenceType refType in allowedReferenceTypes)
			{
				if (refType.Strength != AFReferenceStrength.Weak)
				{
					filteredAllowedRefTypes.Add(refType);
				}
			}

			foreach (EventFrame.AFEventFrame eventFrame in afEventFrames)
			{
				// Only if the eventFrame has a parent reference of the type indicated do we need to check it.
				if (eventFrame != null && afEventFrameParent.Equals(eventFrame.Parent))
				{
					AFNamedCollectionList<AFReferenceType> refTypes = afEventFrameParent.GetReferenceTypes(eventFrame);

					// If the reference type is already weak, move on
					if (refTypes.Count > 0 && refTypes[0].Strength == AFReferenceStrength.Weak)
					{
						continue;
					}

					// Check if the weak referenced event frame can be referenced by any other parent - if so, we're ok
					bool canConvertToWeakReferenceType = false;
					foreach (AFReferenceType filteredAllowedRefType in filteredAllowedRefTypes)
					{
						// Only the other parents count, as in the element overload.
						if (eventFrame.GetParents(filteredAllowedRefType).Any(p => !afEventFrameParent.Equals(p)))
						{
							canConvertToWeakReferenceType = true;
							break;
						}
					}

					if (!canConvertToWeakReferenceType)
					{
						return false;
					}
				}
			}

			return true;
		}

		private AFReferenceType GetLastReferenceType()
		{
			// Null when nothing is saved under this key or the stored object is not a reference
			// type.
			AFObject afObject = UserSettings.RestoreAFObject(this.RegistryKey, kReferenceType, this.AFDatabase) as AFObject;
			return afObject as AFReferenceType;
		}

		private void SaveLastReferenceType(AFReferenceType referenceType)
		{
			// A null selection is not saved, so the earlier saved choice is kept.
			if (referenceType != null)
				UserSettings.PersistAFObject(this.RegistryKey, kReferenceType, referenceType);
		}

		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();

			if (this.AFDatabase != null)
			{
				// Initialize the set of reference types
				AFReferenceTypes referenceTypes = this.AFDatabase.ReferenceTypes;
				// Paged collections are left in server order and not sorted in memory.
				if (!AFHelper.PagedCollection(referenceTypes))
					referenceTypes.Sort();
				try
				{
					this.comboReferenceTypes.BeginUpdate();
					this.comboReferenceTypes.PrepareSort(referenceTypes);

					AFReferenceType bestReferenceType = null;
                    AFNamedCollectionList<AFReferenceType> allowedReferenceTypes = null;
					// Only the first non-null source is used. A parent that is not an event frame
					// makes AFParentEventFrame null, so the event-frame branch then returns an
					// unfiltered null list.
					if (mTemplate != null)
					{
						allowedReferenceTypes = GetAllowedReferenceTypes(this.AFParentElement, mTemplate, out bestReferenceType);
					}
					else if (mBaseElementChildren != null)
					{
						allowedReferenceTypes = GetAllowedReferenceTypes(this.AFParentElement, mBaseElementChildren, out bestReferenceType);
					}
					else if (mEventFrameChildren != null)
					{
						allowedReferenceTypes = GetAllowedReferenceTypes(this.AFParentEventFrame, mEventFrameChildren, out bestReferenceType);
					}

					// Selection preference: the type passed in, then the last saved type, then the
					// standard default, then the best match, then the first item.
					AFReferenceType referenceType = this.AFReferenceType;
					if (referenceType == null)
						referenceType = GetLastReferenceType();

					foreach (AFReferenceType allowedReferenceType in referenceTypes)
					{
						// Filter out deleted rows
						if (allowedReferenceType.IsDeleted) continue;

						// if this reference type is in the allowed reference types, or we don't have any allowed reference types
						if ((allowedReferenceTypes == null) || (allowedReferenceTypes.Contains(allowedReferenceType)))
						{
							// if this reference type is not weak, or we allow weak references
							if (mAllowWeakReferences || allowedReferenceType.Strength != AFReferenceStrength.Weak)
							{
								// than we add this reference type to the allowed list
								this.comboReferenceTypes.Items.Add(allowedReferenceType);
							}
						}
					}

					// A type that is invalid or not in the allowed list falls back to the standard
					// weak reference for event frames and to parent-child otherwise. The fallback
					// is not checked against the combo; if it is absent, nothing is selected and
					// the best match is tried below.
					if ((!AFValid(referenceType)) || ((allowedReferenceTypes != null) && (!allowedReferenceTypes.Contains(referenceType))))
					{
						if (ParentIdentity == AFIdentity.EventFrame)
						{
							referenceType = AFHelper.StandardWeakReference(this.AFDatabase);
						}
						else
						{
							referenceType = AFHelper.StandardParentChild(this.AFDatabase);
						}
					}

					if (referenceType != null)
					{
						// First case: not so restricted that we can only support children that are ref types
						// Second case: we are restricted, but the refType has a restriction to be a child
						if ((referenceType.AllowedParentElementTemplate == null) || ((referenceType.AllowedParentElementTemplate != null) && (referenceType.AllowedChildElementTemplate != null)))
						{
							// Only use the best case result if there is a best result that is also a member of the allowedRefTypes
							// This prevents many dupes in the same case, but not all
							if (bestReferenceType != null && allowedReferenceTypes.Contains(bestReferenceType))
							{
								referenceType = bestReferenceType;
							}
						}
					}

					if (referenceType != null)
						this.comboReferenceTypes.InitializeObject(referenceType);

					// The saved default value isn't available in this target Db, try to at least select
					// the best match.
					if (this.comboReferenceTypes.SelectedIndex < 0)
					{
						if (bestReferenceType != null)
						{
							this.comboReferenceTypes.InitializeObject(bestReferenceType);
						}
					}

					// Still not set, the none is the only left? 
					if ((this.comboReferenceTypes.AFSelection == null) && (this.comboReferenceTypes.Items.Count > 0))
						this.comboReferenceTypes.SelectedIndex = 0;
				}
				catch (Exception) { }
				finally
				{
					this.comboReferenceTypes.EndUpdate();
				}

				// With weak types excluded, an allowed list of only weak types also ends up here.
				if (this.comboReferenceTypes.Items.Count == 0)
				{
					btnOK.Enabled = false;
					DrawingHelper.DisplayErrorMessage(this.Parent, null, null, OSIsoft.AF.UI.Properties.Resources.ERR_NoValidReferenceTypes);
					this.Close();
				}
			}
			else
				btnOK.Enabled = false;
		}

		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);

			if (dr == DialogResult.OK)
			{
				// A selection that is not an AFReferenceType becomes null here and is then not
				// saved.
				this.AFReferenceType = this.comboReferenceTypes.AFSelection as AFReferenceType;
				SaveLastReferenceType(this.AFReferenceType);
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			if (hevent.Handled)
				return;
			AFHelp.ShowHelpTopic("AF.chm", "GUID-2027095F-B60D-4642-9908-63A8A4EEA5E5.html");
			hevent.Handled = true;
		}

		protected override void AdjustTheControlsForLocalization()
		{
			// Moves the combo right by as much as a translated label overlaps it and shrinks it by
			// the same amount, so its right edge stays put. Example: label.Right 120, margin 3,
			// combo.Left 100 gives deltaX 23, Left 123 and Width reduced by 23.
			int deltaX = this.label1.Right + comboReferenceTypes.Margin.Left - comboReferenceTypes.Left;
			if (deltaX > 0)
			{
				this.comboReferenceTypes.Width -= deltaX;
				this.comboReferenceTypes.Left = this.comboReferenceTypes.Left + deltaX;
			}
			DrawingHelper.LayoutFromHorizontalRight(new Control[]
            {
                btnOK,
                btnCancel
            });
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseReferenceTypeDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.comboReferenceTypes = new OSIsoft.AF.UI.AFComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// comboReferenceTypes
			// 
			resources.ApplyResources(this.comboReferenceTypes, "comboReferenceTypes");
			this.comboReferenceTypes.FormattingEnabled = true;
			this.comboReferenceTypes.Name = "comboReferenceTypes";
			this.comboReferenceTypes.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ChooseReferenceTypeDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboReferenceTypes);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseReferenceTypeDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
