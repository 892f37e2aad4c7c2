/*
 * Records controls grouped by their parent control, each optionally paired with a partner control.
 * Parents can then be listed and, for each one, its controls and partners fetched. Both add
 * methods create the parent map on first use and ignore controls with no parent. The Label and
 * LabelPair properties hold a single pair on their own and are not touched by the grouping
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Stores a pair of Label control and its Paired control, used here internally for NLS fixes, 
	/// can be used to store the list of Label controls and Control's that needs to be auto-resized
	/// </summary>
	internal class LabelControlPairs
	{
		public Control Label
		{
			get { return mLabel; }
			set { mLabel = value; }
		}
		private Control mLabel;

		public Control LabelPair
		{
			get { return mLabelPair; }
			set { mLabelPair = value; }
		}
		private Control mLabelPair;

		/// <summary>
		/// Keys are parent controls. Each inner map takes a label or control to its partner, or to
		/// null when it was added without one.
		/// </summary>
		private Dictionary<Control, Dictionary<Control, Control>> mParents = null;

		public LabelControlPairs()
		{
		}

		public void AddLabelControlPairs(Control label, Control labelPair)
		{
			if (label == null || labelPair == null)
				return;
			// A pair is kept only when both controls share the same parent.
			if (!Object.Equals(label.Parent, labelPair.Parent))
				return;
			if (label.Parent == null)
				return;

			if (mParents == null)
				mParents = new Dictionary<Control, Dictionary<Control, Control>>();

			Control parent = label.Parent as Control;
			if (parent != null)
			{
				Dictionary<Control, Control> entries = null;
				if (mParents.ContainsKey(parent))
					entries = mParents[parent];
				else
					entries = new Dictionary<Control, Control>();
				// Adding the same label again replaces its earlier partner.
				entries[label] = labelPair;
				mParents[parent] = entries;
			}
		}

		public void AddControls(Control control)
		{
			if (control == null)
				return;
			if (control.Parent == null)
				return;

			if (mParents == null)
				mParents = new Dictionary<Control, Dictionary<Control, Control>>();

			Control parent = control.Parent as Control;
			if (parent != null)
			{
				Dictionary<Control, Control> entries = null;
				if (mParents.ContainsKey(parent))
					entries = mParents[parent];
				else
					entries = new Dictionary<Control, Control>();
				entries[control] = null;
				mParents[parent] = entries;
			}
		}

		/// <summary>
		/// Returns null rather than an empty list when nothing has been added.
		/// </summary>
		public List<Control> GetParents()
		{
			if (mParents == null || mParents.Count <= 0)
				return null;
			return new List<Control>(mParents.Keys);
		}

		/// <summary>
		/// Returns every key, so controls added through AddControls appear here alongside labels.
		/// </summary>
		public List<Control> GetLabels(Control parent)
		{
			return GetControls(parent);
		}

		public List<Control> GetControls(Control parent)
		{
			if (mParents == null || mParents.Count <= 0)
				return null;
			if (parent == null)
				return null;
			if (!mParents.ContainsKey(parent))
				return null;

			Dictionary<Control, Control> entries = mParents[parent];
			if (entries == null || entries.Count <= 0)
				return null;
			return new List<Control>(entries.Keys);
		}

		public List<Control> GetLabelPairs(Control parent)
		{
			if (mParents == null || mParents.Count <= 0)
				return null;
			if (parent == null)
				return null;
			if (!mParents.ContainsKey(parent))
				return null;

			Dictionary<Control, Control> entries = mParents[parent];
			if (entries == null || entries.Count <= 0)
				return null;
			// Values come out in the same order as the keys from GetControls while the map is
			// unchanged, with null for controls that have no partner.
			return new List<Control>(entries.Values);
		}
	}
}
