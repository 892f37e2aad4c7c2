/*
 * A modal WinForms dialog that adds existing event frames in one of two modes. Given a collection,
 * it adds them to that collection under its parent with a chosen reference type. Given only a
 * database, it marks them as root event frames. Picks come from the single-select find control or
 * from a search that queues them in mEventFramesToAdd. Each pick rebuilds the reference-type combo
 * to the types allowed for the parent and the picks, and SetOKState enables OK only when there is
 * something valid to add. On OK the chosen type is applied and changes are committed through
 * ApplyChanges. When the dialog ends, the selected type is persisted so a later dialog opened
 * without a type can restore it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
  internal class AddEventFrameDialog : AFFormBase
  {
    private const string kReferenceType = "ReferenceType";
    private const string kRegistryLocation = "AddEventFrame";
    /// <summary>
    /// Target collection, set only by the collection constructor. When it is null, every method
    /// switches to root mode, which works from mDatabase and IsRoot instead.
    /// </summary>
    private AFEventFrames mEventFrames;
    /// <summary>
    /// Frames queued by searches; it grows across repeated searches and is never cleared.
    /// AddEventFrame keeps it free of duplicates, of the parent and of existing members in
    /// collection mode, and of frames that are already roots in root mode.
    /// </summary>
    private IList<AFEventFrame> mEventFramesToAdd = (IList<AFEventFrame>) new List<AFEventFrame>();
    /// <summary>
    /// The single-mode frame for which the combo was last rebuilt, so SetOKState can skip
    /// rebuilding when the same frame is reported again.
    /// </summary>
    private AFEventFrame mLastSingleEventFrame;
    private AFEventFrame mParentEventFrame;
    /// <summary>
    /// Reference type passed in or restored; the constructors pass it to the combo as its initial
    /// default, while OK reads the combo itself.
    /// </summary>
    private AFReferenceType mAFReferenceType;
    /// <summary>
    /// Set only by the database constructor; several guards test it, together with mEventFrames, to
    /// decide whether the dialog can act at all.
    /// </summary>
    private AFDatabase mDatabase;
    /// <summary>
    /// Last criteria the user confirmed in the find dialog; they are also saved under the
    /// "AddEventFrame" key for the next search.
    /// </summary>
    private AFEventFrameCriteria mAFEventFrameCriteria;
    private IContainer components;
    private Button btnOK;
    private Button btnCancel;
    private Label label3;
    private AFComboBox comboReferenceTypes;
    private Button btnFindEventFrames;
    private Label label1;
    private Label label4;
    private TextBox txtParent;
    private TextBox txtEventFrameNames;
    private AFEventFrameFindCtrl txtEventFrameSingleSelect;
    private GroupBox groupBox1;
    private RadioButton radioMultiple;
    private RadioButton radioSingle;

    /// <summary>
    /// Collection-mode constructor. When the collection or its database is not valid, nothing is
    /// populated, mEventFrames stays null and OK stays disabled.
    /// </summary>
    public AddEventFrameDialog(AFEventFrames eventFrames, AFReferenceType referenceType)
    {
      try {
        this.InitializeComponent();
        if (AFFormBase.AFValid(eventFrames) && AFFormBase.AFValid(eventFrames.Database))
        {
          this.AFReferenceType = referenceType;
          if (this.AFReferenceType == (AFReferenceType)null)
            this.AFReferenceType = referenceType = this.GetLastReferenceType(eventFrames.Database);
          this.txtEventFrameSingleSelect.Database = eventFrames.Database;
          this.mEventFrames = eventFrames;
          this.btnFindEventFrames.ImageList = AFImageList.ImageListSmallButton;
          this.btnFindEventFrames.ImageIndex = (int)AFImageList.SmallButtonIndex.Search;
          this.BuildReferenceTypeCombo(eventFrames.Database.ReferenceTypes, referenceType);
          // The collection's parent feeds the Database property and the allowed-type lookup in
          // RebuildReferenceTypes.
          this.ParentEventFrame = eventFrames.Parent;
          this.txtParent.Text = AFHelper.GetName(this.ParentEventFrame);
        }
        // OK starts disabled; only SetOKState enables it, after a valid pick.
        this.btnOK.Enabled = false;
        this.SetDefaultRegistryKey();
        // label1 takes label4's text and left edge in this mode; the database constructor leaves
        // both labels as designed.
        this.label1.Left = this.label4.Left;
        this.label1.Text = this.label4.Text;
      }
      catch (Exception ex)
      {
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
    }

    /// <summary>
    /// Root-mode constructor: with no parent, the type is fixed to the database's standard
    /// parent-child type and the combo is disabled, although later rebuilds may still change its
    /// items.
    /// </summary>
    public AddEventFrameDialog(AFDatabase database)
    {
      try {
        this.InitializeComponent();
        if (AFFormBase.AFValid(database))
        {
          this.mDatabase = database;
          this.AFReferenceType = AFHelper.StandardParentChild(database);
          this.txtEventFrameSingleSelect.Database = database;
          this.mEventFrames = null;
          this.btnFindEventFrames.ImageList = AFImageList.ImageListSmallButton;
          this.btnFindEventFrames.ImageIndex = (int)AFImageList.SmallButtonIndex.Search;
          this.BuildReferenceTypeCombo(database.ReferenceTypes, this.AFReferenceType);
          this.comboReferenceTypes.Enabled = false;
          this.ParentEventFrame = null;
          this.txtParent.Text = AFHelper.GetName(this.ParentEventFrame);
        }
        this.btnOK.Enabled = false;
        this.SetDefaultRegistryKey();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Refills the combo, sorted, with the valid types in the list, then picks the default. An
    /// invalid default becomes the standard parent-child type; a valid default that is missing from
    /// the list becomes the weak-reference type when the collection has a parent. A null or empty
    /// list leaves the combo empty with nothing selected.
    /// </summary>
    private void BuildReferenceTypeCombo(IAFList referenceTypes, AFReferenceType defaultReferenceType)
    {
      // WinForms refuses changes to Items while a DataSource is bound, so the binding is dropped
      // before clearing.
      this.comboReferenceTypes.DataSource = null;
      this.comboReferenceTypes.Items.Clear();
      if (referenceTypes == null || referenceTypes.Count <= 0)
        return;
      this.comboReferenceTypes.Sorted = true;
      foreach (AFReferenceType referenceType in (System.Collections.IEnumerable) referenceTypes)
      {
        if (AFFormBase.AFValid(referenceType))
          this.comboReferenceTypes.Items.Add(referenceType);
      }
      // The database comes from the collection first, otherwise from Database, which is the
      // parent's database or mDatabase.
      AFDatabase afDatabase = this.mEventFrames != null ? this.mEventFrames.Database : this.Database;
      if (!AFFormBase.AFValid(defaultReferenceType))
      {
        if (afDatabase != (AFDatabase)null)
          defaultReferenceType = AFHelper.StandardParentChild(afDatabase);
      }
      else if (this.mEventFrames != null && this.mEventFrames.Parent != null && afDatabase != (AFDatabase)null && !this.comboReferenceTypes.Items.Contains(defaultReferenceType))
        defaultReferenceType = AFHelper.StandardWeakReference(afDatabase);
      if (defaultReferenceType != (AFReferenceType)null)
        this.comboReferenceTypes.AFSelection = defaultReferenceType;
      // If the requested default is not in the list (for example, filtered out), the combo falls
      // back to the weak-reference type under a parent, or else to the first sorted item, so a
      // type is always selected when any exist.
      if (this.comboReferenceTypes.AFSelection == null && this.comboReferenceTypes.Items.Count > 0)
        this.comboReferenceTypes.SelectedIndex = 0;
    }

    /// <summary>
    /// Asks ChooseReferenceTypeDialog which types may link the parent to these frames, plus a
    /// recommended one, and rebuilds the combo with the recommendation as default. Null or empty
    /// input, or a null answer, leaves the combo untouched. In root mode the parent passed is null.
    /// </summary>
    private void RebuildReferenceTypes(List<AFEventFrame> baseEventFrames)
    {
      if (baseEventFrames == null || baseEventFrames.Count <= 0)
        return;
      AFReferenceType recommendedReferenceType = null;
      IAFList allowedReferenceTypes = ChooseReferenceTypeDialog.GetAllowedReferenceTypes((AFBaseElement) this.ParentEventFrame, (IList<AFEventFrame>) baseEventFrames, out recommendedReferenceType);
      if (allowedReferenceTypes == null)
        return;
      this.BuildReferenceTypeCombo(allowedReferenceTypes, recommendedReferenceType);
    }

    protected AFEventFrame ParentEventFrame
    {
      get
      {
        return this.mParentEventFrame;
      }
      set
      {
        this.mParentEventFrame = value;
      }
    }

    protected AFReferenceType AFReferenceType
    {
      get
      {
        return this.mAFReferenceType;
      }
      set
      {
        this.mAFReferenceType = value;
      }
    }

    /// <summary>
    /// Resolution order is the parent's database, then the collection's, then mDatabase; null when
    /// none is set.
    /// </summary>
    protected AFDatabase Database
    {
      get
      {
        if (this.ParentEventFrame != (AFEventFrame)null)
          return this.ParentEventFrame.Database;
        if (this.mEventFrames != null)
          return this.mEventFrames.Database;
        return this.mDatabase;
      }
    }

    private AFReferenceType GetLastReferenceType(AFDatabase database)
    {
      // The cast yields null when the restored object is not a reference type, and the caller then
      // falls back to the standard parent-child type.
      return UserSettings.RestoreAFObject(this.RegistryKey, "ReferenceType", database) as AFReferenceType;
    }

    private void SaveLastReferenceType(AFReferenceType referenceType)
    {
      if (referenceType != (AFReferenceType)null)
        UserSettings.PersistAFObject(this.RegistryKey, "ReferenceType", referenceType);
    }

    /// <summary>
    /// Before the designer components are disposed, the search button is unhooked from the shared
    /// small-button image list assigned in the constructors.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.btnFindEventFrames != null)
          this.btnFindEventFrames.ImageList = null;
        if (this.components != null)
          this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Applies the queued frames. In collection mode it adds those not already members, using the
    /// given type. In root mode it sets IsRoot. A failure on one frame is shown and the loop moves
    /// on to the rest.
    /// </summary>
    private void AddEventFrames(AFReferenceType referenceType)
    {
      // && binds tighter than ||, so this returns when there is neither collection nor database,
      // or when the queue is empty.
      if (this.mEventFrames == null && this.Database == (AFDatabase)null || (this.mEventFramesToAdd == null || this.mEventFramesToAdd.Count <= 0))
        return;
      bool dontShowAgain = false;
      foreach (AFEventFrame afEventFrame in (IEnumerable<AFEventFrame>) this.mEventFramesToAdd)
      {
        if (this.mEventFrames != null)
        {
          if (!((AFCollection<AFEventFrame>) this.mEventFrames).Contains(afEventFrame))
          {
            try
            {
              this.mEventFrames.Add(afEventFrame, referenceType);
            }
            catch (Exception ex)
            {
              this.DisplayErrorMessage(this.Text, ex);
            }
          }
        }
        else if (this.Database != (AFDatabase)null)
        {
          try
          {
            if (!afEventFrame.IsRoot)
              afEventFrame.IsRoot = true;
          }
          catch (Exception ex)
          {
            this.DisplayErrorMessage(this.Text, ex);
          }
        }
        else if (!dontShowAgain)
        {
          ContinueMessageBox continueMessageBox = new ContinueMessageBox();
          try
          {
            continueMessageBox.Title = AFMenu.GetMenuText(AFMenu.MenuCommand.AddEventFrame, true);
            continueMessageBox.Message = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_EventFrameAlreadyInCollection, afEventFrame.Name);
            continueMessageBox.ContinueCheckBoxText = OSIsoft.AF.UI.Properties.Resources.Q_DontShowDialogAgain;
            continueMessageBox.PlayAlert = true;
            if (continueMessageBox.ShowDialog(this) == DialogResult.Cancel)
              break;
            dontShowAgain = continueMessageBox.ContinueCheckBoxChecked;
          }
          finally
          {
            if (continueMessageBox != null)
            {
              continueMessageBox.Dispose();
              continueMessageBox = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles OK: stores the combo's type as the AFOperations default and adds the queue or the
    /// single pick. It then commits, through one ApplyChanges on the parent when there is one, or
    /// otherwise ApplyChanges on each picked frame.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
      if (!AFFormBase.AFValid(this.mEventFrames) && this.mDatabase == (AFDatabase)null)
        return;
      try {
        AFReferenceType referenceType = this.CurrentReferenceType;
        // The choice is stored in AFOperations.DefaultEventFrameReferenceType as well as used for
        // this add.
        AFOperations.DefaultEventFrameReferenceType = referenceType;
        if (this.radioMultiple.Checked)
        {
          this.Cursor = Cursors.WaitCursor;
          this.AddEventFrames(referenceType);
        }
        else if (this.txtEventFrameSingleSelect.AFEventFrame != (AFEventFrame)null)
        {
          try
          {
            if (this.mEventFrames != null)
              this.mEventFrames.Add(this.txtEventFrameSingleSelect.AFEventFrame, referenceType);
            else if (!this.txtEventFrameSingleSelect.AFEventFrame.IsRoot)
              this.txtEventFrameSingleSelect.AFEventFrame.IsRoot = true;
          }
          catch (Exception ex)
          {
            this.DisplayErrorMessage(this.Text, ex);
          }
        }
        else
        {
          this.DisplayErrorMessage(this.Text, OSIsoft.AF.UI.Properties.Resources.ERR_EventFrameCannotBeEmpty);
          // Setting None cancels the close that btnOK's DialogResult of OK would otherwise cause,
          // so the user can still pick a frame.
          this.DialogResult = DialogResult.None;
        }
        // Under a parent, a single ApplyChanges on the parent commits the new members.
        if (this.mEventFrames != null && this.mEventFrames.Parent != null)
        {
          this.mEventFrames.Parent.ApplyChanges();
        }
        else {
          try
          {
            if (this.radioMultiple.Checked)
            {
              foreach (AFEventFrame afEventFrame in (IEnumerable<AFEventFrame>) this.mEventFramesToAdd)
              {
                if (AFFormBase.AFValid(afEventFrame))
                  afEventFrame.ApplyChanges();
              }
            }
            else if (this.txtEventFrameSingleSelect.AFEventFrame != (AFEventFrame)null)
              this.txtEventFrameSingleSelect.AFEventFrame.ApplyChanges();
          }
          catch (Exception ex)
          {
            this.DisplayErrorMessage(ex);
          }
        }
      }
      finally
      {
        // Restores the cursor that multiple mode set to waiting, even when an add or commit
        // throws.
        this.Cursor = Cursors.Default;
      }
    }

    protected AFEventFrameCriteria AFEventFrameCriteria
    {
      get
      {
        return this.mAFEventFrameCriteria;
      }
      set
      {
        this.mAFEventFrameCriteria = value;
      }
    }

    /// <summary>
    /// Switches to multiple mode and opens the find dialog with criteria restored from the
    /// "AddEventFrame" key, then filters what it returns. In collection mode the parent is refused
    /// and existing members raise a warning; in root mode existing roots raise the warning. The
    /// warning's Cancel stops the remaining results, Continue skips that frame, and its check box
    /// silences further warnings. Afterwards the button text, name list, combo and OK state are
    /// refreshed from the whole queue.
    /// </summary>
    private void btnFindEventFrames_Click(object sender, EventArgs e)
    {
      if (!AFFormBase.AFValid(this.mEventFrames) && this.mDatabase == (AFDatabase)null)
        return;
      try {
        this.Cursor = Cursors.WaitCursor;
        // Checking the radio raises radioMultiple_CheckedChanged, which clears
        // LastSingleEventFrame and reruns SetOKState.
        if (!this.radioMultiple.Checked)
          this.radioMultiple.Checked = true;
        AFEventFrameCriteria criteria = new AFEventFrameCriteria(this.Database, true);
        criteria.RestoreCriteria("AddEventFrame");
        AFNamedCollectionList<AFEventFrame> eventFrames = (AFNamedCollectionList<AFEventFrame>) null;
        if (AFOperations.FindEventFrames((IWin32Window) this, this.Database, ref criteria, true, true, false, false, out eventFrames, false, false, (string) null, (string) null, true, false, false, false) == DialogResult.OK)
        {
          if (criteria != null)
          {
            this.AFEventFrameCriteria = criteria;
            this.AFEventFrameCriteria.SaveCriteria("AddEventFrame");
          }
          if (eventFrames == null)
            return;
          bool dontShowAgain = false;
          List<AFEventFrame> baseEventFrames = new List<AFEventFrame>();
          foreach (AFEventFrame afEventFrame in (AFCollection<AFEventFrame>) eventFrames)
          {
            if (AFFormBase.AFValid(afEventFrame))
            {
              if (this.mEventFrames != null)
              {
                if (afEventFrame == this.mEventFrames.Parent)
                {
                  this.DisplaySelfReferentialError();
                }
                else
                {
                  // After the user suppresses the warning, members reach AddEventFrame, which
                  // drops them without a message.
                  if (!dontShowAgain && ((AFCollection<AFEventFrame>) this.mEventFrames).Contains(afEventFrame))
                  {
                    ContinueMessageBox continueMessageBox = new ContinueMessageBox();
                    try
                    {
                      continueMessageBox.Title = AFMenu.GetMenuText(AFMenu.MenuCommand.AddEventFrame, true);
                      continueMessageBox.Message = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_EventFrameAlreadyInCollection, afEventFrame.Name);
                      continueMessageBox.ContinueCheckBoxText = OSIsoft.AF.UI.Properties.Resources.Q_DontShowDialogAgain;
                      continueMessageBox.PlayAlert = true;
                      // Cancel leaves the foreach; frames queued earlier in the loop stay queued,
                      // and the summary below still runs.
                      if (continueMessageBox.ShowDialog(this) == DialogResult.Cancel)
                        break;
                      dontShowAgain = continueMessageBox.ContinueCheckBoxChecked;
                      continue;
                    }
                    finally
                    {
                      continueMessageBox?.Dispose();
                    }
                  }
                  this.AddEventFrame(afEventFrame);
                  baseEventFrames.Add(afEventFrame);
                }
              }
              else if (this.Database != (AFDatabase)null)
              {
                if (!dontShowAgain && afEventFrame.IsRoot)
                {
                  ContinueMessageBox continueMessageBox = new ContinueMessageBox();
                  try
                  {
                    continueMessageBox.Title = AFMenu.GetMenuText(AFMenu.MenuCommand.AddEventFrame, true);
                    continueMessageBox.Message = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_EventFrameAlreadyInCollection, afEventFrame.Name);
                    continueMessageBox.ContinueCheckBoxText = OSIsoft.AF.UI.Properties.Resources.Q_DontShowDialogAgain;
                    continueMessageBox.PlayAlert = true;
                    if (continueMessageBox.ShowDialog(this) == DialogResult.Cancel)
                      break;
                    dontShowAgain = continueMessageBox.ContinueCheckBoxChecked;
                    continue;
                  }
                  finally
                  {
                    continueMessageBox?.Dispose();
                  }
                }
                this.AddEventFrame(afEventFrame);
                baseEventFrames.Add(afEventFrame);
              }
            }
          }
          // The count covers the whole queue, including earlier searches: a search adding 2 frames
          // and then one adding 3 shows 5.
          this.btnFindEventFrames.Text = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.MSG_EventFramesSelected, this.mEventFramesToAdd.Count);
          this.DisplayEventFrames();
          // The combo is rebuilt from every valid queued frame, not only this search's results.
          this.RebuildReferenceTypes(this.GetBaseEventFrames());
          this.SetOKState();
        }
      }
      catch (Exception ex)
      {
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Typing in the single-select control switches to single mode, and OK state is recomputed even
    /// if that switch throws.
    /// </summary>
    private void txtEventFrameSingleSelect_TextChanged(object sender, EventArgs e)
    {
      try {
        if (!this.radioSingle.Checked)
          this.radioSingle.Checked = true;
      }
      catch (Exception ex)
      {
      }
      finally
      {
        this.SetOKState();
      }
    }

    protected AFEventFrame LastSingleEventFrame
    {
      get
      {
        return this.mLastSingleEventFrame;
      }
      set
      {
        this.mLastSingleEventFrame = value;
      }
    }

    /// <summary>
    /// Single mode enables OK only when the control's resolved frame name matches the typed text,
    /// ignoring case under the current culture. Typing "batch1" for frame "Batch1" enables it, but
    /// editing the text to "Batch" while the frame is still "Batch1" disables it. The combo is
    /// rebuilt only when the frame changes. Multiple mode enables OK for a non-empty queue and
    /// rebuilds the combo on every call.
    /// </summary>
    private void SetOKState()
    {
      if (this.mEventFrames == null && this.mDatabase == (AFDatabase)null)
      {
        this.btnOK.Enabled = false;
      }
      else
      {
        if (this.radioSingle.Checked)
        {
          AFEventFrame afEventFrame = this.txtEventFrameSingleSelect.AFEventFrame;
          this.btnOK.Enabled = afEventFrame != (AFEventFrame)null && string.Equals(this.txtEventFrameSingleSelect.EventFrameNameInText(), afEventFrame.Name, StringComparison.CurrentCultureIgnoreCase);
          if (afEventFrame != (AFEventFrame)null && afEventFrame != this.LastSingleEventFrame)
          {
            this.LastSingleEventFrame = afEventFrame;
            List<AFEventFrame> baseEventFrames = new List<AFEventFrame>();
            baseEventFrames.Add(afEventFrame);
            this.RebuildReferenceTypes(baseEventFrames);
          }
        }
        else
        {
          this.btnOK.Enabled = this.mEventFramesToAdd != null && this.mEventFramesToAdd.Count > 0;
          this.RebuildReferenceTypes(this.GetBaseEventFrames());
        }
      }
    }

    private void DisplaySelfReferentialError()
    {
      string menuText = AFMenu.GetMenuText(AFMenu.MenuCommand.AddEventFrame, true);
      MessageBox.Show(this, OSIsoft.AF.UI.Properties.Resources.MSG_CannotAddSelfReferentialObject, menuText);
    }

    /// <summary>
    /// Queues one frame after the mode-specific checks; a second pick of the same frame is ignored.
    /// The list is recreated if it has been set to null.
    /// </summary>
    private void AddEventFrame(AFEventFrame eventFrame)
    {
      if (!AFFormBase.AFValid(this.mEventFrames) && this.mDatabase == (AFDatabase)null)
        return;
      if (this.mEventFrames != null)
      {
        if (this.mEventFramesToAdd == null)
          this.mEventFramesToAdd = (IList<AFEventFrame>) new List<AFEventFrame>();
        if (eventFrame == this.mEventFrames.Parent || ((AFCollection<AFEventFrame>) this.mEventFrames).Contains(eventFrame) || this.mEventFramesToAdd.Contains(eventFrame))
          return;
        this.mEventFramesToAdd.Add(eventFrame);
      }
      else
      {
        // Without a collection, a frame that is not yet a root and not yet queued is queued. OK
        // later marks it as a root and commits this through ApplyChanges.
        if (eventFrame.IsRoot || this.mEventFramesToAdd.Contains(eventFrame))
          return;
        this.mEventFramesToAdd.Add(eventFrame);
      }
    }

    /// <summary>
    /// Returns null for an empty queue, which makes RebuildReferenceTypes leave the combo alone;
    /// otherwise it returns a new list holding only the valid queued frames.
    /// </summary>
    private List<AFEventFrame> GetBaseEventFrames()
    {
      if (this.mEventFramesToAdd == null || this.mEventFramesToAdd.Count <= 0)
        return (List<AFEventFrame>) null;
      List<AFEventFrame> afEventFrameList = new List<AFEventFrame>();
      foreach (AFEventFrame afEventFrame in (IEnumerable<AFEventFrame>) this.mEventFramesToAdd)
      {
        if (AFFormBase.AFValid(afEventFrame))
          afEventFrameList.Add(afEventFrame);
      }
      return afEventFrameList;
    }

    /// <summary>
    /// Joins the queued names with the separator placed only between names, so names A, B and C
    /// give "A", separator, "B", separator, "C".
    /// </summary>
    private void DisplayEventFrames()
    {
      if (this.mEventFramesToAdd == null)
        return;
      try {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (AFEventFrame afEventFrame in (IEnumerable<AFEventFrame>) this.mEventFramesToAdd)
        {
          if (stringBuilder.Length > 0)
            stringBuilder.Append(OSIsoft.AF.UI.Properties.NonTranslatable.LABEL_SemicolonSeparator);
          stringBuilder.Append(afEventFrame.Name);
        }
        this.txtEventFrameNames.Text = stringBuilder.ToString();
      }
      catch (Exception ex)
      {
      }
    }

    private void DisplayAlreadyPresentError(AFEventFrame eventFrame)
    {
      if (eventFrame == (AFEventFrame)null)
        return;
      this.DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.AddEventFrame, true), string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_EventFrameAlreadyInCollection, eventFrame.Name));
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this returns for no frame, or for a root frame in
    /// root mode, or for a root frame that is the parent or already a member. Otherwise, for
    /// example for any non-root frame, it recomputes OK state.
    /// </summary>
    private void txtEventFrameSingleSelect_AFEventFrameUpdated(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!AFFormBase.AFValid(this.mEventFrames) && this.mDatabase == (AFDatabase)null)
        return;
      AFEventFrame afEventFrame = this.txtEventFrameSingleSelect.AFEventFrame;
      if (afEventFrame == (AFEventFrame)null || (this.mEventFrames == null || afEventFrame == this.mEventFrames.Parent || ((AFCollection<AFEventFrame>) this.mEventFrames).Contains(afEventFrame)) && afEventFrame.IsRoot)
        return;
      this.SetOKState();
    }

    /// <summary>
    /// Rejects the parent (self-reference) and existing members in collection mode, and existing
    /// roots in root mode. Setting Cancel keeps focus in the control, because its AutoValidate is
    /// EnablePreventFocusChange.
    /// </summary>
    private void txtEventFrameSingleSelect_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!AFFormBase.AFValid(this.mEventFrames) && this.mDatabase == (AFDatabase)null)
        return;
      AFEventFrame afEventFrame = this.txtEventFrameSingleSelect.AFEventFrame;
      if (this.mEventFrames != null)
      {
        if (afEventFrame != (AFEventFrame)null && afEventFrame == this.mEventFrames.Parent)
        {
          this.DisplaySelfReferentialError();
          e.Cancel = true;
        }
        else {
          if (((AFCollection<AFEventFrame>) this.mEventFrames).Contains(afEventFrame))
          {
            this.DisplayAlreadyPresentError(afEventFrame);
            e.Cancel = true;
            return;
          }
          this.SetOKState();
        }
      }
      else
      {
        if (afEventFrame != (AFEventFrame)null && afEventFrame.IsRoot)
        {
          this.DisplayAlreadyPresentError(afEventFrame);
          e.Cancel = true;
          return;
        }
        this.SetOKState();
      }
    }

    /// <summary>
    /// Clearing the last frame forces SetOKState to rebuild the combo for the single frame even if
    /// it has not changed, because the multiple-mode rebuild may have replaced the list.
    /// </summary>
    private void UpdateStates()
    {
      this.LastSingleEventFrame = null;
      this.SetOKState();
    }

    private void radioSingle_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateStates();
    }

    private void radioMultiple_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateStates();
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      // Other handlers get the first chance; only an unhandled request opens the fixed topic in
      // AF.chm.
      base.OnHelpRequested(hevent);
      if (hevent.Handled)
        return;
      AFHelp.ShowHelpTopic("AF.chm", "GUID-8EDE2B3E-0893-41E9-AB22-9688483AD2ED.html");
      hevent.Handled = true;
    }

    private AFReferenceType CurrentReferenceType
    {
      get
      {
        // Null when nothing is selected, for example when the allowed list was empty.
        return this.comboReferenceTypes.AFSelection as AFReferenceType;
      }
    }

    /// <summary>
    /// Persists the selected type whatever the result, Cancel included, before the base class ends
    /// the dialog.
    /// </summary>
    protected override void EndShowDialog(DialogResult dr)
    {
      AFReferenceType currentReferenceType = this.CurrentReferenceType;
      if (currentReferenceType != (AFReferenceType)null)
        this.SaveLastReferenceType(currentReferenceType);
      base.EndShowDialog(dr);
    }

    private void AddEventFrameDialog_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Builds and wires the controls. btnOK closes with OK unless its handler sets None, and
    /// btnCancel does not trigger validation, so Cancel works even while the find control's text
    /// fails validation. The find control validates as text changes and starts in single mode, with
    /// radioSingle checked.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (AddEventFrameDialog));
      this.btnOK = new Button();
      this.btnCancel = new Button();
      this.label3 = new Label();
      this.btnFindEventFrames = new Button();
      this.comboReferenceTypes = new AFComboBox();
      this.label1 = new Label();
      this.label4 = new Label();
      this.txtParent = new TextBox();
      this.txtEventFrameNames = new TextBox();
      this.txtEventFrameSingleSelect = new AFEventFrameFindCtrl();
      this.groupBox1 = new GroupBox();
      this.radioMultiple = new RadioButton();
      this.radioSingle = new RadioButton();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      componentResourceManager.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = DialogResult.OK;
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      componentResourceManager.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.CausesValidation = false;
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      componentResourceManager.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      componentResourceManager.ApplyResources(this.btnFindEventFrames, "btnFindEventFrames");
      this.btnFindEventFrames.Name = "btnFindEventFrames";
      this.btnFindEventFrames.UseVisualStyleBackColor = true;
      this.btnFindEventFrames.Click += new EventHandler(this.btnFindEventFrames_Click);
      componentResourceManager.ApplyResources(this.comboReferenceTypes, "comboReferenceTypes");
      this.comboReferenceTypes.FormattingEnabled = true;
      this.comboReferenceTypes.Name = "comboReferenceTypes";
      componentResourceManager.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      componentResourceManager.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      componentResourceManager.ApplyResources(this.txtParent, "txtParent");
      this.txtParent.Name = "txtParent";
      this.txtParent.ReadOnly = true;
      componentResourceManager.ApplyResources(this.txtEventFrameNames, "txtEventFrameNames");
      this.txtEventFrameNames.Name = "txtEventFrameNames";
      this.txtEventFrameNames.ReadOnly = true;
      this.txtEventFrameSingleSelect.AllowEmptyText = true;
      componentResourceManager.ApplyResources(this.txtEventFrameSingleSelect, "txtEventFrameSingleSelect");
      this.txtEventFrameSingleSelect.AutoValidate = AutoValidate.EnablePreventFocusChange;
      this.txtEventFrameSingleSelect.LetParentValidate = true;
      this.txtEventFrameSingleSelect.Name = "txtEventFrameSingleSelect";
      this.txtEventFrameSingleSelect.ValidateOnTextChange = true;
      this.txtEventFrameSingleSelect.AFEventFrameUpdated += new AFEventFrameFindCtrl.AFEventFrameUpdatedEventHandler(this.txtEventFrameSingleSelect_AFEventFrameUpdated);
      this.txtEventFrameSingleSelect.TextChanged += new EventHandler(this.txtEventFrameSingleSelect_TextChanged);
      this.txtEventFrameSingleSelect.Validating += new System.ComponentModel.CancelEventHandler(this.txtEventFrameSingleSelect_Validating);
      componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.radioMultiple);
      this.groupBox1.Controls.Add(this.radioSingle);
      this.groupBox1.Controls.Add(this.txtEventFrameNames);
      this.groupBox1.Controls.Add(this.txtEventFrameSingleSelect);
      this.groupBox1.Controls.Add(this.btnFindEventFrames);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      componentResourceManager.ApplyResources(this.radioMultiple, "radioMultiple");
      this.radioMultiple.Name = "radioMultiple";
      this.radioMultiple.UseVisualStyleBackColor = true;
      this.radioMultiple.CheckedChanged += new EventHandler(this.radioMultiple_CheckedChanged);
      componentResourceManager.ApplyResources(this.radioSingle, "radioSingle");
      this.radioSingle.Checked = true;
      this.radioSingle.Name = "radioSingle";
      this.radioSingle.TabStop = true;
      this.radioSingle.UseVisualStyleBackColor = true;
      this.radioSingle.CheckedChanged += new EventHandler(this.radioSingle_CheckedChanged);
      this.AcceptButton = this.btnOK;
      componentResourceManager.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.txtParent);
      this.Controls.Add(this.comboReferenceTypes);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AddEventFrameDialog";
      this.ShowIcon = false;
      this.Load += new EventHandler(this.AddEventFrameDialog_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
