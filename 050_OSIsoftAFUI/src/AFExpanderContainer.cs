/*
 * Stacks two expander panels vertically with a splitter between them and lays them out by which
 * panels are expanded. The constructor builds the children through InitializeComponent, derives
 * the container's minimum size from them, and sets their border flags. Expansion changes, resizes,
 * becoming visible and splitter moves do not lay out directly; they set GeneralWorkRequired, and
 * the placement itself is done in DoGeneralWork from the current client size and splitter
 * position. Splitter moves and resizes clamp the splitter so that each panel keeps at least its
 * GetMinimumSize height.
 */
using OSIsoft.AF.UI.Designers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace OSIsoft.AF.UI
{
	[Designer(typeof(AFExpanderContainerDesigner))]
	public class AFExpanderContainer : AFBaseUserControl
	{
		private IContainer components;

		private AFExpanderControl afExpanderControl1;

		private AFExpanderControl afExpanderControl2;

		private AFSplitter afSplitter;

		/// <summary>
		/// Visibility is Content, so the designer serializes the inner panel's settings rather than
		/// replacing the instance.
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AFExpanderControl ExpanderControl1 => afExpanderControl1;

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AFExpanderControl ExpanderControl2 => afExpanderControl2;

		public AFExpanderContainer()
		{
			InitializeComponent();
			// Must run after InitializeComponent, because it reads the children's minimum sizes
			// and the splitter height.
			SetMinimumSize();
			// Each repaint of the top panel runs the base class's post-process step.
			afExpanderControl1.Paint += afExpanderControl1_Paint;
			// These override the FixedSingle borders set in InitializeComponent; only the top
			// panel skips its bottom header border.
			afExpanderControl1.BorderStyle = BorderStyle.None;
			afExpanderControl2.BorderStyle = BorderStyle.None;
			afExpanderControl1.DrawVerticalHeaderBorders = true;
			afExpanderControl1.DoNotDrawBottomHeaderBorder = true;
			afExpanderControl2.DrawVerticalHeaderBorders = true;
		}

		private void SetMinimumSize()
		{
			// Width is the wider panel minimum and height is both panel minimums plus the
			// splitter; minimums of 100x40 and 80x50 with a 6-pixel splitter give 100x96.
			int width = Math.Max(afExpanderControl1.MinimumSize.Width, afExpanderControl2.MinimumSize.Width);
			int height = afExpanderControl1.MinimumSize.Height + afExpanderControl2.MinimumSize.Height + afSplitter.Height;
			base.MinimumSize = new Size(width, height);
		}

		private void afExpanderControl1_Paint(object sender, PaintEventArgs e)
		{
			ExecutePostProcessEvent();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (base.Visible)
			{
				GeneralWorkRequired = true;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Anchored left and right only, so widths follow the container while vertical position
			// and height are left to DoGeneralWork.
			afExpanderControl1.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			afExpanderControl2.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
		}

		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();
			try
			{
				// Read before the branches, because the collapsed-bottom case reserves the
				// splitter's height even though it hides the splitter.
				int height = afSplitter.Height;
				if (!afExpanderControl1.Expanded && !afExpanderControl2.Expanded)
				{
					afSplitter.Visible = false;
					afExpanderControl1.Location = new Point(0, 0);
					afExpanderControl2.Location = new Point(0, afExpanderControl1.CollapsedHeight + 1);
				}
				else if (!afExpanderControl2.Expanded)
				{
					afSplitter.Visible = false;
					// Top panel fills what is left above the collapsed bottom header; with client
					// height 300, splitter 6 and collapsed height 25 it gets 269, and the bottom
					// panel starts at 270.
					int firstPanelHeight = Math.Max(0, base.ClientSize.Height - height - afExpanderControl2.CollapsedHeight);
					afExpanderControl1.Height = firstPanelHeight;
					afExpanderControl1.Location = new Point(0, 0);
					afExpanderControl2.Location = new Point(0, afExpanderControl1.Bottom + 1);
				}
				else if (!afExpanderControl1.Expanded)
				{
					afSplitter.Visible = false;
					afExpanderControl1.Location = new Point(0, 0);
					afExpanderControl2.Location = new Point(0, afExpanderControl1.CollapsedHeight + 1);
					// Bottom panel fills from just below the collapsed top header to the client
					// bottom, never going negative.
					afExpanderControl2.Height = Math.Max(0, base.ClientSize.Height - afExpanderControl2.Top);
				}
				else
				{
					afSplitter.Visible = true;
					afExpanderControl1.Location = new Point(0, 0);
					// Both expanded: the splitter position alone divides the space; with client
					// height 300, splitter top 120 and height 6, the top panel spans 0 to 120 and
					// the bottom starts at 126 with height 174.
					afExpanderControl1.Height = afSplitter.Top;
					afExpanderControl2.Location = new Point(0, afSplitter.Bottom);
					afExpanderControl2.Height = base.ClientSize.Height - afSplitter.Top - afSplitter.Height;
				}
				afExpanderControl1.Width = base.ClientSize.Width;
				afExpanderControl2.Width = base.ClientSize.Width;
				afSplitter.Width = base.ClientSize.Width;
			}
			catch (Exception)
			{
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (afSplitter.Visible)
			{
				// Both panels' minimums are enforced on resize; the top panel's takes precedence.
				int height = afExpanderControl1.GetMinimumSize().Height;
				// Lowest splitter top that still leaves the bottom panel its minimum; client 300,
				// bottom minimum 50 and splitter 6 give 244.
				int maxSplitterTop = base.ClientSize.Height - afExpanderControl2.GetMinimumSize().Height - afSplitter.Height;
				if (afSplitter.Top > maxSplitterTop)
				{
					afSplitter.Location = new Point(0, maxSplitterTop);
				}
				if (afSplitter.Top < height)
				{
					afSplitter.Location = new Point(0, height);
				}
			}
			GeneralWorkRequired = true;
		}

		private void afExpanderControl1_ExpansionChanged(object sender, AFExpanderControl.ExpansionEventArgs e)
		{
			GeneralWorkRequired = true;
		}

		private void afExpanderControl2_ExpansionChanged(object sender, AFExpanderControl.ExpansionEventArgs e)
		{
			GeneralWorkRequired = true;
		}

		/// <summary>
		/// A drop above the top panel's bottom edge is treated as moving up and clamped to the top
		/// panel's minimum; otherwise it is clamped so the bottom panel keeps its minimum.
		/// </summary>
		private void afSplitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			Size minimumSize = afExpanderControl1.GetMinimumSize();
			Size minimumSize2 = afExpanderControl2.GetMinimumSize();
			if (e.SplitY < afExpanderControl1.Bottom)
			{
				int val = e.SplitY;
				if (val < minimumSize.Height)
				{
					val = minimumSize.Height;
				}
				afSplitter.Location = new Point(0, val);
			}
			else
			{
				int val2 = e.SplitY;
				// With client height 300, bottom minimum 50 and splitter 6, a drop at 260 leaves
				// only 34, so the splitter is placed at 244.
				if (base.ClientSize.Height - val2 - afSplitter.Height < minimumSize2.Height)
				{
					val2 = base.ClientSize.Height - minimumSize2.Height - afSplitter.Height;
				}
				afSplitter.Location = new Point(0, val2);
			}
			GeneralWorkRequired = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the two panels and the splitter, applies their resources, and wires
		/// ExpansionChanged and SplitterMoved to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AFExpanderContainer));
			afExpanderControl1 = new OSIsoft.AF.UI.AFExpanderControl();
			afExpanderControl2 = new OSIsoft.AF.UI.AFExpanderControl();
			afSplitter = new OSIsoft.AF.UI.AFSplitter();
			base.SuspendLayout();
			afExpanderControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			afExpanderControl1.Expanded = true;
			afExpanderControl1.ExpanderToolTipText = null;
			resources.ApplyResources(afExpanderControl1, "afExpanderControl1");
			afExpanderControl1.Name = "afExpanderControl1";
			afExpanderControl1.Panel.Location = (System.Drawing.Point)resources.GetObject("afExpanderControl1.Panel.Location");
			afExpanderControl1.Panel.Margin = (System.Windows.Forms.Padding)resources.GetObject("afExpanderControl1.Panel.Margin");
			afExpanderControl1.Panel.Name = "Panel";
			afExpanderControl1.Panel.Size = (System.Drawing.Size)resources.GetObject("afExpanderControl1.Panel.Size");
			afExpanderControl1.Panel.TabIndex = (int)resources.GetObject("afExpanderControl1.Panel.TabIndex");
			afExpanderControl1.ExpansionChanged += new System.EventHandler<OSIsoft.AF.UI.AFExpanderControl.ExpansionEventArgs>(afExpanderControl1_ExpansionChanged);
			resources.ApplyResources(afExpanderControl2, "afExpanderControl2");
			afExpanderControl2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			afExpanderControl2.Expanded = true;
			afExpanderControl2.ExpanderToolTipText = null;
			afExpanderControl2.Name = "afExpanderControl2";
			afExpanderControl2.Panel.Location = (System.Drawing.Point)resources.GetObject("afExpanderControl2.Panel.Location");
			afExpanderControl2.Panel.Margin = (System.Windows.Forms.Padding)resources.GetObject("afExpanderControl2.Panel.Margin");
			afExpanderControl2.Panel.Name = "Panel";
			afExpanderControl2.Panel.Size = (System.Drawing.Size)resources.GetObject("afExpanderControl2.Panel.Size");
			afExpanderControl2.Panel.TabIndex = (int)resources.GetObject("afExpanderControl2.Panel.TabIndex");
			afExpanderControl2.ExpansionChanged += new System.EventHandler<OSIsoft.AF.UI.AFExpanderControl.ExpansionEventArgs>(afExpanderControl2_ExpansionChanged);
			resources.ApplyResources(afSplitter, "afSplitter");
			afSplitter.MinimumSize = new System.Drawing.Size(2, 6);
			afSplitter.Name = "afSplitter";
			afSplitter.SplitterMoved += new System.EventHandler<System.Windows.Forms.SplitterEventArgs>(afSplitter_SplitterMoved);
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(afSplitter);
			base.Controls.Add(afExpanderControl2);
			base.Controls.Add(afExpanderControl1);
			base.Name = "AFExpanderContainer";
			base.ResumeLayout(false);
		}
	}
}
