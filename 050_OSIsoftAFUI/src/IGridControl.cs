/*
 * Declares the contract for an editing control hosted in an AF grid cell. The control receives its
 * cell and value, is initialized with an object, and reports the outcome through the Commit and
 * CancelEdit events. The grid configures it through write-only flags and drives it with methods to
 * start, stop, refresh, focus or prevent editing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// An editing control placed in a grid cell: it is given the cell value, reports the edit, and commits or cancels it.
    /// </summary>
    public interface IGridControl
    {
        bool Active { get; }
        AFGridViewCell Cell { get; set; }
        object AFSelection { get; set; }
        object EditedObject { get; set; }
        string EditedObjectString { get; set; }
        bool Editing { get; }
        bool VisibleChoice { get; set; }
        /// <summary>
        /// These options are set-only, so a control need not report them back.
        /// </summary>
        bool CommitOnEnterKey { set; }
        bool CommitOnEnterKeyOnlyOnEditing { set; }
        bool IgnoreCancelKey { set; }
        bool IssueCancelIfEditing { set; }
        bool GridViewBase { set; }
        bool PreventEditingSet { set; }
        bool UseAFTime { set; }
        bool ConvertBetweenLocalAndUniversalTime { set; }
        Type UnderlyingArrayType { set; }
        event CommitEventHandler Commit;
        event CancelEditEventHandler CancelEdit;
        void InitializeObject(object inObj);
        void CancelTheEditing();
        void PreventChanges(bool bPrevent);
        void RefreshControl();
        void SelectAllText();
        void SetEditing(bool bEditing);
        void SetFocus();
    }
}
