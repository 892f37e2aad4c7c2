/*
 * Raises UI Automation structure and selection events for the connection diagram, either at once
 * or deferred to a later check. Each deferrable event kind has a pending flag behind a property
 * whose setter ignores writes unless an automation client is subscribed and clients are listening,
 * and which requests post-processing when set to true. Each Check method clears its flag, then
 * raises the matching event through AutomationInteropProvider with RaisingAutomationEvent held
 * true for the duration, and swallows any exception. The Issue methods choose between setting the
 * flag and calling Check with immediate set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Interop;

using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
	#region ConnectionDiagram

	internal partial class ConnectionDiagram : AFBaseEventControl, TestConnectionDiagram, IRawElementProviderFragmentRoot, IRawElementProviderFragment, ISelectionProvider
	{
		public delegate void SelectionChangeEventHandler(object sender, SelectionChangeEventArgs e);

		#region Private IAutomationProvider members

		/// <summary>
		/// Raises a ChildrenInvalidated structure change with the diagram as the source.
		/// </summary>
		private void CheckAutomationStructureInvalidatedChange(bool immediate)
		{
			// With immediate false and nothing pending, this returns without raising anything;
			// with immediate true, the event is raised even if nothing is pending.
			if (!AutomationStructureInvalidatedChange && !immediate) return;
			// The flag is cleared before raising, so a failed raise is not retried by a later
			// check.
			AutomationStructureInvalidatedChange = false;
			try
			{
				// A return here still runs the finally block, so RaisingAutomationEvent always
				// ends false.
				if (!this.AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				this.RaisingAutomationEvent = true;
				int[] runtiId = new int[1];
				StructureChangedEventArgs e = new StructureChangedEventArgs(StructureChangeType.ChildrenInvalidated, runtiId);
				AutomationInteropProvider.RaiseStructureChangedEvent(this, e);
			}
			catch (Exception)
			{
				// Eat all exceptions
			}
			finally
			{
				this.RaisingAutomationEvent = false;
			}
		}

		/// <summary>
		/// The deferred path only marks the change as pending, leaving
		/// CheckAutomationStructureReorderedChange to raise ChildrenReordered later.
		/// </summary>
		internal void IssueAutomationStructureReorderedChange(bool immediate)
		{
			if (!immediate) this.AutomationStructureReorderedChange = true;
			else CheckAutomationStructureReorderedChange(true);
		}

		/// <summary>
		/// Writes are dropped while no client is subscribed or listening, so the flag keeps its old
		/// value; setting it to true also calls AutomationSetPostProcessEvent.
		/// </summary>
		protected bool AutomationStructureReorderedChange
		{
			set
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				mAutomationStructureReorderedChange = value;
				if (value) this.AutomationSetPostProcessEvent();
			}
			get
			{
				return mAutomationStructureReorderedChange;
			}
		}

		/// <summary>
		/// Follows the same clear, raise and reset steps as the invalidated check, but reports
		/// ChildrenReordered.
		/// </summary>
		private void CheckAutomationStructureReorderedChange(bool immediate)
		{
			if (!this.AutomationStructureReorderedChange && !immediate) return;
			this.AutomationStructureReorderedChange = false;
			try
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				this.RaisingAutomationEvent = true;
				int[] runtiId = new int[1];
				StructureChangedEventArgs e = new StructureChangedEventArgs(StructureChangeType.ChildrenReordered, runtiId);
				AutomationInteropProvider.RaiseStructureChangedEvent(this, e);
			}
			catch (Exception)
			{
				// Eat all exceptions
			}
			finally
			{
				this.RaisingAutomationEvent = false;
			}
		}

		/// <summary>
		/// Pending flag for ElementSelectedEvent, gated and post-processed like the other pending
		/// flags.
		/// </summary>
		protected bool AutomationSelectionChanged
		{
			set
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				mAutomationSelectionChanged = value;
				if (value) this.AutomationSetPostProcessEvent();
			}
			get
			{
				return mAutomationSelectionChanged;
			}
		}

		internal void IssueAutomationSelectionChanged(bool immediate)
		{
			if (!immediate) this.AutomationSelectionChanged = true;
			else CheckAutomationSelectionChanged(true);
		}

		/// <summary>
		/// Raises ElementSelectedEvent with the diagram itself as the sender, not an individual
		/// item.
		/// </summary>
		private void CheckAutomationSelectionChanged(bool immediate)
		{
			if (!this.AutomationSelectionChanged && !immediate) return;
			this.AutomationSelectionChanged = false;
			try
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				this.RaisingAutomationEvent = true;
				AutomationEventArgs e = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementSelectedEvent);
				AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementSelectedEvent, this, e);
			}
			catch (Exception)
			{
				// Eat all exceptions
			}
			finally
			{
				this.RaisingAutomationEvent = false;
			}
		}

		/// <summary>
		/// Pending flag for ElementAddedToSelectionEvent, with the same gating as the other flags.
		/// </summary>
		protected bool AutomationAddedToSelectionChanged
		{
			set
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				mAutomationAddedToSelectionChanged = value;
				if (value) this.AutomationSetPostProcessEvent();
			}
			get
			{
				return mAutomationAddedToSelectionChanged;
			}
		}

		internal void IssueAutomationAddedToSelectionChanged(bool immediate)
		{
			if (!immediate) this.AutomationAddedToSelectionChanged = true;
			else CheckAutomationAddedToSelectionChanged(true);
		}

		/// <summary>
		/// Raises ElementAddedToSelectionEvent when the flag is pending or immediate is true.
		/// </summary>
		private void CheckAutomationAddedToSelectionChanged(bool immediate)
		{
			if (!this.AutomationAddedToSelectionChanged && !immediate) return;
			this.AutomationAddedToSelectionChanged = false;
			try
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				this.RaisingAutomationEvent = true;
				AutomationEventArgs e = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent);
				AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent, this, e);
			}
			catch (Exception)
			{
				// Eat all exceptions
			}
			finally
			{
				this.RaisingAutomationEvent = false;
			}
		}

		/// <summary>
		/// Pending flag for ElementRemovedFromSelectionEvent, with the same gating as the other
		/// flags.
		/// </summary>
		protected bool AutomationRemovedFromSelectionChanged
		{
			set
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				mAutomationRemovedFromSelectionChanged = value;
				if (value) this.AutomationSetPostProcessEvent();
			}
			get
			{
				return mAutomationRemovedFromSelectionChanged;
			}
		}

		internal void IssueAutomationRemovedFromSelectionChanged(bool immediate)
		{
			if (!immediate) this.AutomationRemovedFromSelectionChanged = true;
			else CheckAutomationRemovedFromSelectionChanged(true);
		}

		/// <summary>
		/// Raises ElementRemovedFromSelectionEvent when the flag is pending or immediate is true.
		/// </summary>
		private void CheckAutomationRemovedFromSelectionChanged(bool immediate)
		{
			if (!this.AutomationRemovedFromSelectionChanged && !immediate) return;
			this.AutomationRemovedFromSelectionChanged = false;
			try
			{
				if (!AutomationClientSubscribed || !AutomationInteropProvider.ClientsAreListening) return;
				this.RaisingAutomationEvent = true;
				AutomationEventArgs e = new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent);
				AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent, this, e);
			}
			catch (Exception)
			{
				// Eat all exceptions
			}
			finally
			{
				this.RaisingAutomationEvent = false;
			}
		}
		#endregion // Private IAutomationProvider members

		/// <summary>
		/// Builds the child controls. The Windows Forms timer ticks every 50 ms into timer_Tick
		/// once it is enabled, and it is not started here. Scroll bar layout comes from resources,
		/// and both bars report through their ValueChanged handlers. The tooltip is owner-drawn by
		/// toolTip_Draw. Layout is resumed without forcing an immediate pass.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConnectionDiagram));
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.hScrollBar = new System.Windows.Forms.HScrollBar();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Interval = 50;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// hScrollBar
			// 
			resources.ApplyResources(this.hScrollBar, "hScrollBar");
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.ValueChanged += new System.EventHandler(this.hScrollBar_ValueChanged);
			// 
			// vScrollBar
			// 
            resources.ApplyResources(this.vScrollBar, "vScrollBar");
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
			// 
			// toolTip
			// 
			this.toolTip.OwnerDraw = true;
			this.toolTip.ShowAlways = true;
			this.toolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.toolTip_Draw);
			// 
            // ConnectionDiagram
            // 
            resources.ApplyResources(this, "$this");
			this.Controls.Add(this.vScrollBar);
			this.Controls.Add(this.hScrollBar);
			this.Name = "ConnectionDiagram";
			this.ResumeLayout(false);

		}
	}
	#endregion // ConnectionDiagram
}
