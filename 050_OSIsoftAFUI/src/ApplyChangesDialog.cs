using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
   /// <summary>
   /// A dialog to request whether to discard changes.
   /// </summary>
   /// <remarks>
   /// We do not expose this class in the public API, so the class is not refined into the OSIsoft.AF.UI.Controls* classes.
   /// </remarks>
   internal class ApplyChangesDialog : AFFormBase
   {
      #region Ctor and Overrides

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      ///   Default constructor for ApplyChangesDialog.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      public ApplyChangesDialog()
      {
         // InitializeComponent runs first so the controls exist before anything else in the
         // constructor can touch them.
         InitializeComponent();
         SetDefaultRegistryKey();
      }

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Called when [load] is called.
      /// </summary>
      /// <param name="e">Contains data about the event.</param>
      // --------------------------------------------------------------------------------------------------------------
      protected override void OnLoad (EventArgs e)
      {
         base.OnLoad (e);
         // This is set after base.OnLoad, so the localization layout pass is requested only once
         // the base load handling has run.
         AdjustControlsForLocalization = true;
      }

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Resizes the controls before the dialog is shown.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      protected override void AdjustTheControlsForLocalization ()
      {
         base.AdjustTheControlsForLocalization ();

         // Initializing blocks re-entry. The layout and width changes below raise OnSizeChanged,
         // which sets AdjustControlsForLocalization again while this pass is still running.
         if (Initializing) return;
         if (!AutoLayoutChildren) return;

         try
         {
            Initializing = true;
            SuspendLayout ();

            // The labels are centred against the current client width. The button row is handled
            // separately because it may need the form to grow.
            DrawingHelper.CenterInWidth (label1, ClientSize.Width);
            DrawingHelper.CenterInWidth (label2, ClientSize.Width);

            Control[] controls = { btnApplyChanges, btnDiscardChanges, btnCancel };

            // Buttons are reordered only when they overlap, for example after localized resources
            // widen them. Otherwise the designer positions are kept.
            if (DrawingHelper.OverlappingHorizontalControlsExist (controls))
            {
               DrawingHelper.EnsureHorizontalOrder (controls, -1, true);
            }

            DrawingHelper.CenterInWidth (controls, ClientSize.Width, true);

            // btnCancel is the last entry in the row, so its right edge past the client width
            // means the centred row does not fit, and the form's minimum width is raised.
            if (btnCancel.Right > ClientSize.Width)
            {
               DrawingHelper.AdjustMinimumWidth (this, controls, null, 
                                                 -1, true);
            }
         }
         catch (Exception)
         {
            // Do Nothing
         }
         finally
         {
            // Layout failures are swallowed above, so this must still resume layout and clear
            // Initializing. Otherwise every later adjustment would return early at the guard.
            ResumeLayout ();
            Initializing = false;
         }
      }

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// The OnSizeChanged event occurs when the Control.Size property value changes, invoking delegates registered 
      /// using OnSizeChanged.
      /// </summary>
      /// <param name="e">An EventArgs that contains the event data.</param>
      // --------------------------------------------------------------------------------------------------------------
      protected override void OnSizeChanged (EventArgs e)
      {
         base.OnSizeChanged (e);
         // Any size change, including one made by the adjustment pass itself, asks for the
         // controls to be laid out again. The Initializing guard returns early if that happens
         // mid-pass.
         AdjustControlsForLocalization = true;
      }

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Adjusts the dialog before showing it.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      protected override void InitializeShowDialog ()
      {
         base.InitializeShowDialog ();

         // A null AFObject closes the prompt with Cancel instead of showing it empty.
         // ApplyChangesResult then keeps its CancelRefresh default.
         if (AFObject != null)
         {
            string name = AFHelper.GetName (AFObject);

            // A null or empty name falls back to the identity string, so the text box still shows
            // something that identifies the object.
            if (String.IsNullOrEmpty (name))
            {
               name = AFHelper.GetIdentityString (AFObject);
            }

            txtAFObject.Text = name;
         }
         else
         {
            DialogResult = DialogResult.Cancel;
         }
      }

      #endregion

      #region Properties & Variables

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Gets or sets the result of the ApplyChanges dialog.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      public AFApplyChangesResult ApplyChangesResult
      {
         get
         {
            return mApplyChangesResult;
         }
         set
         {
            mApplyChangesResult = value;
         }
      }
      /// <summary>
      /// CancelRefresh is the result whenever the dialog closes without Apply or Discard being
      /// clicked, for example through the title bar close button.
      /// </summary>
      protected AFApplyChangesResult mApplyChangesResult =
         AFApplyChangesResult.CancelRefresh;

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Gets or sets the AF object.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      public object AFObject
      {
         get
         {
            return mAFObject;
         }
         set
         {
            mAFObject = value;

            // Read-only state is recomputed only for non-null objects. Assigning null keeps the
            // previous IsSecurityReadOnly value.
            if (value != null)
            {
               IsSecurityReadOnly = AFHelper.IsSecurityReadOnly (value);
            }
         }
      }
      protected object mAFObject;

      #endregion

      #region Button Events

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Processes the Apply Changes button click.
      /// </summary>
      /// <param name="sender">The object that raised the event.</param>
      /// <param name="e">Contains event data.</param>
      // --------------------------------------------------------------------------------------------------------------
      private void btnApplyChanges_Click (object sender, EventArgs e)
      {
         // Apply and Discard both close with DialogResult.OK, so callers must read
         // ApplyChangesResult to tell them apart.
         ApplyChangesResult = AFApplyChangesResult.ApplyChanges;
         DialogResult = DialogResult.OK;
      }

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Processes the Discard Changes button click.
      /// </summary>
      /// <param name="sender">The object that raised the event.</param>
      /// <param name="e">Contains event data.</param>
      // --------------------------------------------------------------------------------------------------------------
      private void btnDiscardChanges_Click (object sender, EventArgs e)
      {
         ApplyChangesResult = AFApplyChangesResult.DiscardChanges;
         DialogResult = DialogResult.OK;
      }

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Processes the Cancel button click.
      /// </summary>
      /// <param name="sender">The object that raised the event.</param>
      /// <param name="e">Contains event data.</param>
      // --------------------------------------------------------------------------------------------------------------
      private void btnCancel_Click (object sender, EventArgs e)
      {
         // Esc also ends up here, because btnCancel is the form's CancelButton.
         ApplyChangesResult = AFApplyChangesResult.CancelRefresh;
         DialogResult = DialogResult.Cancel;
      }

      #endregion

      #region Help

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays help when the user requests help by clicking F1 or by clicking the help toolbar button.
      /// </summary>
      /// <param name="hevent">A <see cref="T:System.Windows.Forms.HelpEventArgs"></see> that contains the event data.</param>
      // --------------------------------------------------------------------------------------------------------------
      protected override void OnHelpRequested (HelpEventArgs hevent)
      {
         base.OnHelpRequested (hevent);

         // Base handling runs first. If another handler has already marked the request handled, no
         // help window is opened.
         if (hevent.Handled == true) { return; }

         AFHelp.ShowHelpTopic ("AF.chm", "GUID-175E649E-5DD5-4C12-B6D5-DDBE6DF87056.html");
         // Marking the request handled stops it from being passed on to the parent control.
         hevent.Handled = true;
      }
      #endregion

      #region Designer generated code

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Releases unmanaged and - optionally - managed resources.
      /// </summary>
      /// <param name="disposing">true to release both managed and unmanaged resources; false to release 
      /// only unmanaged resources.</param>
      // --------------------------------------------------------------------------------------------------------------
      protected override void Dispose (bool disposing)
      {
         // components is never assigned in InitializeComponent, so it can be null here.
         if (disposing && (components != null)) { components.Dispose (); }

         base.Dispose (disposing);
      }

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Call this method from the interior of the constructor to initialize this instance.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      private void InitializeComponent ()
      {
         System.ComponentModel.ComponentResourceManager resources = new
         System.ComponentModel.ComponentResourceManager(typeof(ApplyChangesDialog));
         this.btnCancel = new System.Windows.Forms.Button();
         this.btnDiscardChanges = new System.Windows.Forms.Button();
         this.btnApplyChanges = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.txtAFObject = new System.Windows.Forms.TextBox();
         this.label2 = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // btnCancel
         // 
         resources.ApplyResources(this.btnCancel, "btnCancel");
         // Cancel skips validation, so the user can leave even when another control holds invalid
         // input.
         this.btnCancel.CausesValidation = false;
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.Name = "btnCancel";
         this.btnCancel.UseVisualStyleBackColor = true;
         this.btnCancel.Click += new System.EventHandler (this.btnCancel_Click);
         // 
         // btnDiscardChanges
         // 
         resources.ApplyResources(this.btnDiscardChanges, "btnDiscardChanges");
         this.btnDiscardChanges.Name = "btnDiscardChanges";
         this.btnDiscardChanges.UseVisualStyleBackColor = true;
         this.btnDiscardChanges.Click += new System.EventHandler(this.btnDiscardChanges_Click);
         // 
         // btnApplyChanges
         // 
         resources.ApplyResources(this.btnApplyChanges, "btnApplyChanges");
         this.btnApplyChanges.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnApplyChanges.Name = "btnApplyChanges";
         this.btnApplyChanges.UseVisualStyleBackColor = true;
         this.btnApplyChanges.Click += new System.EventHandler(this.btnApplyChanges_Click);
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // txtAFObject
         // 
         resources.ApplyResources(this.txtAFObject, "txtAFObject");
         this.txtAFObject.Name = "txtAFObject";
         // The object name is for display only and cannot be edited.
         this.txtAFObject.ReadOnly = true;
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // ApplyChangesDialog
         // 
         this.AcceptButton = this.btnApplyChanges;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.btnCancel;
         this.Controls.Add(this.label2);
         this.Controls.Add(this.txtAFObject);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.btnApplyChanges);
         this.Controls.Add(this.btnCancel);
         this.Controls.Add(this.btnDiscardChanges);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "ApplyChangesDialog";
         this.ShowIcon = false;
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      // ReSharper disable FieldCanBeMadeReadOnly.Local
      private Button btnCancel;
      private Button btnDiscardChanges;
      private Button btnApplyChanges;
      private IContainer components;
      private Label label1;
      private TextBox txtAFObject;
      private Label label2;
      // ReSharper restore FieldCanBeMadeReadOnly.Local
      #endregion

   }
}
