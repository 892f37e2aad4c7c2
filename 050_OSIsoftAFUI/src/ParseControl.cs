/*
 * Checks a laid-out Windows Forms control tree for layout problems when the application
 * configuration marks a localization test run, then writes a text report and an annotated
 * screenshot. DoParseControlInternal reads and caches the configuration flag. DoParseControl then
 * walks the visible children recursively: it measures each control's text against its size, checks
 * children against their container's edges and checks every pair of siblings for intersection.
 * Findings go through LogBug, which sets a shared bug flag, into one shared StringBuilder log, and
 * the screen rectangles to highlight collect in a shared list. CreateRecords writes both outputs
 * under folders named by the current UI culture and by whether any finding was logged; all state
 * is static and level 0 resets most of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// All code regarding localization is in this file. The functions should be called at the end of the Localize() function of each UI form
    /// </summary>
    internal class ParseControl
    {
        /// <summary>
        /// Null until the first DoParseControlInternal call, then holds the configuration result;
        /// no shown code resets it.
        /// </summary>
        private static bool? mLocalizationTest = null;
        /// <summary>
        /// Rectangles in screen coordinates. TakeScreenShots uses the first entry as the capture
        /// area and outlines each later one in red, so the order of adding matters;
        /// RecordMainFormCoord adds the root's client area at level 0, which comes first when the
        /// list starts empty.
        /// </summary>
        private static ArrayList mRectanglesToTakeScreenshotsOf = new ArrayList();
        /// <summary>
        /// Root of the current walk, set at level 0; nested containers are checked against its
        /// edges, and TakeScreenShots may render it directly.
        /// </summary>
        private static Control mMasterControl;
        /// <summary>
        /// Stem of both output file names: the root's Name, with "-" and subName appended when
        /// subName is given.
        /// </summary>
        private static string mFormName;
        /// <summary>
        /// Set only by LogBug and reset at level 0; it picks the Bug or Clean folder for both
        /// output files.
        /// </summary>
        private static bool mBugFound;
        /// <summary>
        /// UI culture name, e.g. "de-DE", used as the first folder level of the output path.
        /// </summary>
        private static string mCurrentCulture;
        /// <summary>
        /// Screen coordinates of the root's right and bottom edges less one border thickness; see
        /// the derivation in DoParseControl.
        /// </summary>
        private static int mMasterControlRight;
        private static int mMasterControlBottom;

        /// <summary>
        /// Returns true only when the app setting named by NonTranslatable.LocalizationTestRun
        /// equals "True" ignoring case; any exception while reading gives false, so the result is
        /// never null despite the nullable type.
        /// </summary>
        private static bool? GetIsLocalizationRun()
        {
            string testKey = NonTranslatable.LocalizationTestRun;
            string testValue = true.ToString();
            bool? isRunningLocalizationTest = false;
            try
            {
                // The ignoreCase argument lets "true" or "TRUE" match; a missing setting yields
                // null, which compares below any string and so gives false.
                if (string.Compare(ConfigurationManager.AppSettings[testKey], testValue, true) == 0)
                {
                    isRunningLocalizationTest = true;
                }
            }
            catch
            {
                // The application configuration could not be read, so this is not a localization test run.
                isRunningLocalizationTest = false;
            }
            return isRunningLocalizationTest;
        }

        /// <summary>
        /// Entry point for one form. When this is not a test run it returns at once, and the
        /// finally block skips CreateRecords because the flag is false. In a test run, exceptions
        /// from the walk are appended to traceLog instead of propagating, and the records are still
        /// written. subName lets one form produce separate reports, since it becomes part of the
        /// file name.
        /// </summary>
        internal static void DoParseControlInternal(Control mainControl, string subName = null)
        {
            try
            {
                if (mLocalizationTest.HasValue == false)
                    mLocalizationTest = GetIsLocalizationRun();

                // GetIsLocalizationRun never returns null, so Value always has a result here.
                if (mLocalizationTest.Value == false)
                    return;

                DoParseControl(mainControl, 0, subName);
            }
            catch (Exception Ex)
            {
                string msg = "EXCEPTION: AFParseControl.DoParseControlInternal: " + Ex.ToString();
                traceLog.AppendLine(msg);
            }
            finally
            {
                // Runs after every test-run call, including one that ended in an exception, so
                // each parsed form gets its files.
                if (mLocalizationTest.HasValue == true && mLocalizationTest.Value == true)
                    CreateRecords();
            }
        }

        /// <summary>
        /// Recursive check of one container. At level 0 it records the root's edges; at deeper
        /// levels it first checks the container itself against those edges. Each visible child is
        /// then classified: grouping controls recurse and stay out of this level's pair checks,
        /// while leaf controls get a text-fit check and are collected in ctrls. Exceptions are
        /// logged rather than thrown, so a failure stops only this container's remaining checks and
        /// the parent's loop carries on.
        /// </summary>
        private static void DoParseControl(Control inControl, int Level, string subName)
        {
            List<Control> ctrls = new List<Control>();
            int i;
            int total = 1;

            int buttonMargin, ctrlRight, ctrlBottom;
            // Incremented for each visible child and decremented for each skipped one, so after
            // the loop n equals ctrls.Count, which the pair loops rely on for indexing.
            int n = 0;
            bool bSkip = false;


            try
            {
                // Level 0 resets the per-form state: master bounds, culture, bug flag, file
                // name and log. The same static fields are shared by every later form.
                if (Level == 0)
                {
                    mMasterControl = inControl;

                    // Find the master controls right and bottom location
                    Point p = mMasterControl.PointToScreen(Point.Empty);
                    // Half the difference between outer and client width gives one side's border
                    // thickness. Example: width 816 and client width 800 give 8; at screen X 100
                    // the right edge is 100 + 816 - 8 = 908. The same value is subtracted for the
                    // bottom edge.
                    buttonMargin = (mMasterControl.Width - mMasterControl.ClientSize.Width) / 2;
                    mMasterControlRight = p.X + mMasterControl.Width - buttonMargin;
                    mMasterControlBottom = p.Y + mMasterControl.Height - buttonMargin;
                    mCurrentCulture = Thread.CurrentThread.CurrentUICulture.Name;
                    mBugFound = false;
                    // Clearing the log here makes each report hold only one root's output.
                    traceLog.Length = 0;

                    if (string.IsNullOrEmpty(subName) == false)
                    {
                        // Example: Name "MyForm" and subName "Edit" give "MyForm-Edit".
                        mFormName = mMasterControl.Name + "-" + subName;
                    }
                    else
                    {
                        mFormName = mMasterControl.Name;
                    }

                    traceLog.AppendLine(string.Format("{0}Form Root X = {1}{0}Form Root Y = {2}{0}Form Width = {3}{0}Form Height = {4}", newLine, mMasterControl.Location.X, mMasterControl.Location.Y, mMasterControl.Width, mMasterControl.Height));
                    traceLog.AppendLine(string.Format("{2}[Work Area SIZE (Form,Screen) ] ({0},{1}){2}", Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height, newLine));

                    // The cast throws when the root is not a ContainerControl; the catch below
                    // then logs it and this root's checks end.
                    RecordMainFormCoord((ContainerControl)mMasterControl);
                }
                else
                {
                    // Check if this control is over the right or bottom of the form
                    Point p = inControl.PointToScreen(Point.Empty);
                    // Nested containers are compared in screen coordinates with the root's
                    // adjusted edges; any excess counts, with no 2-pixel slack as in the child
                    // checks below.
                    ctrlRight = p.X + inControl.Width;
                    ctrlBottom = p.Y + inControl.Height;
                    bool screenShot = false;

                    if (ctrlRight > mMasterControlRight)
                    {
                        screenShot = true;
                        LogBug(string.Format("{2}[[Over the form - Right]] ({0}>{1})", ctrlRight, mMasterControlRight, newLine));

                    }

                    if (ctrlBottom > mMasterControlBottom)
                    {
                        screenShot = true;
                        LogBug(string.Format("{2}[[Over the form - Bottom]] ({0}>{1})", ctrlBottom, mMasterControlBottom, newLine));

                    }

                    if (screenShot)
                    {
                        // Adds the root's bounds and then the container's bounds; only the first
                        // rectangle in the list sets the capture area, so these are drawn as
                        // outlines.
                        Rectangle ctrlRect = new Rectangle(mMasterControl.PointToScreen(Point.Empty), mMasterControl.Size);
                        mRectanglesToTakeScreenshotsOf.Add(ctrlRect);
                        ctrlRect = new Rectangle(p, inControl.Size);
                        mRectanglesToTakeScreenshotsOf.Add(ctrlRect);
                        traceLog.AppendLine(string.Format("{3}Name: {0} ({1}) ({2})", inControl.Name, p, inControl.Size, newLine));
                    }
                }

                traceLog.AppendLine(string.Format("{0}---------- Report Start ----------{0}", newLine));
                traceLog.AppendLine(string.Format("Control Name: {0}, Control Type: {1}", inControl.Name, inControl.GetType().ToString()));

                // Only direct children are handled here; deeper ones are reached through the
                // recursion in StandardGroupingControlAction.
                foreach (Control ctrl in inControl.Controls)
                {
                    bSkip = false;
                    // Hidden children are neither counted nor checked, and their descendants are
                    // never visited.
                    if (ctrl.Visible == true)
                    {
                        n++;
                        string ctrlType = ctrl.GetType().ToString();

                        // The dropdown button type is excluded here so that it reaches its own
                        // switch case, which also recurses but logs a different friendly name.
                        if ((ctrl is ContainerControl) && (ctrlType != "OSIsoft.AF.UI.AFDropDownButtonCtrl"))
                        {
                            StandardGroupingControlAction(ctrl, "ContainerControl", Level, ref n, ref bSkip);
                            continue;
                        }
                        else if (ctrl is TabControl)
                        {
                            StandardGroupingControlAction(ctrl, "TabControl", Level, ref n, ref bSkip);
                            continue; // no need to check the tabpages of the TabControl separately, they are handled by TabCotrol already
                        }
                        else if (ctrl is Panel)
                        {
                            StandardGroupingControlAction(ctrl, "Panel", Level, ref n, ref bSkip);
                            continue;
                        }
                        else if (ctrl is Label)
                        {
                            StandardNonGroupingControlAction(ctrl, "Label");
                        }
                        else if (ctrl is GroupBox)
                        {
                            StandardGroupingControlAction(ctrl, "GroupBox", Level, ref n, ref bSkip);
                            continue;
                        }
                        else if (ctrl is TextBox)
                        {
                            StandardNonGroupingControlAction(ctrl, "TextBox");
                        }
                        else if (ctrl is CheckBox)
                        {
                            StandardNonGroupingControlAction(ctrl, "CheckBox");
                        }
                        else if (ctrl is Button)
                        {
                            // A button whose Text matches exactly is logged but gets no fit check
                            // and no overlap check.
                            if (string.Compare(ctrl.Text, "Validation Cancel Button") == 0)
                            {
                                WriteLogControl(ctrl, "Button");
                                bSkip = true;
                                n--;
                                continue; // the validation cancel button is not checked
                            }
                            else
                            {
                                StandardNonGroupingControlAction(ctrl, "Button");
                            }
                        }
                        else if (ctrl is RadioButton)
                        {
                            // Radio buttons are only logged, with no fit check, but they are still
                            // collected for the overlap checks.
                            WriteLogControl(ctrl, "RadioButton");
                        }
                        else if (ctrl is ListView)
                        {
                            StandardGroupingControlAction(ctrl, "ListView", Level, ref n, ref bSkip);
                            continue;
                        }
                        else if (ctrl is ListBox)
                        {
                            // CheckedListBox derives from ListBox, so it must be tested inside
                            // this branch; each item's text is measured against the whole
                            // control's width.
                            if (ctrl is CheckedListBox)
                            {
                                WriteLogControl(ctrl, "CheckedListBox");
                                CheckedListBox checkedListBox = (CheckedListBox)ctrl;
                                foreach (Object item in checkedListBox.Items)
                                {
                                    string itemStr = checkedListBox.GetItemText(item);
                                    CheckStringFits(ctrl, "CheckedBox", itemStr);
                                }
                            }
                            else
                            {
                                WriteLogControl(ctrl, "ListBox");
                                ListBox listBox = (ListBox)ctrl;
                                foreach (Object item in listBox.Items)
                                {
                                    string itemStr = listBox.GetItemText(item);
                                    CheckStringFits(ctrl, "ListBox", itemStr);
                                }
                            }
                        }
                        else if (ctrl is StatusStrip)
                        {
                            WriteLogControl(ctrl, "StatusStrip");
                            // Only the first item is logged, cast to ToolStripLabel; an empty
                            // strip or another item type throws, and the catch below ends this
                            // container's checks.
                            WriteLogControl((ToolStripLabel)((StatusStrip)ctrl).Items[0], "Label");
                        }
                        else
                        {
                            // Custom types are matched by their full type name, so a type with
                            // another name falls to default and is logged as unhandled but still
                            // collected for overlap checks.
                            switch (ctrlType)
                            {
                                case "OSIsoft.AF.UI.AFLabel":
                                    StandardNonGroupingControlAction(ctrl, "Label");
                                    break;

                                case "OSIsoft.AF.UI.AFTypesDropDown":
                                {
                                    WriteLogControl(ctrl, "AFTypesDropDown");
                                    AFTypesDropDown typesToUse = (AFTypesDropDown)ctrl;
                                    foreach (Object item in typesToUse.Items)
                                    {
                                        string itemStr = typesToUse.GetItemText(item);
                                        CheckStringFits(ctrl, "AFTypesDropDown", itemStr);
                                    }
                                    break;
                                }

                                case "OSIsoft.AF.UI.AFRadioButton":
                                    WriteLogControl(ctrl, "AFRadioButton");
                                    break;

                                case "OSIsoft.AF.UI.AFTabControl":
                                    StandardGroupingControlAction(ctrl, "TabControl", Level, ref n, ref bSkip);
                                    break;

                                case "OSIsoft.AF.UI.AFTreeView":
                                {
                                    WriteLogControl(ctrl, "TreeView");

                                    // Only the top-level nodes are measured; their child nodes are
                                    // not visited.
                                    foreach (TreeNode item in ((AFTreeView)ctrl).Nodes)
                                    {
                                        string itemStr = item.Text;
                                        CheckStringFits(ctrl, "TreeView", itemStr);
                                    }
                                    break;
                                }

                                case "OSIsoft.AF.UI.AFComboBox":
                                {
                                    WriteLogControl(ctrl, "ComboBox");
                                    AFComboBox cbox = (AFComboBox)ctrl;

                                    // A disabled combo box is still logged and kept for overlap
                                    // checks; only the item measuring is skipped.
                                    if (cbox.Enabled == false)
                                    {
                                        // It may be an unused ComboBox that is stored as field of the form, but not currently in use
                                        break;
                                    }

                                    foreach (Object item in cbox.Items)
                                    {
                                        string itemStr = cbox.GetItemText(item);
                                        CheckStringFits(ctrl, "ComboBox", itemStr);
                                    }
                                    break;
                                }

                                case "OSIsoft.AF.UI.AFDropDownButtonCtrl":
                                    StandardGroupingControlAction(ctrl, "AFDropDownButtonCtrl", Level, ref n, ref bSkip);
                                    break;

                                default:
                                    traceLog.AppendLine(string.Format("{0}Unhandled Coltrol {1}{0}", newLine, ctrlType));
                                    break;
                            }
                        }

                        // Leaf and unhandled controls are collected here; grouping controls were
                        // skipped because their contents are checked in their own recursion.
                        if (bSkip == false)
                            ctrls.Add(ctrl);

                    } // end of if (ctrl.Visible == true)
                } // foreach Control

                // Same border derivation as the root, but from inControl.Location, which is
                // relative to its own parent. Children's locations are relative to inControl, so
                // inControl.Location is added below to bring them into the same frame. Example:
                // inControl at (10,20), width 200, client width 196 gives margin 2 and ctrlRight
                // 208; a child at X 190 with width 25 gives 225, which is more than 2 past and is
                // logged as Cut Off Right.
                buttonMargin = (inControl.Width - inControl.ClientSize.Width) / 2;
                Point cp = inControl.Location;
                ctrlRight = cp.X + inControl.Width - buttonMargin;
                cp = inControl.Location;
                ctrlBottom = cp.Y + inControl.Height - buttonMargin;


                // **************************************************************************
                // Compare all child controls to see if there are controls cut off or overlap
                // **************************************************************************
                total = n - 1;
                // Pairs are walked from the last collected control down, and each unordered pair
                // (total, i) is visited once, with i always below total. When n is 0, total
                // starts below 0 and no check runs.
                for (; total >= 0; total--)
                {
                    bool found = false;

                    // Check if this control is over the form border
                    Point dp = inControl.Location;
                    int ctrlRight2 = dp.X + ctrls[total].Location.X + ctrls[total].Width;
                    // A slack of 2 pixels is allowed before a child counts as cut off.
                    if ((ctrlRight2 - ctrlRight) > 2)
                    {
                        found = true;
                        LogBug(string.Format("{0}[[Cut Off Right]] {1}, ctrlRight {2}, clientRight {3}{0}", newLine, ctrls[total].Name, ctrlRight2, ctrlRight));
                    }

                    bool found2 = false;
                    Point cp2 = inControl.Location;
                    int ctrlBottom2 = cp2.Y + ctrls[total].Location.Y + ctrls[total].Height;
                    if ((ctrlBottom2 - ctrlBottom) > 2)
                    {
                        found2 = true;
                        LogBug(string.Format("{0}[[Cut Off Bottom]] {1}, ctrlBottom {2}, clientBottom {3}{0}", newLine, ctrls[total].Name, ctrlBottom2, ctrlBottom));
                    }

                    if (found || found2)
                    {
                        // Both the child and its container's client area are highlighted.
                        TakeScreenShotOfCutOffControl(inControl, ctrls[total]);
                    }

                    // compare each other control
                    i = total - 1;
                    for (; i > -1; i--)
                    {
                        // Sibling Bounds share the container's coordinate frame, so they can be
                        // intersected directly; IntersectsWith needs a positive overlap area, so
                        // controls that only share an edge are not reported.
                        Rectangle Rect = ctrls[total].Bounds;
                        if (Rect.IntersectsWith(ctrls[i].Bounds) == true)
                        {
                            found = false;
                            Rectangle j = ctrls[total].Bounds;
                            Rectangle k = ctrls[i].Bounds;

                            Control controlToCheck = ctrls[total];
                            Control containingControl = ctrls[i];

                            // Do quick check on size to serach on  
                            double tempSize1 = j.Width * j.Height;
                            double tempSize2 = k.Width * k.Height;
                            // Zero-area controls are passed over without any log entry or
                            // screenshot.
                            if ((tempSize1 != 0) && (tempSize2 != 0))
                            {
                                // With equal areas the pair is never classed as Inside. The same
                                // top-left corner gives PiggyBack and otherwise Overlap; 10x20 and
                                // 20x10 at one corner still count as PiggyBack.
                                if (tempSize1 == tempSize2)
                                {
                                    if ((j.X == k.X) && (j.Y == k.Y))
                                    {
                                        LogBug(string.Format("{0}[[PiggyBack]]", newLine));
                                    }
                                    else
                                    {
                                        LogBug(string.Format("{0}[[Overlap]]", newLine));
                                    }
                                }
                                else
                                {
                                    // Swaps so that j is always the larger rectangle and k the
                                    // smaller. Example: j 100x50 at (0,0) and k 20x10 at (10,10)
                                    // give Inside; with k at (90,10), its right edge 110 is past
                                    // 100, which gives Overlap.
                                    if (tempSize1 < tempSize2)
                                    {
                                        j = ctrls[i].Bounds;
                                        k = ctrls[total].Bounds;

                                        controlToCheck = ctrls[i];
                                        containingControl = ctrls[total];
                                    }

                                    found = false;
                                    if ((k.X >= j.X) &&
                                        ((k.X + k.Width) <= (j.X + j.Width)) &&
                                        (k.Y >= j.Y) &&
                                        ((k.Y + k.Height) <= (j.Y + j.Height)))
                                    {
                                        found = true;
                                    }

                                    if (found)
                                    {
                                        LogBug(string.Format("{0}[[Inside]]", newLine));
                                    }
                                    else
                                    {
                                        LogBug(string.Format("{0}[[Overlap]]", newLine));
                                    }
                                }

                                // Indices are counted from the first collected control. Example: n
                                // 3, total 2 and i 0 log "0 , 2".
                                traceLog.AppendLine(string.Format("Index: {0} , {1}", (n - 1) - total, (n - 1) - i));
                                traceLog.AppendLine(string.Format("Names: {0}:{1}, {2}:{3}", ctrls[total].Name, ctrls[total].Text, ctrls[i].Name, ctrls[i].Text));
                                traceLog.AppendLine(string.Format("j, i: {0} , {1}", j, k));
                                // After the swap controlToCheck is the smaller control; both
                                // rectangles are highlighted.
                                TakeScreenShotOfControls(controlToCheck, containingControl);
                            }
                        }
                    }
                }

                traceLog.AppendLine(string.Format("{0}---------- Report End ----------{0}", newLine));
            }
            catch (Exception Ex)
            {
                string msg = "EXCEPTION: AFDoParseControl.DoParseControl: " + Ex.ToString();
                traceLog.AppendLine(msg);
            }
        }

        /// <summary>
        /// Converts both controls to screen coordinates, the frame that TakeScreenShots expects,
        /// because it subtracts the first rectangle's screen origin.
        /// </summary>
        private static void TakeScreenShotOfControls(Control CtrlA, Control CtrlB)
        {
            Point p = new Point();
            p = CtrlA.PointToScreen(Point.Empty);
            Rectangle ctrlRect = new Rectangle(p.X, p.Y, CtrlA.Width, CtrlA.Height);
            mRectanglesToTakeScreenshotsOf.Add(ctrlRect);

            p = CtrlB.PointToScreen(Point.Empty);
            ctrlRect = new Rectangle(p.X, p.Y, CtrlB.Width, CtrlB.Height);
            mRectanglesToTakeScreenshotsOf.Add(ctrlRect);
        }

        /// <summary>
        /// The only place that sets mBugFound, so any single finding sends both output files to the
        /// Bug folder.
        /// </summary>
        private static void LogBug(string bugToLog)
        {
            mBugFound = true;
            traceLog.AppendLine(bugToLog);
        }

        /// <summary>
        /// Logs the control and recurses one level deeper, then marks the child as skipped and
        /// uncounts it in the caller's variables, hence the ref parameters. The empty subName has
        /// no effect because only level 0 reads it.
        /// </summary>
        private static void StandardGroupingControlAction(Control ctrl, string freindlyName, int Level, ref int n, ref bool bSkip)
        {
            WriteLogControl(ctrl, freindlyName);
            WriteLogLevel(Level + 1);
            DoParseControl(ctrl, Level + 1, "");
            bSkip = true;
            n = n - 1;
        }

        /// <summary>
        /// Leaf handling: log the control, then measure its Text.
        /// </summary>
        private static void StandardNonGroupingControlAction(Control ctrl, string freindlyName)
        {
            WriteLogControl(ctrl, freindlyName);
            CheckCtrlFits(ctrl, freindlyName);
        }

        /// <summary>
        /// Highlights the cut-off child and its container's client area, placed at the container's
        /// client origin on screen.
        /// </summary>
        private static void TakeScreenShotOfCutOffControl(Control parentControl, Control cutOffControl)
        {
            Point p = new Point();
            p = cutOffControl.PointToScreen(Point.Empty);
            Rectangle ctrlRect = new Rectangle(p.X, p.Y, cutOffControl.Width, cutOffControl.Height);
            mRectanglesToTakeScreenshotsOf.Add(ctrlRect);

            p = parentControl.PointToScreen(Point.Empty);
            ctrlRect = new Rectangle(p.X, p.Y, parentControl.ClientRectangle.Width, parentControl.ClientRectangle.Height);
            mRectanglesToTakeScreenshotsOf.Add(ctrlRect);
            traceLog.AppendLine(string.Format("{0}Client Info: ({1},{2},{3},{4}){0}", newLine, p.X, p.Y, parentControl.ClientRectangle.Width, parentControl.ClientRectangle.Height));
        }

        private static void CheckCtrlFits(Control ctrl, string freindlyName)
        {
            string strTemp = ctrl.Text;
            CheckStringFits(ctrl, freindlyName, strTemp);
        }

        /// <summary>
        /// Text counts as cut off when its rendered width in the control's font exceeds the width
        /// plus right margin, or when the font's point size exceeds the height plus bottom margin.
        /// Example: width 80 and right margin 3 give 83, so text 120 pixels wide fails the first
        /// test.
        /// </summary>
        private static void CheckStringFits(Control ctrl, string freindlyName, string stringToCheck)
        {
            int ctrlWidth = ctrl.Width + ctrl.Margin.Right;     // The margin will also take in count the top border of the combo
            int ctrlHeight = ctrl.Height + ctrl.Margin.Bottom;
            Font F = ctrl.Font;
            int strWidth;
            strWidth = TextRenderer.MeasureText(stringToCheck, F).Width;

            bool bCutOff = false;

            // this serach could be more robust to see the size used by the measure string is correct
            bCutOff = (strWidth > ctrlWidth || ctrl.Font.SizeInPoints > ctrlHeight); 
            // Labels and multiline text boxes get a looser area test. For the example above, a
            // 9-point font and height 15 give 120 * 9 = 1080 against 83 * 15 = 1245, so the text
            // is no longer reported as truncated.
            if (bCutOff && ( ctrl is Label ))  // because labels in AF are auto sizing simple check on length is good enough
            {
                // because the Label can/should be growing downwards only comparing heights may be sufficient. 
                // but there may be cases like the ones related to 84791 where the ponter has to be seen all the text not visible
                bCutOff = ( (strWidth * ctrl.Font.SizeInPoints) > (ctrlWidth * ctrlHeight) );
            }

            // added this for the TextBox for ProtectedResources they are set to be autosizable
            if( bCutOff && ctrl is TextBox && ( (ctrl as TextBox).Multiline == true) )
            {
                bCutOff = ((strWidth * ctrl.Font.SizeInPoints) > (ctrlWidth * ctrlHeight));
            }

            // A truncated control's screen rectangle is added for highlighting; otherwise only a
            // normal log line is written.
            if (bCutOff)
            {
                LogBug(string.Format("{0}[[TRUNCATED]] {1}, String: '{2}'", newLine, ctrl.Name, stringToCheck));
                Point p = new Point();
                p = ctrl.PointToScreen(Point.Empty);
                Rectangle ctrlRect = new Rectangle(p.X, p.Y, ctrl.Width, ctrl.Height);
                mRectanglesToTakeScreenshotsOf.Add(ctrlRect);
            }
            else
            {
                traceLog.AppendLine(string.Format("{0}[{3}:] {1}, String: '{2}'", newLine, ctrl.Name, stringToCheck, freindlyName));
            }

            // The measured sizes are logged in both cases.
            traceLog.AppendLine(string.Format("{0}[Width] strWidth : {1}, ctrlWidth : {2}, ctrlHeight : {3}", newLine, strWidth, ctrlWidth, ctrlHeight));
        }

        private static void WriteLogControl(Control ctrl, string freindlyName)
        {
            traceLog.AppendLine(string.Format("## {4} found ## Type:({0}) : Name:({1}): Text ={2}{3}", ctrl.GetType().ToString(), ctrl.Name, ctrl.Text, newLine, freindlyName));
        }

        /// <summary>
        /// Overload for status strip items, which are not Controls.
        /// </summary>
        private static void WriteLogControl(ToolStripLabel ctrl, string freindlyName)
        {
            traceLog.AppendLine(string.Format("## {4} found ## Type:({0}) : Name:({1}): Text ={2}{3}", ctrl.GetType().ToString(), ctrl.Name, ctrl.Text, newLine, freindlyName));
        }

        private static void WriteLogLevel(int level)
        {
            traceLog.AppendLine(string.Format("Level Up To :({0}){1}", level, newLine));
        }

        /// <summary>
        /// The client rectangle is moved to screen coordinates; when the list is empty this becomes
        /// the capture area.
        /// </summary>
        private static void RecordMainFormCoord(ContainerControl aForm)
        {
            // Use Client rectangle instead of the Bounds to have a record of the overall form coordinate
            Rectangle bounds = aForm.ClientRectangle;
            bounds.Offset(aForm.PointToScreen(Point.Empty));
            mRectanglesToTakeScreenshotsOf.Add(bounds);
        }

        /// <summary>
        /// Placeholder {0} is the culture name and {1} is the Bug or Clean folder.
        /// </summary>
        private static string fileLocation = @"C:\temp\traceLog\{0}\{1}\";
        /// <summary>
        /// Placeholder {2} is the form name stem and {3} is the file extension.
        /// </summary>
        private static string fullLocation = fileLocation + "{2}.{3}";
        private static string bug = "Bug";
        private static string clean = "Clean";
        private static string png = "png";
        private static string txt = "txt";
        private static string newLine = Environment.NewLine;

        /// <summary>Logs when there are truncated words or misaligned buttons</summary>
        private static StringBuilder traceLog = new StringBuilder();

        /// <summary>
        /// Run after all the checks to create the appropriate files
        /// Could be at the end of the Localization function
        /// </summary>
        private static void CreateRecords()
        {
            // The log is written before the screenshot, and exceptions are caught here so the
            // caller is not affected.
            try
            {
                WriteLogFile();
                TakeScreenShots();
            }
            catch(Exception)
            {
                // WriteLogFile or TakeScreenshots could failed if the Localization process is ran without GUI
            }
        }

        /// <summary>
        /// Writes the StringBuilder: traceLog object to the appropriate file
        /// </summary>
        private static void WriteLogFile()
        {
            // The folder is chosen from mBugFound at write time, after the whole walk has
            // finished.
            string loc = string.Format(fileLocation, mCurrentCulture, mBugFound ? bug : clean);

            if (!Directory.Exists(loc))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(loc);
            }

            TextWriterTraceListener fileTextTrace = new TextWriterTraceListener(string.Format(fullLocation, mCurrentCulture, mBugFound ? bug : clean, mFormName, txt));
            Trace.Listeners.Add(fileTextTrace);
            Trace.WriteLine(traceLog.ToString());
            // Trace.Close flushes and closes every registered listener; this listener is then
            // removed so later trace output does not go to this file.
            Trace.Close();
            Trace.Listeners.Remove(fileTextTrace);
        }

        /// <summary>
        /// Creates a single screenshot of the drawn rectangles around the control
        /// </summary>
        private static void TakeScreenShots()
        {
            // The first rectangle sets the bitmap's size and origin, and every later rectangle is
            // drawn relative to that origin.
            Bitmap bmp = null;
            Graphics g = null;
            bool firstRectangle = true;

            Rectangle firstRectangleTaken = new Rectangle(0, 0, 0, 0);

            try
            {
                // Example: first (100,50,800,600) and a later (150,80,40,20) give a red outline at
                // (50,30) in the bitmap.
                foreach (Rectangle r in mRectanglesToTakeScreenshotsOf)
                {
                    if (firstRectangle)
                    {
                        firstRectangleTaken = r;
                        bmp = new Bitmap(firstRectangleTaken.Width, firstRectangleTaken.Height);

                        // This is a special case where the main control is located in the top left of the screen
                        // This will happen when the main control is a modal, and is centered on its owner.
                        if (mMasterControl.Location.X == 0 && mMasterControl.Location.Y == 0 )
                        {
                            // Make the screenshot using a DrawToBitmap since we cannot use FromImage when the form
                            // is maximized
                            mMasterControl.DrawToBitmap(bmp, new Rectangle(0, 0, mMasterControl.Width, mMasterControl.Height));
                            // When the root is at location (0,0), it renders itself into the
                            // bitmap; otherwise the pixels are copied from the screen at the first
                            // rectangle's position, so any window covering it appears in the
                            // capture.
                            g = Graphics.FromImage(bmp);
                        }
                        else
                        {
                            g = Graphics.FromImage(bmp);
                            g.CopyFromScreen(new Point(firstRectangleTaken.X, firstRectangleTaken.Y), new Point(0, 0), new Size(firstRectangleTaken.Width, firstRectangleTaken.Height));
                        }

                        firstRectangle = false;
                    }
                    else
                    {
                        Pen pen = new Pen(Color.Red, 2.0F);
                        // Outlines are drawn 2 pixels wide in red at positions offset by the first
                        // rectangle.
                        g.DrawRectangle(pen, r.X - firstRectangleTaken.X, r.Y - firstRectangleTaken.Y, r.Width, r.Height);
                    }
                }

                string Loc = string.Format(fullLocation, mCurrentCulture, mBugFound ? bug : clean, mFormName, png);
                bmp.Save(Loc, System.Drawing.Imaging.ImageFormat.Png);
                // The list is cleared only after a successful save.
                mRectanglesToTakeScreenshotsOf.Clear();
            }
            catch (Exception Ex)
            {
                // The log file has already been written by now, so this message stays in traceLog
                // until the next level 0 clears it.
                string msg = "EXCEPTION: AFParseControl.TakeScreenShot: " + Ex.ToString();
                traceLog.AppendLine(msg);
            }
        }
        
    }

}
