using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using OSIsoft.AF.UI.Win32;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Helper methods for message display, control layout and text measurement.
	/// </summary>
	public static class DrawingHelper
	{
        /// <summary>
        /// The minimum control width for this window.
        /// </summary>
        private const int kMinimumControlWidth = 30;

        /// <summary>
        /// Filter text to strip out ampersands.
        /// </summary>
        private const string kAmpersandWithParentheses = "\\(&.\\)";

        /// <summary>
        /// Same pattern, also consuming the colon that follows the group.
        /// </summary>
        private const string kAmpersandWithParenthesesAndColon = "\\(&.\\):";

        #region CJK Stuff

        /// <summary>
        /// If the CJK status has been calculated.
        /// </summary>
        static bool mInstalledUICultureIsCJKChecked = false;

        /// <summary>
        /// Whether the install UI culture is CJK (CHinese, Japanese or Korean).
        /// </summary>
        static bool mInstalledUICultureIsCJK = false;

        /// <summary>
        /// If the CJK status of the UI culture has been calculated.
        /// </summary>
        static bool mUICultureIsCJKChecked = false;

        /// <summary>
        /// Whether the current UI culture is CJK (CHinese, Japanese or Korean).
        /// </summary>
        static bool mUICultureIsCJK = false;

        #endregion

        #region HTMLHelp Stuff

        /// <summary>
        /// List of assemblies that should not be loaded
        /// </summary>
        private static List<string> mInvalidAssembliesToLoad;

        #endregion

        #region Error Message

        /// <summary>
        /// The supported display string maximum length.
        /// </summary>
        internal const int kSupportedLargeStringSize = 512;

        /// <summary>
        /// Returns a formatted string containing the exception information.
        /// </summary>
        /// <param name="ex">The Exception</param>
        /// <param name="showInner">
        /// If <c>true</c> then show inner exceptions.
        /// </param>
        /// <returns>The error message.</returns>
		public static string ErrorMessage(Exception ex, bool showInner)
		{
			// A null exception yields an empty string rather than null, so callers can append it
			// freely.
			if (ex == null)
				return string.Empty;

			// Only one level of TargetInvocationException is unwrapped, so reflection-invoked
			// failures report the real error.
			if (ex is TargetInvocationException && ex.InnerException != null)
				ex = ex.InnerException;
            
            bool showDetail = false;
            // This user setting switches to the full ToString output, including the stack trace.
            // When it is on, showInner is ignored because ToString already includes inner
            // exceptions.
            showDetail = UserSettings.GetBool(string.Empty, "ShowErrorDetail", showDetail);

			string result = null;
            if (showDetail)
			{
				// Detail shows everything, including stack.
				result = ex.ToString();
			}
			else
			{
				// First exception message
				result = ex.Message;

                if (showInner)
                {
				    // Add inner exception message if not already contained.
				    for (Exception inner = ex.InnerException;
					    inner != null && (result.IndexOf(inner.Message, StringComparison.CurrentCulture) < 0);
					    inner = inner.InnerException)
				    {
					    result += "\r\n  " + inner.Message;
				    }
                }
			}
			return result;
		}
        #endregion

        #region Message Displaying

        /// <summary>
        /// Shows an error message in a MessageBox.
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="ex">An Exception from which to get the error.</param>
        public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, Exception ex)
        {
            string message = ErrorMessage(ex, true);
            DisplayErrorMessage(owner, caption, name, message);
        }

        /// <summary>
        /// Return a string that has the ampersand mnemonic access markers stripped out.
        /// </summary>
        /// <param name="str">The string for which the ampersands should be stripped.</param>
        /// <returns>The string with the ampersands removed.</returns>
        public static string StripAmpersand(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            if (mAmpersandFilter == null)
            {
                mAmpersandFilter = new Regex(kAmpersandWithParentheses, RegexOptions.Compiled | RegexOptions.Singleline);
            }

            // The "(&X)" form, such as "Save(&S)", is removed as a whole. When it matched, any
            // other ampersands are left as they are.
            string aString = mAmpersandFilter.Replace(str, string.Empty);
            if (aString.Length < str.Length)
            {
                return aString;
            }

            // Used only when no "(&X)" group was found. Every ampersand is removed, so "&Open"
            // becomes "Open" and "A && B" becomes "A  B".
            return str.Replace("&", string.Empty);
        }

        internal static string StripAmpersandAndColon(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            if (mAmpersandFilterColon == null)
            {
                mAmpersandFilterColon = new Regex(kAmpersandWithParenthesesAndColon, RegexOptions.Compiled | RegexOptions.Singleline);
            }

            // For example, "Name(&N):" becomes "Name" because the whole "(&N):" tail is removed.
            string aString = mAmpersandFilterColon.Replace(str, string.Empty);
            if (aString.Length == str.Length)
            {
                // Falls back to plain ampersand stripping. "&Name:" becomes "Name:" here and is
                // returned below with its colon kept, because it is already shorter.
                aString = StripAmpersand(str);
            }

            if (aString.Length < str.Length)
            {
                return aString;
            }

            // This is reached only when the string had no ampersand at all, so in practice it just
            // drops colons: "Name:" becomes "Name".
            str = str.Replace("&", string.Empty);
            return str.Replace(":", string.Empty);
        }

        /// <summary>
        /// Shows an error message in a MessageBox.
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The error message.</param>
        public static void DisplayErrorMessage(IWin32Window owner, string caption, string name, string message)
        {
            StringBuilder fullMsg = new StringBuilder();
            if (!string.IsNullOrEmpty(name))
            {
                name = StripAmpersand(name);
                // The message gets a "name :: message" prefix. The stripped name is also passed
                // on, so it appears in the title as well.
                fullMsg.AppendFormat("{0} :: {1}", name, message);
            }
            else
            {
                fullMsg.Append(message);
            }

            if (!string.IsNullOrEmpty(caption))
            {
                caption = StripAmpersand(caption);
            }

            ShowErrorMessage(owner, caption, name, fullMsg.ToString());
        }
        /// <summary>
        /// Shows an error message in a MessageBox
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="ex">An Exception from which to get the error</param>
        /// <param name="bTopMost">If true forces the message box to be topmost
        /// over all windows</param>
        public static void ShowErrorMessage(IWin32Window owner, Exception ex, bool bTopMost)
        {
            if (ex == null)
            {
                return;
            }

            string message = ex.Message;

            Control OwnerControl = null;
            // A top-most box with no owner is parented to the foreground window, which may belong
            // to another process. Without top-most, the active window of this thread is used
            // instead.
            if (owner == null && bTopMost)
            {
                IntPtr handle = User32.GetForegroundWindow();
                OwnerControl = User32.GetWindowFromHandle(handle);
            }
            else
            {
                if (owner == null)
                {
                    IntPtr handle = User32.GetActiveWindow();
                    owner = User32.GetWindowFromHandle(handle);
                }
            }

            if (OwnerControl != null)
            {
                // A foreground window without a created handle is not used as owner; the box is
                // then shown unowned.
                if (OwnerControl.IsHandleCreated)
                {
                    owner = OwnerControl;
                }
            }

            ShowErrorMessage(owner, null, null, message, bTopMost);
        }

        /// <summary>
        /// Displays an error message dialog.
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The error message.</param>
        /// <param name="bTopMost">If true forces the message box to be topmost
        /// over all windows</param>
        public static void ShowErrorMessage(IWin32Window owner, string caption, string name, string message, bool bTopMost)
        {
            AFMessageBox amb = null;
            try
            {
                amb = new AFMessageBox();

                StringBuilder fullMsg = new StringBuilder();
                // Only a null caption gets the default text. An empty caption stays empty unless a
                // name is given, in which case the default is combined with the name instead.
                if (caption == null)
                {
                    caption = OSIsoft.AF.UI.Properties.Resources.LABEL_Error;
                }

                if (!string.IsNullOrEmpty(name))
                {
                    if (!string.IsNullOrEmpty(caption))
                    {
                        // When a name is given, the caption becomes the name combined with the
                        // caption through MSG_NameExtender. The message text itself is unchanged.
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, caption);
                    }
                    else
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, OSIsoft.AF.UI.Properties.Resources.LABEL_Error);
                    }

                    caption = fullMsg.ToString();
                }

                amb.Message = message;
                amb.Title = caption;
                amb.PlayAlert = true;
                amb.TopMost = bTopMost;
                amb.ShowDialog(owner);
            }
            finally
            {
                if (amb != null)
                {
                    amb.Dispose();
                    amb = null;
                }
            }
        }

        /// <summary>
        /// Shows an error message in a MessageBox with "Retry", "Cancel" buttons
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The error message.</param>
        /// <param name="bTopMost">If true forces the message box to be topmost
        /// over all windows</param>
        public static DialogResult ShowRetryCancel(IWin32Window owner, string caption, string name, string message, bool bTopMost)
        {
            AFMessageBox amb = null;
            // Cancel is returned if the dialog never produces a result. If ShowDialog throws, the
            // exception propagates and the dialog is still disposed.
            DialogResult result = System.Windows.Forms.DialogResult.Cancel;
            try
            {
                amb = new AFMessageBox();

                StringBuilder fullMsg = new StringBuilder();
                if (caption == null)
                {
                    caption = OSIsoft.AF.UI.Properties.Resources.CAPTION_RetryCancel;
                }
                
                if (!string.IsNullOrEmpty(name))
                {
                    if (!string.IsNullOrEmpty(caption))
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, caption);
                    }
                    else
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, OSIsoft.AF.UI.Properties.Resources.CAPTION_RetryCancel);
                    }
                    caption = fullMsg.ToString();
                }

                amb.Title = caption;
                amb.RetryCancel = true;
                amb.Message = message;
                amb.PlayAlert = true;
                amb.TopMost = bTopMost;
                result = amb.ShowDialog(owner);
            }
            finally
            {
                if (amb != null)
                {
                    amb.Dispose();
                    amb = null;
                }
            }

            return result;
        }

        public static DialogResult ShowRetryCancel(IWin32Window owner, Exception ex, bool bTopMost)
        {
            if (ex == null)
            {
                // A null exception counts as Cancel, so callers that retry on Retry will stop.
                return System.Windows.Forms.DialogResult.Cancel;
            }

            string message = ex.Message;

            Control OwnerControl = null;
            if (owner == null && bTopMost)
            {
                IntPtr handle = User32.GetForegroundWindow();
                OwnerControl = User32.GetWindowFromHandle(handle);
            }
            else
            {
                if (owner == null)
                {
                    IntPtr handle = User32.GetActiveWindow();
                    owner = User32.GetWindowFromHandle(handle);
                }
            }

            if (OwnerControl != null)
            {
                if (OwnerControl.IsHandleCreated)
                {
                    owner = OwnerControl;
                }
            }

            return ShowRetryCancel(owner, null, null, message, bTopMost);
        }

        public static DialogResult ShowRetryCancel(IWin32Window owner, string caption, string name, string message)
        {
            return ShowRetryCancel(owner, caption, name, message, false);
        }

        /// <summary>
        /// Shows an error message in a MessageBox.
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The error message.</param>
        public static void ShowErrorMessage(IWin32Window owner, string caption, string name, string message)
        {
            ShowErrorMessage(owner, caption, name, message, false);
        }

        /// <summary>
        /// Shows an question message in a MessageBox.
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The question message.</param>
        /// <returns>A <see cref="System.Windows.Forms.DialogResult"/></returns>
        public static DialogResult ShowQuestionMessage(IWin32Window owner, string caption, string name, string message)
        {
            StringBuilder fullMsg = new StringBuilder();
            if (caption == null)
            {
                caption = OSIsoft.AF.UI.Properties.Resources.CAPTION_Question;
            }

            if (!string.IsNullOrEmpty(name))
            {
                if (!string.IsNullOrEmpty(caption))
                {
                    fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, caption);
                }
                else
                {
                    fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, OSIsoft.AF.UI.Properties.Resources.CAPTION_Question);
                }

                caption = fullMsg.ToString();
            }

            // Unlike the other helpers, this uses the standard MessageBox rather than
            // AFMessageBox, so it plays no alert and has no top-most option.
            return MessageBox.Show(owner, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Shows an information message in a MessageBox.
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The info message.</param>
        public static void ShowInfoMessage(IWin32Window owner, string caption, string name, string message)
        {
            AFMessageBox amb = null;
            try
            {
                amb = new AFMessageBox();

                StringBuilder fullMsg = new StringBuilder();
                if (caption == null)
                {
                    caption = OSIsoft.AF.UI.Properties.Resources.CAPTION_Info;
                }

                if (!string.IsNullOrEmpty(name))
                {
                    if (!string.IsNullOrEmpty(caption))
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, caption);
                    }
                    else
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, OSIsoft.AF.UI.Properties.Resources.CAPTION_Info);
                    }
                    caption = fullMsg.ToString();
                }

                amb.Message = message;
                amb.Title = caption;
                amb.SetStandardIcon(System.Windows.Forms.MessageBoxIcon.Asterisk);
                amb.ShowDialog(owner);
            }
            finally
            {
                if (amb != null)
                {
                    amb.Dispose();
                    amb = null;
                }
            }
        }

        /// <summary>
        /// Shows a Warning message box
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The message.</param>
        public static void ShowWarningMessage(IWin32Window owner, string caption, string name, string message)
        {
            AFMessageBox amb = null;
            try
            {
                amb = new AFMessageBox();

                StringBuilder fullMsg = new StringBuilder();
                if (caption == null)
                {
                    caption = OSIsoft.AF.UI.Properties.Resources.CAPTION_Warning;
                }

                if (!string.IsNullOrEmpty(name))
                {
                    if (!string.IsNullOrEmpty(caption))
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, caption);
                    }
                    else
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, OSIsoft.AF.UI.Properties.Resources.CAPTION_Warning);
                    }

                    caption = fullMsg.ToString();
                }

                amb.Message = message;
                amb.Title = caption;
                amb.SetStandardIcon(System.Windows.Forms.MessageBoxIcon.Exclamation);
                amb.ShowDialog(owner);
            }
            finally
            {
                if (amb != null)
                {
                    amb.Dispose();
                    amb = null;
                }
            }
        }

        /// <summary>
        /// Shows an error message in a MessageBox with "Retry", "Ignore" buttons
        /// </summary>
        /// <param name="owner">
        /// The window that owns this dialog. If <c>null</c> then no owner is
        /// specified.
        /// </param>
        /// <param name="caption">The caption of the MessageBox.</param>
        /// <param name="name">The name of the object in error.</param>
        /// <param name="message">The error message.</param>
        /// <returns>True if the user clicked "Ignore"; false otherwise.</returns>
        public static bool ShowRetryIgnoreMessage(IWin32Window owner, string caption, string name, string message)
        {
            bool result = false;

            AFMessageBox amb = null;
            try
            {
                amb = new AFMessageBox();
                amb.RetryIgnore = true;

                StringBuilder fullMsg = new StringBuilder();
                if (caption == null)
                {
                    caption = OSIsoft.AF.UI.Properties.Resources.CAPTION_RetryIgnore;
                }

                if (!string.IsNullOrEmpty(name))
                {
                    if (!string.IsNullOrEmpty(caption))
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, caption);
                    }
                    else
                    {
                        fullMsg.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, OSIsoft.AF.UI.Properties.Resources.CAPTION_RetryIgnore);
                    }

                    caption = fullMsg.ToString();
                }

                amb.Message = message;
                amb.Title = caption;
                amb.SetStandardIcon(System.Windows.Forms.MessageBoxIcon.Question);
                amb.ShowDialog(owner);

                // This is read before the finally block disposes the dialog. Any result other than
                // Ignore, including closing the window, yields false.
                result = amb.UserPressedIgnore;
            }
            finally
            {
                if (amb != null)
                {
                    amb.Dispose();
                    amb = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Get the active Control before a dialog box showing.
        /// </summary>
        /// <returns></returns>
        public static Control GetValidationControl()
        {
            Control ctrl = User32.GetControlFocus();
            return ctrl;
        }

        /// <summary>
        /// Restore focus to the control that had the focus before the message box was shown.
        /// </summary>
        /// <param name="focusControl">The target Control to focus.</param>
        public static void RestoreValidationControl(Control focusControl)
        {
            if (focusControl == null)
            {
                return;
            }

            bool causesValidation = false;
            try
            {
                // The previous CausesValidation value is saved first so the finally block can
                // restore it even if Focus throws.
                causesValidation = focusControl.CausesValidation;
                // WinForms validates the control losing focus only when the control receiving
                // focus has CausesValidation set. Turning it off here moves focus back without
                // firing Validating on whatever control currently holds focus.
                focusControl.CausesValidation = false;
                focusControl.Focus();
            }
            catch
            {
                // Ignore any errors.
            }
            finally
            {
                if (focusControl != null)
                {
                    focusControl.CausesValidation = causesValidation;
                }
            }
        }
        #endregion

        #region Methods used by UserControl derived classes to laying out windows across dpi

        /// <summary>
        /// Determines if two rectangles would be considered intersecting.
        /// The rectangles are inflated by 2 pixels before checking.
        /// </summary>
        /// <param name="rect1">The first rectangle.</param>
        /// <param name="rect2">The second rectangle.</param>
        /// <returns>
        /// <c>true</c> if intersecting, <c>false</c> if not.
        /// </returns>
        internal static bool Intersects(Rectangle rect1, Rectangle rect2)
        {
            // Each rectangle grows by 2 pixels on every side, so gaps under 4 pixels count as
            // intersecting. A 3-pixel gap intersects; a 4-pixel gap does not.
            rect1.Inflate(2, 2);
            rect2.Inflate(2, 2);
            return rect1.IntersectsWith(rect2);
        }

        /// <summary>
        /// Centers one rect into the other and returns the top left point for
        /// the inner rect. The location is adjusted so that the inner control
        /// is still visible within the outer.
        /// </summary>
        /// <param name="inner">The inner rect.</param>
        /// <param name="outer">The outer rect.</param>
        /// <returns>
        /// The new point for the inner rect, adjusted within the outer.
        /// </returns>
        internal static Point CenterInRectangle(Rectangle inner, Rectangle outer)
        {
            int newLeft = inner.X;
            int newTop = inner.Y;

            if (inner.Right > outer.Right)
            {
                // When inner runs past outer's right edge, it is offset by half the width
                // difference but never left of outer. Example: outer 0..100 and inner 80 wide at X
                // 50 gives Left 10.
                int newX = System.Math.Max(outer.Left, outer.Left + System.Math.Abs(inner.Width - outer.Width) / 2);
                newLeft = newX;
            }
            else
            {
                // The plain centering can give a Left smaller than outer.X when inner is wider
                // than outer.
                newLeft = outer.X + (outer.Width - inner.Width) / 2;
            }

            if (inner.Bottom > outer.Bottom)
            {
                int newY = System.Math.Max(outer.Top, outer.Top + System.Math.Abs(inner.Height - outer.Height) / 2);
                newTop = newY;
            }
            else
            {
                newTop = outer.Y + (outer.Height - inner.Height) / 2;
            }

            return new Point(newLeft, newTop);
        }

        /// <summary>
        /// Returns the point for the top left corner such that the width
        /// and height are centered inside the rectangle.
        /// </summary>
        /// <param name="rect">The outer rectangle</param>
        /// <param name="width">The inner width</param>
        /// <param name="height">The inner height</param>
        /// <returns>
        /// The new point for the top left corner.
        /// </returns>
        /// <remarks>
        /// We don't need to do automatic CJK checks for the sizes because
        /// scropped versions will be detected elsewhere and we won't need
        /// to do this adjustment.
        /// </remarks>
        internal static Point GetCenterLocation(Rectangle rect, int width, int height)
        {
            return new Point(
                rect.X + (rect.Width - width) / 2,
                rect.Y + (rect.Height - height) / 2);
        }

        /// <summary>
        /// Returns the point for the top left corner such that the width
        /// and height are centered inside the rectangle.
        /// </summary>
        /// <param name="rect">The outer rectangle</param>
        /// <param name="size">The inner rectangle describing the width and height</param>
        /// <returns>
        /// The new point for the top left corner.
        /// </returns>
        /// <remarks>
        /// We don't need to do automatic CJK checks for the sizes because
        /// scropped versions will be detected elsewhere and we won't need
        /// to do this adjustment.
        /// </remarks>
        internal static Point GetCenterLocation(Rectangle rect, Size size)
        {
            return new Point(
                rect.X + (rect.Width - size.Width) / 2,
                rect.Y + (rect.Height - size.Height) / 2);
        }

        /// <summary>
        /// Returns the maximum margin in x direction.
        /// </summary>
        /// <param name="controls">
        /// The controls array
        /// </param>
        /// <returns>
        /// <c>int</c> of max margin x
        /// </returns>
        private static int GetHorizontalSpacing(Control[] controls)
        {
            if (controls == null || controls.Length <= 1)
            {
                // No spacing if not enough controls.
                return 0;
            }

            // Determine space
            int spacing = 0;
            for (int i = 1; i < controls.Length; i++)
            {
                Control first = controls[i - 1];
                Control second = controls[i];

                if (first != null)
                {
                    // The gap is the largest right margin or left margin between neighbours.
                    // Example: margins 3 and 6 give 6. Null entries are skipped.
                    if (spacing < first.Margin.Right)
                    {
                        spacing = first.Margin.Right;
                    }
                }

                if (second != null)
                {
                    if (spacing < second.Margin.Left)
                    {
                        spacing = second.Margin.Left;
                    }
                }
            }

            return spacing;
        }

        /// <summary>
        /// Returns the maximum margin in y direction.
        /// </summary>
        /// <param name="controls">
        /// The controls array
        /// </param>
        /// <returns>
        /// <c>int</c> of max margin y
        /// </returns>
        private static int GetVerticalSpacing(Control[] controls)
        {
            if (controls == null || controls.Length <= 1)
            {
                // No spacing if not enough controls.
                return 0;
            }

            // Determine space
            int spacing = 0;
            for (int i = 1; i < controls.Length; i++)
            {
                Control first = controls[i - 1];
                Control second = controls[i];

                if (first != null)
                {
                    if (spacing < first.Margin.Bottom)
                    {
                        spacing = first.Margin.Bottom;
                    }
                }

                if (second != null)
                {
                    if (spacing < second.Margin.Top)
                    {
                        spacing = second.Margin.Top;
                    }
                }
            }

            return spacing;
        }

        /// <summary>
        /// Gets the minimum control width for a window.
        /// </summary>
        /// <value>kMinimumControlWidth</value>
        internal static int MinimumControlWidth
        {
            get
            {
                return kMinimumControlWidth;
            }
        }

        /// <summary>
        /// Returns whether overlapping controls exist.
        /// </summary>
        /// <param name="controls">The array of controls to check.</param>
        /// <returns><c>true</c> if overlapping, <c>false</c> if not.</returns>
        public static bool OverlappingHorizontalControlsExist(params Control[] controls)
        {
            return OverlappingHorizontalControlsExist(controls, false);
        }

        /// <summary>
        /// Returns whether overlapping controls exist.
        /// </summary>
        /// <param name="controls">The array of controls to check.</param>
        /// <param name="visibleOnly">
        /// If <c>true</c> the overlap will occur among visible controls.
        /// </param>
        /// <returns><c>true</c> if overlapping, <c>false</c> if not.</returns>
        public static bool OverlappingHorizontalControlsExist(Control[] controls, bool visibleOnly)
        {
            if (controls == null || controls.Length <= 1)
            {
                return false;
            }

            for (int index = 0; index < controls.Length - 1; index++)
            {
                Control controlI = controls[index];

                if (controlI != null)
                {
                    if (visibleOnly && !controlI.Visible)
                    {
                        continue;
                    }

                    for (int index2 = index + 1; index2 < controls.Length; index2++)
                    {
                        Control controlJ = controls[index2];

                        if (controlJ == null)
                        {
                            continue;
                        }

                        if (visibleOnly && !controlJ.Visible)
                        {
                            continue;
                        }

                        // The same control listed twice is not reported as overlapping itself.
                        if (object.Equals(controlI, controlJ))
                        {
                            continue;
                        }

                        if (ControlSorter.OverlapAlongHorizontal(controlI, controlJ))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Find first horizontaloverlapping among the controls passed in against the
        /// collection of controls.
        /// </summary>
        /// <param name="controlCollection">
        /// The control collection to compare against.
        /// </param>
        /// <param name="controls">The array of controls to check.</param>
        /// <param name="visibleOnly">
        /// If <c>true</c> the overlap will occur among visible controls.
        /// </param>
        /// <param name="findRightMost">
        /// If <c>true</c> the right most location will receive the rightmost
        /// right value. This indicates how much the controls must be adjusted
        /// in the x direction to reduce overlap.
        /// If <c>false</c> then the first overlapping control found will
        /// exit the function and not look for more overlaps.
        /// </param>
        /// <param name="rightMost">rightmost value calculated</param>
        /// <returns><c>true</c> if overlapping, <c>false</c> if not.</returns>
        internal static bool FindHorizontalOverlap(Control.ControlCollection controlCollection, Control[] controls, bool visibleOnly, bool findRightMost, out int rightMost)
        {
            rightMost = int.MinValue;
            if (controlCollection == null || controlCollection.Count <= 0)
            {
                return false;
            }

            if (controls == null || controls.Length == 0)
            {
                return false;
            }

            bool result = false;
            foreach (Control control in controlCollection)
            {
                if (control == null)
                {
                    continue;
                }

                if (visibleOnly && !control.Visible)
                {
                    continue;
                }

                for (int index2 = 0; index2 < controls.Length; index2++)
                {
                    Control controlJ = controls[index2];

                    if (controlJ == null)
                    {
                        continue;
                    }

                    if (visibleOnly && !controlJ.Visible)
                    {
                        continue;
                    }

                    // An overlap needs both axes; sharing a column or a row alone is not enough.
                    if (ControlSorter.OverlapAlongHorizontal(control, controlJ)
                        && ControlSorter.OverlapAlongVertical(control, controlJ))
                    {
                        result = true;

                        // Without findRightMost the first overlap ends the search, and rightMost
                        // stays int.MinValue.
                        if (!findRightMost)
                        {
                            // we can exit since we found the modified path
                            return true;
                        }

                        if (control.Parent != null)
                        {
                            // rightMost is in screen coordinates. It stays int.MinValue when
                            // nothing overlaps or the overlapping control has no parent.
                            int rightMostNow = control.Parent.PointToScreen(new Point(control.Right, 0)).X;
                            rightMost = System.Math.Max(rightMostNow, rightMost);
                        }
                    }
                }
            }

			return result;
        }

        /// <summary>
        /// Ensures that the controls flow from left to right and that there
        /// is no overlap.
        /// </summary>
        /// <param name="controls">Controls to space.</param>
        /// <param name="space">Space between controls.</param>
        /// <param name="forceLayout">
        /// If <c>true</c> then the layout will occur even if no overlaps exist.
        /// If <c>false</c> then the layout will only happen if overlaps exist.
        /// </param>
        internal static void EnsureHorizontalOrder(Control[] controls, int space, bool forceLayout)
        {
            if (controls == null || controls.Length <= 1)
            {
                return;
            }

            if (space < 0)
            {
                // A negative space means use the largest margin between neighbouring controls.
                space = GetHorizontalSpacing(controls);
            }

            if (!forceLayout && !OverlappingHorizontalControlsExist(controls))
            {
                return;
            }

            // Otherwise we are forcing, calling this function will bring
            // the controls into order and ensure no overlaps.
            int left = 0;
            bool bFirst = true;
            for (int index = 0; index < controls.Length; index++)
            {
                Control control = controls[index];
                if (control != null)
                {
                    if (bFirst)
                    {
                        bFirst = false;
                        // The first non-null control keeps its position and anchors the rest.
                        left = control.Right;
                    }
                    else
                    {
                        control.Left = left + space;
                        left = control.Right;
                    }
                }
            }
        }

        /// <summary>
        ///  Fixes the parent overlay problem
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <returns><c>true</c> if changes in fix</returns>
        internal static bool FixParentOverlap(Control[] controls)
        {
            if (controls == null || controls.Length == 0)
            {
                return false;
            }

            // All controls must be non-null and share one parent; otherwise nothing is done.
            Control parent = GetCommonParent(controls);

            // Only deal with controls that share a common parent.
            if (parent == null)
            {
                return false;
            }

            // Load the controls into a generic list class to get the
            // sort functions.
            List<Control> sortedList = new List<Control>(controls);
            ControlSorter sorter = new ControlSorter(SortOrder.Ascending, true);
            sortedList.Sort(sorter);

            // Now that the controls are sorted, get the last control in the
            // list.
            int last = sortedList.Count - 1;

            // See if it overlaps
            if ((sortedList[last].Right - (parent.ClientRectangle.Right - parent.Padding.Right)) > 0)
            {
                LayoutHorizontallyInParent(parent, sortedList);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the controls to the dictionary if it is not already in there
        /// </summary>
        /// <param name="control">The control to add</param>
        /// <param name="layout">
        /// On return, if layout does not contain control, it will
        /// </param>
        private static void AddToDictionary(Control control, ref Dictionary<Control, List<Control>> layout)
        {
            if (control == null)
            {
                return;
            }

            if (layout == null)
            {
                layout = new Dictionary<Control, List<Control>>();
            }

            if (layout.ContainsKey(control))
            {
                return;
            }

            // Copy the key collection
            List<Control> keys = new List<Control>(layout.Keys);

            // The first control becomes a row key; later controls join the first key they overlap
            // vertically. The result groups controls into rows.
            if (keys == null || keys.Count <= 0)
            {
                // No keys to check, special message with an empty list
                List<Control> addControlList = new List<Control>();
                addControlList.Add(control);
                layout[control] = addControlList;
                // Nothing further to do, exiting.
                return;
            }

            // Loop through all known key controls (typically labels)
            foreach (Control key in keys)
            {
                // Check to see if overlap
                if (ControlSorter.OverlapAlongVertical(control, key))
                {
                    List<Control> overlappedList = layout[key];
                    overlappedList.Add(control);
                    layout[key] = overlappedList;
                    return;
                }
            }

            // Otherwise did not find an overlap, so add list
            List<Control> addList = new List<Control>();
            addList.Add(control);
            layout[control] = addList;
        }

        /// <summary>
        /// Determines if the control type can be auto size.
        /// It is used where we refer to the net preferred required width
        /// of a control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>
        /// <c>true</c> if the can be auto size, otherwise <c>false</c>.
        /// </returns>
        private static bool AutoSizeRelevant(Control control)
        {
            if (control == null)
            {
                return false;
            }

            return (control is CheckBox)
                || (control is Label)
                || (control is RadioButton);
        }

        /// <summary>
        /// Get the maximum preferred width
        /// </summary>
        /// <param name="layout">The layout dictionary</param>
        /// <param name="leftMost">
        /// On exit, the left most left value encountered.
        /// </param>
        /// <param name="rightMost">
        /// On exit, the right most right value encountered.
        /// </param>
        /// <returns></returns>
        private static int GetMaximumPreferredWidth(Dictionary<Control, List<Control>> layout, ref int leftMost, ref int rightMost)
        {
            int maxAdjWidth = 0;

            if (layout != null && layout.Count > 0)
            {
                foreach (KeyValuePair<Control, List<Control>> pair in layout)
                {
                    int adjustedWidth = 0;

                    foreach (Control control in pair.Value)
                    {
                        if (control == null)
                        {
                            continue;
                        }

                        if (control.Left < leftMost)
                            leftMost = control.Left;
                        if (control.Right > rightMost)
                            rightMost = control.Right;

                        // Only auto-size labels, check boxes and radio buttons count at their real
                        // width. Every other control counts as MinimumControlWidth, because it
                        // could shrink to that. Example: a 60-wide auto-size label with margin 3
                        // plus a text box with margin 3 gives 63 + 33 = 96.
                        if (control.AutoSize && AutoSizeRelevant(control))
                        {
                            adjustedWidth += control.Width + control.Margin.Left;
                        }
                        else
                        {
                            adjustedWidth += MinimumControlWidth + control.Margin.Left;
                        }
                    }

                    if (adjustedWidth > maxAdjWidth)
                    {
                        maxAdjWidth = adjustedWidth;
                    }
                }
            }

            return maxAdjWidth;
        }

        /// <summary>
        /// Returns a calculated width of all controls.
        /// </summary>
        /// <param name="controls">
        /// Controls to space.
        /// </param>
        /// <returns></returns>
        internal static int GetMinimumWidth(Control relativeTo, Control.ControlCollection controls)
        {
            if (controls == null || controls.Count <= 0)
            {
                return 0;
            }

            Dictionary<Control, List<Control>> layout = new Dictionary<Control, List<Control>>();

            foreach (Control control in controls)
            {
                // ignore null controls
				if (control != null)
				{ 
					AddToDictionary(control, ref layout);
				}
            }

            int widthCalculatedLeft = int.MaxValue;
            int widthCalculatedRight = int.MinValue;
            int retVal = GetMaximumPreferredWidth(layout, ref widthCalculatedLeft, ref widthCalculatedRight);

            Control parent = controls.Owner;
            if (parent != null)
            {
                // Space in the parent beyond the controls' span is kept as fixed padding. It is
                // never negative.
                int diff = System.Math.Max(0, parent.Width - (widthCalculatedRight - widthCalculatedLeft));
                retVal += diff;
                if (relativeTo != null)
                {
                    widthCalculatedLeft = relativeTo.PointToClient(parent.PointToScreen(new Point(widthCalculatedLeft, 0))).X;
                    widthCalculatedRight = relativeTo.PointToClient(parent.PointToScreen(new Point(widthCalculatedRight, 0))).X;
                }
            }
            return retVal;
        }

        internal static int GetLeftMost(Control[] controls, out int rightMost)
        {
            rightMost = int.MinValue;
            if (controls == null || controls.Length == 0)
                return 0;

            int leftMost = int.MaxValue;
            foreach (Control control in controls)
            {
                if (control != null)
                {
                    if (control.Left < leftMost)
                    {
                        leftMost = control.Left;
                    }

                    // Keep track for out parameter
                    if (control.Right > rightMost)
                        rightMost = control.Right;
                }
            }

            return leftMost;
        }

        /// <summary>
        /// Returns how many pixels there is between the right edge of the control
        /// and the right inside edge of the parent.
        /// If control.Parent is null then 0 is returned.  If the difference is negative
        /// then it will be returned but there should be no instances where this happens.
        /// </summary>
        /// <param name="control">The control</param>
        /// <returns>The width of the border used in URI</returns>
        internal static int HorizontalBorderWidth(Control control)
        {
            if (control == null)
            {
                return 0;
            }

            // Do NOT do a CJK adjustment here as this is used to determine how much
            // of a cropped window has been bumped off the screen.
            return System.Math.Max(0, control.Width - control.ClientSize.Width);
        }

        /// <summary>
        /// Adjust the minimum width of a given parent.  This function is
        /// used where we have controls whose margins and width are all unknown.
        /// </summary>
        /// <param name="parent">The parent containing the controls.</param>
        /// <param name="controls">
        /// The controls to resize (should <b>NOT</b> include the resizableControl,
        /// as this will be added in this method).
        /// </param>
        /// <param name="resizableControl">
        /// An auto size control that will be set to minimum size.
        /// If the resizableControl was not previously within the controls array, then
        /// it will not ever be added back.
        /// </param>
        /// <param name="space">How much control to control spacing in x.</param>
        /// <param name="ignoreResizableControl">
        /// If <c>true</c> then the resizableControl width will not take part in the calculation
        /// for the minimum width.
        /// </param>
        /// <returns><c>true</c> if size will change, <c>false</c> otherwise.</returns>
        internal static bool AdjustMinimumWidth(Control parent, Control[] controls, Control resizableControl, int space, bool ignoreResizableControl)
        {
            if (parent == null || controls == null || controls.Length == 0)
            {
                return false;
            }

            int minWidth = GetMinimumWidth(controls, resizableControl, space, ignoreResizableControl);

            int widthDiff = System.Math.Max(0, parent.Width - parent.ClientSize.Width);

            // The minimum size includes the window frame, so the frame width is subtracted before
            // comparing against the client width the controls need.
            if (minWidth > parent.MinimumSize.Width - widthDiff)
            {
                int margins = widthDiff;
                // Padding to the right of the last array element is preserved in the new minimum.
                // That element must not be null.
                margins += System.Math.Max(0, parent.ClientSize.Width - controls[controls.Length - 1].Right);

                // Pad for window decoration.
                parent.MinimumSize = new Size(minWidth + margins, parent.MinimumSize.Height);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adjust the minimum height of a given parent.  This function is
        /// used where we have controls whose margins and width are all unknown.
        /// </summary>
        /// <param name="parent">The parent containing the controls.</param>
        /// <param name="controls">
        /// The controls to resize (should <b>NOT</b> include the resizableControl,
        /// as this will be added in this method).
        /// </param>
        /// <param name="space">How much control to control spacing in y.</param>
        /// <returns></returns>
        internal static bool AdjustMinimumHeight(Control parent, Control[] controls, int space)
        {
            if (parent == null || controls == null || controls.Length == 0)
            {
                return false;
            }

            int minHeight = GetMinimumHeight(controls, space);

            if (minHeight > parent.MinimumSize.Height)
            {
                // The frame height plus the gap below the last control are kept as padding, the
                // same way AdjustMinimumWidth does for width.
                int verticalFrame = System.Math.Max(0, parent.Height - parent.ClientSize.Height);

                // Pad for window decoration.
                verticalFrame += System.Math.Max(0, parent.ClientSize.Height - controls[controls.Length - 1].Bottom);
                parent.MinimumSize = new Size(parent.MinimumSize.Width, minHeight + verticalFrame);
                return true;
            }

            return false;
        }

        internal static int GetMinimumWidth(Control[] controls, Control resizableControl, int space, bool ignoreResizableControl)
        {
            int minWidth = 0;

            if (controls == null || controls.Length == 0)
            {
                return minWidth;
            }

            // A negative space means use the largest margin between neighbours, with the resizable
            // control included in that calculation.
            if (space < 0)
            {
                // Only adjust the distance between the controls in the array
                List<Control> list = new List<Control>(controls);
                if (resizableControl != null && !list.Contains(resizableControl))
                {
                    // Add the resizable control so it is factored into the space calc.
                    list.Add(resizableControl);
                }
                space = GetHorizontalSpacing(list.ToArray());
            }

            // Need to account for space to left of first label (to pad).
            minWidth = controls[0].Left;

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    if (!ignoreResizableControl)
                    {
                        // When no resizable control is given, the first non-auto-size control
                        // takes that role.
                        if (resizableControl == null && !control.AutoSize)
                        {
                            resizableControl = control;
                        }

                        if (!object.Equals(resizableControl, control))
                        {
                            minWidth += control.Width + space;
                        }
                        else
                        {
                            // The resizable control counts only MinimumControlWidth and no spacing
                            // after it.
                            minWidth += MinimumControlWidth;
                        }
                    }
                    else
                    {
                        minWidth += control.Width + space;
                    }
                }
            }

            return minWidth;
        }

        internal static int GetMinimumHeight(Control[] controls, int space)
        {
            int minHeight = 0;

            if (controls == null || controls.Length == 0)
            {
                return minHeight;
            }

            if (space < 0)
            {
                space = GetVerticalSpacing(controls);
            }

            // Need to account for space above first label (to pad).
            minHeight = controls[0].Top;

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    minHeight += control.Height + space;
                }
            }

            return minHeight;
        }

        private static void EnsureMinimumControlSizeWidthSet(Control control)
        {
            if (control == null)
            {
                return;
            }

            if (control.MinimumSize.Width >= MinimumControlWidth)
            {
                return;
            }

            // Only the width floor is raised; the existing minimum height is kept.
            control.MinimumSize = new Size(MinimumControlWidth, control.MinimumSize.Height);
        }

        private static void WriteOutOrder(Control[] controls)
        {
            if (controls == null || controls.Length == 0)
            {
                return;
            }

            foreach (Control control in controls)
            {
            }
        }

        /// <summary>
        /// Ensures that the controls are laid out in order from left to right, that no
        /// overlap exists, and if the group exceeds maximumWidth, that resizableControl
        /// will be resized to ensure a total width of maximumWidth.
        /// </summary>
        /// <param name="controls">Controls to layout.</param>
        /// <param name="resizableControl">
        /// A control that may be resized smaller to ensure that the group
        /// total does not exceed maximumWidth.  The control will be resized larger if
        /// needed.  This parameter may be <c>null</c> if no resize is required.
        /// </param>
        /// <param name="space">Space between controls.</param>
        /// <param name="forceLayout">
        /// If <c>true</c> then the layout will occur even if no overlaps exist.
        /// <c>true</c> can be a performance waste if you don't care to force all controls
        /// to the left and arrange them left to right.
        /// </param>
        /// <param name="maximumWidth">
        /// The maximum width of control which if the controls exceed, the resizableControl
        /// will be adjusted.
        /// </param>
        /// <returns><c>true</c> if controls changed in function, <c>false</c> otherwise.</returns>
        internal static bool LayoutControlsHorizontal(
            Control[] controls,
            Control resizableControl,
            int space,
            bool forceLayout,
            int maximumWidth)
        {
            if (controls == null || controls.Length <= 1)
            {
                // Don't do anything, it is sorted, if only one control or null.
                return false;
            }

            if (maximumWidth > 0)
            {
                if (space < 0)
                {
                    List<Control> list = new List<Control>(controls);
                    if (resizableControl != null && !list.Contains(resizableControl))
                        list.Add(resizableControl);
                    space = GetHorizontalSpacing(list.ToArray());
                }

                // The group's left edge comes from the first element. Because Math.Max uses this
                // same value, leftMost never goes below controls[0].Left.
                int leftMost = controls[0].Left;
                int maxLeftmost = leftMost;
                int controlWidth = 0;
                List<Control> errorcontrols = new List<Control>();

                // Need to move any of the controls that are too far left.
                foreach (Control control in controls)
                {
                    if (control == null)
                    {
                        continue;
                    }

                    errorcontrols.Add(control);
                    if (control.Left < leftMost)
                    {
                        leftMost = System.Math.Max(maxLeftmost, control.Left);
                    }

                    if (resizableControl == null && !control.AutoSize)
                    {
                        // Pick the first available control to resize.
                        resizableControl = control;
                    }

                    // The resizable control's own width is left out here and added below at no
                    // less than MinimumControlWidth.
                    if (!object.Equals(resizableControl, control))
                    {
                        controlWidth += control.Width + space;
                    }
                }

                // The resizable control is added to the laid-out set even if it was not in the
                // array, so it takes part in the sort and the reflow.
                if (resizableControl != null && !errorcontrols.Contains(resizableControl))
                {
                    errorcontrols.Add(resizableControl);
                }
                EnsureMinimumControlSizeWidthSet(resizableControl);


                // Sort them again so that later iterations have the correct order.
                errorcontrols.Sort(new ControlSorter(SortOrder.Ascending, true));

                // Now get total width of all the controls
                controlWidth += leftMost;

                if (resizableControl != null)
                {
                    if (resizableControl.Left < leftMost)
                    {
                        // Use the minimum left set in array list
                        leftMost = resizableControl.Left;
                    }

                    // Keep track of the old to write out where the state is beginning.
                    int oldControlWidth = controlWidth;

                    // Now to the current width, but without pulling in the resizable control,
                    // but adding at least the minimum control width always.
                    if (resizableControl != null)
                    {
                        // Remember when we include the resizable control that we always account for MinimumControlWidth as well
                        controlWidth += System.Math.Max(MinimumControlWidth, resizableControl.Width) + space;
                    }

                    // Example: leftMost 10, two fixed controls 100 wide with space 6 give 222; a
                    // resizable control 200 wide brings the total to 428. With maximumWidth 300 it
                    // is set to 300 - 222 = 78, and never below MinimumControlWidth.
                    if (controlWidth > maximumWidth && resizableControl != null)
                    {
                        // Too big, we need to resize the resizableControl to get the new width.
                        int finalWidth = maximumWidth - oldControlWidth;
                        if (finalWidth < MinimumControlWidth)
                        {
                            finalWidth = MinimumControlWidth;
                        }

                        // Resize test
                        resizableControl.Width = finalWidth;

                        // Laying out getting everything sorted so we have the new resizable
                        int left = leftMost;
                        // After the resize every control is repositioned from leftMost, each one
                        // space after the previous control's right edge.
                        foreach (Control control in errorcontrols)
                        {
                            control.Left = left;
                            left = control.Right + space;
                        }

                        return true;
                    }
                }

                // Otherwise no resize needed, so do the default layout.
                bool retVal = LayoutControlsHorizontal(errorcontrols.ToArray(), space, forceLayout);

                return retVal;
            }

            return false;
        }

        /// <summary>
        /// Ensure the fixed controls pass in have auto-size attribute = true, and
        /// fills the rest of the controls passed in based on that.  It lays out
        /// the controls left to right, sharing the extra space with all dynamic controls.
        /// </summary>
        /// <param name="controls">Controls to layout.</param>
        /// <param name="space">Space between controls.</param>
        /// <param name="forceLayout">
        /// If <c>true</c> then the layout will occur even if no overlaps exist.
        /// <c>true</c> can be a performance waste if you don't care to force all controls
        /// to the left and arrange them left to right.
        /// </param>
        /// <param name="maximumWidth">
        /// The maximum width of control for the group.
        /// </param>
        /// <returns><c>true</c> if controls changed in function, <c>false</c> otherwise.</returns>
        internal static bool LayoutFixedControlsHorizontally(
            Control[] controls,
            int space,
            bool forceLayout,
            int maximumWidth)
        {
            if (controls == null || controls.Length == 0)
            {
                return false;
            }

            if (maximumWidth > 0)
            {
                if (space < 0)
                {
                    space = GetHorizontalSpacing(controls);
                }

                HashSet<Control> autoSized = new HashSet<Control>();
                int fixedWidthSum = 0;
                // Determine
                foreach (Control control in controls)
                {
                    if (control == null)
                    {
                        continue;
                    }

                    // Auto-size controls keep their width. All other controls share whatever width
                    // is left.
                    if (control.AutoSize)
                    {
                        fixedWidthSum += control.Width + space;
                        autoSized.Add(control);
                    }
                }

                int maxSetWidth = maximumWidth - fixedWidthSum;
                int dynamicSize = controls.Length - autoSized.Count;
                if (dynamicSize > 0)
                {
                    // Have to set them all out.
                    int controlWidth = (maxSetWidth - (controls.Length - 1) * space) / dynamicSize;
                    foreach (Control control in controls)
                    {
                        if (control == null)
                            continue;
                        if (!control.AutoSize)
                        {
                            // Flow them out from left to right, had to calculate controlWidth because we didn't
                            // know if any of the controls word autosized or not.
                            control.Width = System.Math.Max(kMinimumControlWidth, controlWidth);
                        }
                    }

                    int current;
                    // controls[0] keeps its position, so it must not be null. The others flow
                    // right from it.
                    current = controls[0].Right + space;

                    for (int index = 1; index < controls.Length; index++)
                    {
                        Control control = controls[index];
                        if (control != null)
                        {
                            control.Left = current;
                            current += control.Width + space;
                        }
                    }
                }

                // This returns true whenever maximumWidth is positive, even if no control changed.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ensures that the controls flow from left to right and that there
        /// is no overlap.
        /// </summary>
        /// <param name="controls">Controls to space.</param>
        /// <param name="space">Space between controls.</param>
        /// <param name="forceLayout">
        /// If <c>true</c> then the layout will occur even if no overlaps exist.
        /// If <c>false</c> then the layout will only happen if overlaps exist.
        /// </param>
        /// <returns><c>true</c> if layout occurred, <c>false</c> if it didn't.</returns>
        public static bool LayoutControlsHorizontal(Control[] controls, int space, bool forceLayout)
        {
            return LayoutControlsHorizontal(controls, space, forceLayout, false);
        }

        private static List<Control> GetVisibleOnlyList(Control[] controls)
        {
            // Strip out invisible controls
            List<Control> result = new List<Control>();

            if (controls == null || controls.Length == 0)
            {
                return result;
            }

            foreach (Control control in controls)
            {
                if (control != null && control.Visible)
                {
                    result.Add(control);
                }
            }

            return result;
        }

        private static Control[] GetVisibleOnly(Control[] controls)
        {
            return GetVisibleOnlyList(controls).ToArray();
        }

        /// <summary>
        /// Ensures that the controls flow from left to right and that there
        /// is no overlap.
        /// </summary>
        /// <param name="controls">Controls to space.</param>
        /// <param name="space">Space between controls.</param>
        /// <param name="forceLayout">
        /// If <c>true</c> then the layout will occur even if no overlaps exist.
        /// If <c>false</c> then the layout will only happen if overlaps exist.
        /// </param>
        /// <param name="visibleOnly">Ensure the layout of only visible controls.</param>
        /// <returns><c>true</c> if layout occurred, <c>false</c> if it didn't.</returns>
        internal static bool LayoutControlsHorizontal(Control[] controls, int space, bool forceLayout, bool visibleOnly)
        {
            if (controls == null || controls.Length <= 1)
            {
                return false;
            }

            // Without forceLayout the layout runs only when an overlap exists, so a correctly
            // spaced group is left untouched.
            if (!forceLayout && !OverlappingHorizontalControlsExist(controls, visibleOnly))
            {
                return false;
            }

            List<Control> cntrols = null;

            if (!visibleOnly)
            {
                cntrols = new List<Control>(controls);
            }
            else
            {
                cntrols = GetVisibleOnlyList(controls);
            }

            if (cntrols == null || cntrols.Count <= 1)
            {
                return false;
            }

            if (space < 0)
            {
                // The spacing is taken from the whole array, including controls that visibleOnly
                // filtered out.
                space = GetHorizontalSpacing(controls);
            }

            int left = cntrols[0].Left;
            int right = cntrols[0].Right;
            bool bVisible = cntrols[0].Visible;
            for (int i = 1; i < cntrols.Count; i++)
            {
                Control control = cntrols[i];
                if (control != null)
                {
                    if (bVisible)
                    {
                        // The first control never moves. Each later control follows the previous
                        // right edge plus space.
                        control.Left = right + space;
                    }
                    else
                    {
                        // After an invisible control, the next one takes the hidden control's
                        // Left, so hidden controls leave no gap.
                        control.Left = left;
                    }
                    bVisible = control.Visible;


                    left = control.Left;
                    right = control.Right;
                }
            }

            return true;
        }
        /// <summary>
        /// Find the maxiumum horizontal overrun amount for all the controls in
        /// the collection given.  If none of the controls are overrunning
        /// the parent, then 0 will be returned.
        /// </summary>
        /// <param name="controls">The control collection.</param>
        /// <returns>0 if none, otherwise positive horizontal distance.</returns>
        internal static int FindMaximumControlParentHorizontalOverrun(Control.ControlCollection controls)
        {
            int distance = 0;
            if (controls == null || controls.Count == 0)
            {
                return distance;
            }

            foreach (Control control in controls)
            {
                // If we ever hit any null controls just ignore.
                if (control != null && control.Parent != null)
                {
                    // See if this control overruns the left side
                    int newDistance = 0;
                    // Each control is measured against its own parent's client area, and the
                    // largest overrun found at any depth is returned.
                    if (control.Right > control.Parent.ClientRectangle.Right)
                    {
                        newDistance = control.Right - control.Parent.ClientRectangle.Right;
                    }

                    if (newDistance > distance)
                    {
                        distance = newDistance;
                    }

                    newDistance = FindMaximumControlParentHorizontalOverrun(control.Controls);

                    if (newDistance > distance)
                    {
                        distance = newDistance;
                    }
                }
            }

            return distance;
        }

        /// <summary>
        /// Looks for overlaps in a list of [list1, list2] and slides
        /// list2 over if overlaps are found.
        /// </summary>
        /// <param name="labels">First list of controls (typically labels).</param>
        /// <param name="controls">Second list of controls (typically textboxes, combo boxes)./param>
        /// <param name="space">Spacing between labels and controls.</param>
        /// <param name="forceLayout">If true then forces layout even if no overlap is found.</param>
        internal static void LayoutControlsAndLabelsVertically(List<Control> labels, List<Control> controls, int space, bool forceLayout)
        {
            if (labels == null || labels.Count == 0)
            {
                return;
            }

            if (controls == null || controls.Count == 0)
            {
                return;
            }

            // Labels and controls are paired by index, so lists of different length are rejected
            // as a whole.
            if (labels.Count != controls.Count)
            {
                // Not enough data for comparison.
                return;
            }

            LabelControlPairs pairs = new LabelControlPairs();

            for ( int i = 0; i < labels.Count; i++)
            {
                Control label = labels[i];
                Control control = controls[i];

                if (label == null || control == null)
                    continue;

                // Pairs whose members have different parents are dropped, because their
                // coordinates cannot be compared.
                if (!object.Equals(label.Parent, control.Parent))
                    continue;

                pairs.AddLabelControlPairs(label, control);
            }

            // Work out the layout
            List<Control> parents = pairs.GetParents();
            if (parents == null || parents.Count <= 0)
                return;

            foreach (Control parent in parents)
            {
                if (parent != null)
                {
                    // Get all Labels who parent is this parentm
                    List<Control> localLabels = pairs.GetLabels(parent);

                    // Get all the controls that go with the labels also
                    List<Control> localControls = pairs.GetLabelPairs(parent);

                    LayoutControlsAndLabelsVerticallyByParent(localLabels, localControls, space, forceLayout);
                }
            }
        }

        /// <summary>
        /// Looks for overlaps in a list of [list1, list2] and slides
        /// list2 over if overlaps are found.
        /// </summary>
        /// <param name="labels">First list of controls (typically labels).</param>
        /// <param name="controls">Second list of controls (typically textboxes, combo boxes)./param>
        /// <param name="space">Spacing between labels and controls.</param>
        /// <param name="forceLayout">If true then forces layout even if no overlap is found.</param>
        internal static void LayoutControlsAndLabelsVerticallyByParent(List<Control> labels, List<Control> controls, int space, bool forceLayout)
        {
            if (labels == null || labels.Count == 0)
            {
                return;
            }

            if (controls == null || controls.Count == 0)
            {
                return;
            }

            if (space < 0)
            {
                space = 0;
            }

            // First go through and find the maximum right value
            // allowing all labels to be right of it.
            int maxRight = 0;
            for (int index = 0; index < labels.Count; index++)
            {
                Control control = labels[index];
                if (control != null)
                {
                    if (control.Right > maxRight)
                    {
                        maxRight = control.Right;
                    }
                }
            }

            if (!forceLayout)
            {
                bool bMustMove = false;
                // See if they are lefter than the right allowance.
                // We share the check with checkbox and radio button lists.
                foreach (Control control in controls)
                {
                    // Without forceLayout, controls are moved only if at least one starts left of
                    // the widest label's right edge.
                    if (control.Left < maxRight)
                    {
                        bMustMove = true;
                        break;
                    }
                }

                if (!bMustMove)
                {
                    // No controls are outside of where the labels set the alignment,
                    // so we don't need to adjust anything.
                    return;
                }
            }

            maxRight += space;

            for (int index = 0; index < controls.Count; index++)
            {
                // Calculate the control start here with the left offset
                int controlStart = maxRight;

                //adds minimium control width if it's too small for the controlStart value
                Control control = controls[index];
                if (control != null)
                {
                    if (control.Parent != null)
                    {
                        // When there is no room right of the labels, the control is shrunk to
                        // MinimumControlWidth and pinned to the parent's right side, but never to
                        // a negative Left.
                        if (controlStart > control.Parent.ClientSize.Width)
                        {
                            control.Width = MinimumControlWidth;
                            control.Left = System.Math.Max(0, control.Parent.ClientSize.Width - control.Width);
                            continue;
                        }
                    }
                    if (control.Left < controlStart)
                    {
                        // The control is moved right and shrunk by the same amount, so its right
                        // edge stays put unless the MinimumControlWidth floor applies. Example:
                        // Left 80, start 100, width 150 gives Left 100, width 130.
                        int diff = controlStart - control.Left;
                        control.Left = controlStart;
                        int width = control.Width - diff;
                        if (width < MinimumControlWidth)
                        {
                            width = MinimumControlWidth;
                        }

                        control.Width = width;

                        // POSTRENDONLY: Resize the control now if it's overlapping the client region.
                        AdjustWidthToParent(control);
                    }
                }
            }
        }

        /// <summary>
        /// Centers the controls in the array vertically in the given rectangle.
        /// </summary>
        /// <param name="controls">Controls to center.</param>
        /// <param name="rect">Containing rectangle.</param>
        internal static void CenterInVertical(Control[] controls, Rectangle rect)
        {
            if (controls == null || controls.Length == 0)
            {
                return;
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    CenterInVertical(control, rect);
                }
            }
        }

        /// <summary>
        /// Aligns the control to the center of a group of other controls.
        /// </summary>
        /// <param name="controls">Reference controls to use to locate control.</param>
        /// <param name="centerTo">Referenc control to align other controls to.</param>
        internal static void CenterInVertical(Control[] controls, Control centerTo)
        {
            if (controls == null || controls.Length == 0)
            {
                return;
            }

            if (centerTo == null)
            {
                return;
            }

            // The rectangle is built from centerTo's Left/Top, which are relative to its parent,
            // so the controls must share that parent.
            CenterInVertical(controls, new Rectangle(centerTo.Left, centerTo.Top, centerTo.Width, centerTo.Height));
        }

        /// <summary>
        /// Centers the control in the given rectangle.
        /// </summary>
        /// <param name="control">Control to center.</param>
        /// <param name="rect">Containing rectangle.</param>
        internal static void CenterInVertical(Control control, Rectangle rect)
        {
            if (control == null)
            {
                return;
            }

            // Top is clamped to 0, so a control taller than the rectangle is pinned to the top
            // rather than centered.
            control.Top = System.Math.Max(0, ((rect.Height - control.Height) / 2) + rect.Top);
        }

        /// <summary>
        /// Aligns the control to the center of another.
        /// </summary>
        /// <param name="control">Control to realign.</param>
        /// <param name="centerTo">Reference control to align other control to.</param>
        internal static void CenterInVertical(Control control, Control centerTo)
        {
            if (control == null || centerTo == null)
            {
                return;
            }

            CenterInVertical(control, new Rectangle(centerTo.Left, centerTo.Top, centerTo.Width, centerTo.Height));
        }

        internal static void CenterInWidth(Control control, int width)
        {
            if (control == null)
            {
                return;
            }

            control.Left = System.Math.Max(0, ((width - control.Width) / 2));
        }

        /// <summary>
        /// Allows a direct layout space of the controls in the control, and then
        /// to center them.
        /// </summary>
        /// <param name="controls">The controls to adjust.</param>
        /// <param name="width">The total center width.</param>
        /// <param name="visibleOnly">
        /// If <c>true</c>, only visible controls will be centered.
        /// If <c>false</c>, all controls will be centered in the right location
        /// but invisible controls will not have any changes made to the left/right
        /// properties.
        /// </param>
        public static void CenterAndLayout(Control[] controls, int width, bool visibleOnly)
        {
            if (visibleOnly)
            {
                controls = GetVisibleOnly(controls);
            }

            if (controls == null || controls.Length == 0)
            {
                return;
            }

            int space = GetHorizontalSpacing(controls);

            int totalWidth = 0;
            foreach (Control control in controls)
            {
                if (control != null)
                {
                    if (totalWidth > 0)
                    {
                        totalWidth += space;
                    }
                    // Do not adjust the value for totalWidth, could be reset later
                    // when the layout does occur.
                    totalWidth += control.Width;
                }
            }

            // Example: widths 75 and 75 with space 6 in width 300 give total 156 and a starting
            // Left of 72. The result is never negative.
            int left = System.Math.Max(0, (width - totalWidth) / 2);

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    control.Left = left;
                    left = control.Right + space;
                }
            }
        }

        /// <summary>
        /// Centers the group by the left and right edge of a total row of controls.
        /// Mimics 789PIPC ds-wiz CenterInWidth.
        /// </summary>
        /// <param name="controls">Controls to center.</param>
        /// <param name="width">Width to center into.</param>
        internal static void CenterInWidth(Control[] controls, int width, bool visibleOnly)
        {
            if (visibleOnly)
            {
                controls = GetVisibleOnly(controls);
            }

            if (controls == null || controls.Length == 0)
            {
                return;
            }

            int space = GetHorizontalSpacing(controls);

            int distance = 0;
            int left = GetLeftMost(controls, out distance);

            // Get the width over all the controls
            int totalWidth = distance - left;

            // Move the controls.
            left = System.Math.Max(0, ((width - totalWidth) / 2));

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    control.Left = left;
                    left = control.Right + space;
                }
            }
        }

        /// <summary>
        /// Centers the control underneath the given parent so that the parent would extend
        /// past the width of the child.  Mimics 789PIPC ds-wiz function.
        /// </summary>
        /// <param name="control">Control to center.</param>
        /// <param name="newWidth">New width which to resize and center the control to.</param>
        internal static void WidenAndCenter(Control control, int newWidth)
        {
            if (control == null)
            {
                return;
            }

            Control parent = control.Parent;

            if (parent == null)
            {
                return;
            }

            // Move the control first
            control.Width = newWidth;
            // No WIDTH-CJK check performed here as the width was fed in by the code
            // that calculates if it is required.

            Point cur = CenterInRectangle(new Rectangle(control.Location, control.Size), parent.ClientRectangle);
            control.Left = System.Math.Max(0, cur.X);
            // No XPOSITION-CJK check performed here as the X location was fed in by the code
            // that calculates if it is required.
        }

        private static Control GetCommonParent(Control[] controls)
        {
            if (controls == null || controls.Length == 0)
            {
                return null;
            }

            // Assign main control
            Control parent = controls[0].Parent;
            if (parent == null)
            {
                return null;
            }

            try
            {
                // Go through and make sure all controls share a common parent.
                for (int index = 1; index < controls.Length; index++)
                {
                    Control control = controls[index];

                    // A null element or a different parent means there is no common parent.
                    if (control == null)
                    {
                        return null;
                    }

                    if (!object.Equals(control.Parent, parent))
                    {
                        return null;
                    }
                }
            }
            catch (System.Exception)
            {
                return null;
            }

            return parent;
        }

        internal static void LayoutHorizontallyEnlargeParent(List<Control> sortedHorizontally)
        {
            // The list must already be sorted left to right; the first control's parent is treated
            // as the common parent.
            if (sortedHorizontally == null || sortedHorizontally.Count <= 0)
                return;

            try
            {
                Control parent = sortedHorizontally[0].Parent;

                if (parent == null)
                    return;

                // Sum up the total widths
                List<Control> list = new List<Control>();
                int total = 0;
                for (int i = 0; i < sortedHorizontally.Count; i++)
                {
                    Control control = sortedHorizontally[i];

                    if (control == null)
                        continue;
                    
                    list.Add(control);

                    total += control.Width;

                    // A control with a different parent aborts the whole operation, including any
                    // resize.
                    if (!object.Equals(parent, control.Parent))
                        return;
                }

                if (list.Count <= 0)
                    return;

                // Each control gets 2 pixels of padding, plus the first control's Left as a
                // leading offset.
                total += (list.Count * 2) + list[0].Left; // 2 pixel padding per control

                if (total < parent.Width)
                    return;

                if (total > parent.Width)
                {
                    Control maxParent = parent.Parent;
                    if (maxParent != null)
                    {
                        int maxWidth = maxParent.ClientRectangle.Width;
                        if (maxWidth > parent.Width)
                        {
                            // We can expand our control to the upper limit
                            if (total < maxWidth)
                            {
                                // Resize
                                int width = parent.Width + System.Math.Max(0, maxWidth - parent.Width - parent.Left);
                                if (total < width)
                                {
                                    parent.Width = total;
                                }
                                else
                                {
                                    parent.Width = width;
                                }
                            }
                        }
                    }
                }
                else
                {
                    parent.Width = total;
                }

                // Track for auto enlargening of window
                Control last = list[0];
                for (int i = 1; i < list.Count; i++)
                {
                    Control control = list[i];

                    // The controls are reflowed 2 pixels apart even when the parent could not be
                    // widened.
                    control.Left = last.Right + 2;
                    last = control;
                }
            }
            catch (System.Exception)
            {
            }
        }

        private static void LayoutHorizontallyInParent(Control parent, List<Control> sortedHorizontally)
        {
            if (parent == null || sortedHorizontally == null || sortedHorizontally.Count <= 0)
                return;

            try
            {

                int count = sortedHorizontally.Count;
                int left = sortedHorizontally[0].Left;
                int right = sortedHorizontally[count - 1].Right;
                // Nothing is changed when the group starts right of 0 and ends inside the client
                // area.
                if (left > 0)
                {
                    // Horizontal overlaps are okay, just ensure no vertical overlaps.
                    if (right < parent.ClientSize.Width)
                    {
                        return;
                    }
                }

                // Widen the control
                int actualWidth = 0;
                foreach (Control control in sortedHorizontally)
                {
                    if (control != null)
                    {
                        actualWidth += control.Width;
                    }
                }

                // Example: 4 controls with widths summing to 300 and the first Left 10 give 2
                // interior gaps: 300 + 2*3 + 3 + 10 = 319 pixels needed.
                int spots = System.Math.Max(0, count - 2);

                int totalWidth = actualWidth + (spots * 3) + 3 + left;

                // Then widen the parent if needed
                if (totalWidth > parent.ClientSize.Width)
                {
                    DrawingHelper.WidenAndCenter(parent, totalWidth);
                }

                if (count == 1)
                {
                    // A single control is simply placed 3 pixels from the left.
                    sortedHorizontally[0].Left = 3;
                }
                else
                {
                    Control last = sortedHorizontally[count - 1];
                    // The last control is pinned 3 pixels from the client's right edge.
                    last.Left = parent.ClientSize.Width - 3 - last.Width;
                    if (count > 2 && spots > 0)
                    {
                        spots++;

                        // Now we know where to place the last control, flow the others
                        Control first = sortedHorizontally[0];
                        actualWidth -= first.Width + last.Width;

                        // The middle controls are spread with equal gaps over the client width
                        // left after their own widths.
                        int widthSpaced = (parent.ClientSize.Width - actualWidth) / spots;

                        left = first.Left + widthSpaced;
                        for (int index = 1; index < count - 1; index++)
                        {
                            Control control = sortedHorizontally[index];

                            if (control != null)
                            {
                                control.Left = left;
                                left += control.Width + widthSpaced;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Ensure that the assumptions with these controls are corrrect, that the parent are
        /// the same parents.  The function will try to see if their parents are incorrect and
        /// it will resize the parent if there is too much encroachment.
        /// </summary>
        /// <remarks>
        /// </remarks>
        internal static void LayoutHorizontallyInParent(Control[] controls)
        {
            // The assumption here is the first item in the list is
            // sorted as least and valud the last as greatest.
            if (controls == null || controls.Length == 0)
            {
                return;
            }

            // Determine the common parent
            Control parent = GetCommonParent(controls);

            if (parent == null)
            {
                // Each of the control's parent did not match?
                return;
            }

            // Load the controls into a generic list class to get the
            // sort functions.
            List<Control> sortedList = new List<Control>(controls);
            ControlSorter sorter = new ControlSorter(SortOrder.Ascending, true);
            sortedList.Sort(sorter);

            LayoutHorizontallyInParent(parent, sortedList);
        }

        /// <summary>
        /// Adjust the controls's width so it doesn't bleed off the parent.
        /// </summary>
        /// <param name="control">The control to adjust.</param>
        private static void AdjustWidthToParent(Control control)
        {
            if (control == null)
            {
                return;
            }

            if (control.Parent == null)
            {
                return;
            }

            int diff = control.Parent.ClientRectangle.Right - control.Right;
            if (diff < 0)
            {
                // The control is only shrunk, never grown, and it stays at least 3 pixels or its
                // right margin inside the parent. Example: a 10-pixel overrun with margin 3
                // shrinks it by 13.
                int margin = System.Math.Max(control.Margin.Right, 3);
                control.Width += diff - margin;
            }
        }

        /// <summary>
        /// Adjust the width of a control to fit the right side of the parent.
        /// </summary>
        /// <param name="control">The control.</param>
        internal static void AdjustChildWidthToParent(Control control)
        {
            if (control == null || control.Parent == null)
            {
                return;
            }

            int diff = control.Parent.ClientRectangle.Right - control.Right;
            int margin = System.Math.Max(control.Margin.Right, 3);
            // Unlike AdjustWidthToParent this grows or shrinks, so the right edge always sits one
            // margin (at least 3) inside the parent.
            control.Width += diff - margin;
        }
        internal static void AdjustChildrenWidthToParent(Control[] controls)
        {
            if (controls == null || controls.Length == 0)
            {
                return;
            }

            foreach (Control control in controls)
            {
                // If we ever hit any null controls just ignore.
                if (control != null && control.Parent != null)
                {
                    DrawingHelper.AdjustChildWidthToParent(control);
                }
            }
        }

        internal static void LayoutFromHorizontalRight(params Control[] controls)
        {
            if (controls == null || controls.Length <= 1)
            {
                return;
            }

            // Load the controls into a generic list class to get the
            // sort functions.
            List<Control> sortedList = new List<Control>(controls);
            // Every element must be non-null, because the loop reads each control without a check.
            ControlSorter sorter = new ControlSorter(SortOrder.Descending, true);
            sortedList.Sort(sorter);

            // Now that the controls are sorted, get the first control in the
            // list.
            Control first = sortedList[0];

            // Sorting is descending, so the rightmost control stays put and the others are packed
            // leftward, each with its margins kept clear.
            int left = first.Left - first.Margin.Left;

            // The first one we should never need to adjust, so it's names "retained."
            for (int index = 1; index < sortedList.Count; index++)
            {
                Control control = sortedList[index];
                control.Left = left - control.Width - control.Margin.Right;
                left = control.Left - control.Margin.Left;
            }
        }

        /// <summary>
        /// This function is designed for two columns, but can be the same for
        /// multiple columns (should at least pass in the existing columns).
        /// Each control in the left column must exist in the right column
        /// at the same index.
        /// </summary>
        /// <param name="LeftColumn">
        /// The list of left-most column controists.
        /// </param>
        /// <param name="RightColumn">
        /// The list of all columns, including the left columns. The first
        /// <c>LeftColumn.Count</c> will correspond directly to the same
        /// index as the left column.
        /// </param>
        /// <returns><c>true</c> if anything adjusted<c>false</c> if not.</returns>
        internal static bool EnsureNoOverlapsInTwoColumns(List<Control> LeftColumn, List<Control> RightColumn)
        {
            // Both lists must have the same count, and they must not be empty: index 0 is read
            // directly.
            if (LeftColumn.Count != RightColumn.Count)
            {
                return false;
            }

            // Determine the left right-most value for the left column
            int left = LeftColumn[0].Right + LeftColumn[0].Margin.Right;
            int index = 0;
            for (int i = 1; i < LeftColumn.Count; i++)
            {
                if ((LeftColumn[i].Right + LeftColumn[i].Margin.Right) > left)
                {
                    left = (LeftColumn[i].Right + LeftColumn[i].Margin.Right);
                    index = i;
                }
            }

            // The right-column control on the same row as the widest left-column control decides
            // whether an overlap exists.
            int left2 = RightColumn[index].Left - RightColumn[index].Margin.Left;
            if (left <= left2)
            {
                return false;
            }

            int adjust = left - left2;
            // If the shift would be at least as large as the first right-column control's width,
            // nothing is moved, so no control ends with zero or negative width.
            if (adjust >= RightColumn[0].Size.Width)
            {
                // Can't move any closer to the window
                return false;
            }

            // Move the controls to account for adjustment.
            for (int i = 0; i < RightColumn.Count; i++)
            {
                // Every right-column control moves right and shrinks by the same amount, so its
                // right edge stays fixed.
                RightColumn[i].Left = RightColumn[i].Left + adjust;
                // No WIDTH-CJK checks performed here as the SIZE has been loaded in from
                // another source as part of the overlap detection.
                RightColumn[i].Size = new Size(RightColumn[i].Size.Width - adjust, RightColumn[i].Size.Height);
            }

            return true;
        }

        /// <summary>
        /// Used in tooltip placement.
        /// </summary>
        /// <param name="control">The control this tooltip is tagged to.</param>
        /// <param name="list">The StringList to display.</param>
        /// <returns>The width in pixels to be displayed.</returns>
        internal static int MeasureDisplayStringWidthMaximum(Control control, StringList list)
        {
            if (control == null)
            {
                return 0;
            }

            if (list == null || list.Count <= 0)
            {
                return 0;
            }

            Graphics g = null;
            int width = 0;
            try
            {
                g = control.CreateGraphics();
                foreach (string text in list)
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }

                    int thisWidth = MeasureDisplayStringWidth(g, text, control.Font);
                    if (thisWidth > width)
                    {
                        width = thisWidth;
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException
                    && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                // Keep looping, the control got disposed.
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }

            return width;
        }

        /// <summary>
        /// Measure the maximum displayed string length in pixels
        /// </summary>
        /// <param name="control">Control to get the font and display from.</param>
        /// <returns>The width in pixels of the string</returns>
        internal static int MeasureDisplayStringWidth(Control control, string text)
        {
            if (control == null || string.IsNullOrEmpty(text))
            {
                return 0;
            }

            Graphics g = null;
            int width = 0;
            try
            {
                g = control.CreateGraphics();
                width = MeasureDisplayStringWidth(g, text, control.Font);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException
                    && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                // Keep looping, the control got disposed.
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }

            return width;
        }

        /// <summary>
        /// Measure the maximum displayed string height in pixels
        /// </summary>
        /// <param name="control">Control to get the font and display from.</param>
        /// <param name="text">Text to calculate height of.</param>
        /// <returns>The height in pixels of the string</returns>
        internal static int MeasureDisplayStringHeight(Control control, string text)
        {
            if (control == null || string.IsNullOrEmpty(text))
            {
                return 0;
            }

            Graphics g = null;
            int height = 0;
            try
            {
                g = control.CreateGraphics();
                height = MeasureDisplayStringHeight(g, text, control.Font);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException
                    && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                // Keep looping, the control got disposed.
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }

            return height;
        }
        
        internal static Size MeasureDisplayStringSize(Control control, string text)
        {
            Size size = new Size(0, 0);

            if (control == null || string.IsNullOrEmpty(text))
            {
                return size;
            }

            Graphics g = null;
            try
            {
                g = control.CreateGraphics();
                size = MeasureDisplayStringSize(g, text, control.Font);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                // Keep looping, the control got disposed.
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }

            return size;
        }

        /// <summary>
        /// Measures the control maximumn rows that can fit on the screen.
        /// Can be used for comboboxes, list controls, etc.
        /// </summary>
        /// <param name="control">The control to measure.</param>
        /// <param name="font">The desired font to measure against.</param>
        /// <returns></returns>
        internal static int MaximumNumberOfRowsForScreen(Control control, Font font)
        {
            if (font == null || control == null || !control.IsHandleCreated)
            {
                // 4000 means no limit when the control, its handle or the font is not available.
                return 4000;
            }

            int fontHeight = font.Height;
            if (fontHeight <= 0)
            {
                return 4000;
            }

            Rectangle rect = GetScreenBounds(Screen.FromControl(control));
            // This is the number of font rows that fit the working area, minus one. Example: 1040
            // pixels high with a 16-pixel font gives 64.
            int number = (rect.Height / fontHeight) - 1;

            return number;
        }

        #region GDI+ Measure Methods

        /// <summary>
        /// Measure the maximum displayed string length in pixels
        /// </summary>
        /// <param name="graphics">The graphics device to draw to.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="font">The font.</param>
        /// <returns>The width in pixels of the string</returns>
        internal static int MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            // The 1000 by 1000 bound limits wrapping, so text wider than 1000 pixels is measured
            // wrapped.
            return MeasureDisplayStringSize(graphics, text, font, new Size(1000, 1000)).Width;
        }

        /// <summary>
        /// Measure the maximum displayed string height in pixels
        /// </summary>
        /// <param name="graphics">The graphics device to draw to.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="font">The font.</param>
        /// <returns>The height in pixels of the string</returns>
        internal static int MeasureDisplayStringHeight(Graphics graphics, string text, Font font)
        {
            return MeasureDisplayStringSize(graphics, text, font, new Size(1000, 1000)).Height;
        }

        internal static Size MeasureDisplayStringSize(Graphics graphics, string text, Font font)
        {
            return MeasureDisplayStringSize(graphics, text, font, new Size(1000, 1000));
        }

        /// <summary>
        /// Measures a string following the same run through as is used in the
        /// OnPaint and DrawString run through.
        /// </summary>
        /// <param name="text">Text to use to renders.</param>
        /// <param name="font">Font to use as the text style.</param>
        /// <returns>Render string size.</returns>
        internal static Size MeasureRenderStringSize(string text, Font font)
        {
            if (text == null || font == null)
            {
                return new Size(0, 0);
            }

            // The reason for doing this instead is just because of CJK strings we get caught up in mismatched
            // DPI issues with what the graphics DPI is using versus what is assumed here (96).
            return TextRenderer.MeasureText(text, font);
        }

        internal static Size MeasureDisplayStringSize(string text, Font font, Size maxSize)
        {
            // The reason for doing this instead is just because of CJK strings we get caught up in mismatched
            // DPI issues with what the graphics DPI is using versus what is assumed here (96).
            if (string.IsNullOrEmpty(text) || font == null)
            {
                return new Size(0, 0);
            }

            return TextRenderer.MeasureText(text, font, maxSize);
        }

        internal static Size MeasureDisplayStringSize(
            Graphics graphics,
            string text,
            Font font,
            Size maxSize)
        {
            if (graphics == null || text == null || font == null)
            {
                return new Size(0, 0);
            }

            // Because this is desktop specific rendering, we must use the TextRenderer class which
            // handles rendering with GDI, by default.  The issue with GDI+ rendering is we get a 96 setting
            // that no matter the settings incorrectly causes CJK text to clip
            return TextRenderer.MeasureText(text, font, maxSize);
        }

        /// <summary>
        /// Measures the length of a non-render string followingthe same
        /// procedure that is given there.
        /// </summary>
        /// <param name="graphics">The graphics device to draw to.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="font">The font.</param>
        /// <param name="maxSize">
        /// The preferred maximum size. If either the width or height is 0, 
        /// the preferred size for that dimension is used. (Does not need to be 0,0)</param>
        /// <returns>
        /// The <see cref="System.Drawing.Size"/> required to render the text.
        /// </returns>
        internal static Size MeasureNonRenderDisplayStringSize(
            Graphics graphics,
            string text,
            Font font,
            Size maxSize)
        {
            if (graphics == null || text == null || font == null)
            {
                return new Size(0, 0);
            }

            StringFormat sf = null;
            Region[] regions = null;
            try
            {
                sf = new StringFormat();

                // Ask for the regions to return the line size e.g. if there is a CR, it would calculate
                // 2 regions.
                RectangleF rect = new RectangleF(0, 0, maxSize.Width, maxSize.Height);
                // One range covers the whole text, so the first region's bounds are the full
                // laid-out text, including line breaks.
                CharacterRange[] characterRanges = { new CharacterRange(0, text.Length) };
                sf.SetMeasurableCharacterRanges(characterRanges);

                // Ask for the measurement.
                regions = graphics.MeasureCharacterRanges(text, font, rect, sf);

                // I have no need for the rectangle, but must allocate.
                if (regions.Length != 0)
                {
                    rect = regions[0].GetBounds(graphics);

                    // The rect does not need to be dpi-adjusted.
                    return new Size((int)(rect.Right + 1), (int)(rect.Bottom + 1));
                }
            }
            finally
            {
                if (sf != null)
                {
                    sf.Dispose();
                    sf = null;
                }

                // Regions hold GDI+ handles, so each one is disposed. A failure on one does not
                // stop the others.
                if (regions != null && regions.Length != 0)
                {
                    // Dispose the regions.
                    foreach (Region region in regions)
                    {
                        try
                        {
                            if (region != null)
                            {
                                region.Dispose();
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }

            // A zero size is returned when GDI+ produces no regions.
            return new Size(0, 0);
        }

        private static int FindIndexThatFitsMaxSize(Graphics g, string text, Font font, Size maxSize, int startingIndex, int centerIndex, int endingIndex)
        {
            if (g == null || string.IsNullOrEmpty(text) || font == null)
            {
                // Bad params.
                return -1;
            }

            // Out-of-range bounds end the search with a fallback index rather than throwing.
            if (startingIndex < 0 || endingIndex < 0)
            {
                // Bad params.
                return text.Length - 1;
            }

            if (startingIndex >= text.Length || endingIndex >= text.Length)
            {
                // Bad params.
                return centerIndex;
            }

            if (startingIndex > endingIndex)
            {
                // Bad params.
                return endingIndex;
            }

            // The search ends when the midpoint meets a bound. The returned index is the length of
            // the longest prefix found to fit.
            if (centerIndex == startingIndex || centerIndex == endingIndex)
            {
                // Found it.
                return centerIndex;
            }

            // The prefix is measured with unlimited size, so only the fit against maxSize.Width
            // decides the direction.
            string testString = text.Substring(0, centerIndex);
            Size testSize = MeasureNonRenderDisplayStringSize(g, testString, font, new Size(int.MaxValue, int.MaxValue));

            if (testSize.Width <= maxSize.Width)
            {
                startingIndex = centerIndex;
            }
            else
            {
                endingIndex = centerIndex;
            }

            centerIndex = (startingIndex + endingIndex) / 2;

            return FindIndexThatFitsMaxSize(g, text, font, maxSize, startingIndex, centerIndex, endingIndex);
        }

        private static string AdjustToolTipForScreen(Graphics g, string text, Font font, Size maxSize)
        {
            if (g == null || string.IsNullOrEmpty(text) || font == null)
            {
                // Forget this, string, font, graphics is bogus.
                return text;
            }

            string resultStr = text;

            Size size = MeasureNonRenderDisplayStringSize(g, text, font, new Size(int.MaxValue, int.MaxValue));
            if (size.Width > maxSize.Width)
            {
                // We are too big, continue.
                int lastIndex = text.Length - 1;
                int centerIndex = lastIndex / 2;
                // Binary search for the string that fits.
                int actualIndex = FindIndexThatFitsMaxSize(g, text, font, maxSize, 0, centerIndex, lastIndex);

                if (actualIndex >= 0)
                {
                    // Ignore single words that run over screen size.
                    string partialString = text.Substring(0, actualIndex);
                    int newIndex = partialString.Length;

                    // The split is moved back to the last space so words are not broken. A single
                    // word longer than the screen is split where it stands.
                    int finalSpace = partialString.LastIndexOf(' ');

                    if (finalSpace > 0)
                    {
                        partialString = partialString.Substring(0, finalSpace);

                        // The +1 skips the space itself, so the next line does not start with a
                        // blank.
                        newIndex = partialString.Length + 1;
                    }

                    if (newIndex < text.Length)
                    {
                        // More string to do, go it.
                        StringBuilder builder = new StringBuilder(partialString);
                        builder.AppendLine();
                        string restString = text.Substring(newIndex, text.Length - newIndex);
                        // Now recurse onto the second part of the tool tip text.
                        resultStr = builder.ToString() + AdjustToolTipForScreen(g, restString, font, maxSize);
                    }
                    else
                    {
                        resultStr = partialString;
                    }
                }
            }

            return resultStr;
        }

        /// <summary>
        /// Adjust the given tooltip text such that it will fit on the screen based on its control location. A new string is
        /// returned every time.
        /// </summary>
        /// <param name="parent">The control being tooltiped.</param>
        /// <param name="text">The text the tooltip contains.</param>
        /// <param name="toolTipFont">The desired font for tooltips</param>
        /// <returns>An unchanged or changed version of text that will display correctly on the parent's current working area.</returns>
        internal static string AdjustToolTipForScreen(Control parent, string text, Font toolTipFont)
        {
            if (parent == null || string.IsNullOrEmpty(text))
            {
                return text;
            }

            string resultStr = text;
            try
            {
                // The graphics object is created from the control; a disposed control makes this
                // throw, and the text is then returned unchanged.
                Graphics g = parent.CreateGraphics();

                try
                {
                    // Retrieve the screen rectangle parent is part of.
                    // Note prolly should compare this to Screen.AllScreens and Virtual desktops in various OS environments.
                    Rectangle rect = Screen.GetWorkingArea(new Rectangle(parent.Location, parent.Size));

                    // An explicit tooltip font wins; otherwise the control's own font is measured.
                    Font font = toolTipFont ?? parent.Font;

                    resultStr = AdjustToolTipForScreen(g, text, font, rect.Size);
                }
                catch (Exception)
                {
                    // Ignore, take text and return it.
                }
                finally
                {
                    if (g != null)
                    {
                        g.Dispose();
                        g = null;
                    }
                }
            }
            catch (Exception)
            {
                // We're dispose. Ignore error, keep looping.
            }

            return resultStr;
        }

        internal static StringFormat GetCellFormat(DataGridViewContentAlignment alignment)
        {
            StringFormat sFormat = new StringFormat();

            switch (alignment)
            {
                case DataGridViewContentAlignment.BottomCenter:
                    sFormat.LineAlignment = StringAlignment.Far;
                    sFormat.Alignment = StringAlignment.Center;
                    break;

                case DataGridViewContentAlignment.BottomLeft:
                    sFormat.LineAlignment = StringAlignment.Far;
                    sFormat.Alignment = StringAlignment.Near;
                    break;

                case DataGridViewContentAlignment.BottomRight:
                    sFormat.LineAlignment = StringAlignment.Far;
                    sFormat.Alignment = StringAlignment.Far;
                    break;

                case DataGridViewContentAlignment.MiddleCenter:
                    sFormat.LineAlignment = StringAlignment.Center;
                    sFormat.Alignment = StringAlignment.Center;
                    break;

                case DataGridViewContentAlignment.MiddleLeft:
                    sFormat.LineAlignment = StringAlignment.Center;
                    sFormat.Alignment = StringAlignment.Near;
                    break;

                case DataGridViewContentAlignment.MiddleRight:
                    sFormat.LineAlignment = StringAlignment.Center;
                    sFormat.Alignment = StringAlignment.Far;
                    break;

                case DataGridViewContentAlignment.NotSet:
                    sFormat.LineAlignment = StringAlignment.Center;
                    sFormat.Alignment = StringAlignment.Near;
                    break;

                case DataGridViewContentAlignment.TopCenter:
                    sFormat.LineAlignment = StringAlignment.Near;
                    sFormat.Alignment = StringAlignment.Center;
                    break;

                case DataGridViewContentAlignment.TopLeft:
                    sFormat.LineAlignment = StringAlignment.Near;
                    sFormat.Alignment = StringAlignment.Near;
                    break;

                case DataGridViewContentAlignment.TopRight:
                    sFormat.LineAlignment = StringAlignment.Near;
                    sFormat.Alignment = StringAlignment.Far;
                    break;

                default:
                    // NotSet and any unknown value both fall back to middle-left. The caller owns
                    // the returned StringFormat and must dispose it.
                    sFormat.LineAlignment = StringAlignment.Center;
                    sFormat.Alignment = StringAlignment.Near;
                    break;
            }

            return sFormat;
        }

        internal static TextFormatFlags ConvertFlags(StringFormat format)
        {
            TextFormatFlags flags = TextFormatFlags.Default;

            switch (format.Alignment)
            {
                case StringAlignment.Near:
                    // Near maps to Default because TextFormatFlags left and top alignment are both
                    // zero.
                    flags = TextFormatFlags.Default;
                    break;

                case StringAlignment.Far:
                    flags = TextFormatFlags.Right;
                    break;

                case StringAlignment.Center:
                    flags = TextFormatFlags.HorizontalCenter;
                    break;
            }
            switch (format.LineAlignment)
            {
                case StringAlignment.Near:
                    flags |= TextFormatFlags.Default;
                    break;

                case StringAlignment.Far:
                    flags |= TextFormatFlags.Bottom;
                    break;

                case StringAlignment.Center:
                    flags |= TextFormatFlags.VerticalCenter;
                    break;
            }

            if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                flags |= TextFormatFlags.RightToLeft;
            }
            if ((format.FormatFlags & StringFormatFlags.DisplayFormatControl) != 0)
            {
                flags |= TextFormatFlags.TextBoxControl;
            }
            if ((format.FormatFlags & StringFormatFlags.LineLimit) != 0)
            {
                // LineLimit is mapped to a single-line layout.
                flags |= TextFormatFlags.SingleLine;
            }
            if ((format.FormatFlags & StringFormatFlags.NoClip) != 0)
            {
                flags |= TextFormatFlags.NoClipping;
            }
            return flags;
        }

        internal static System.Windows.Forms.VisualStyles.PushButtonState ConvertButtonState(ButtonState state, bool bFocused)
        {
            // Precedence runs Pressed, then focused (shown as Hot), then Inactive (Disabled), then
            // Normal. Inactive is matched by equality, so it is not recognized when combined with
            // other flags.
            System.Windows.Forms.VisualStyles.PushButtonState buttonstate = state == ButtonState.Inactive ? System.Windows.Forms.VisualStyles.PushButtonState.Disabled : System.Windows.Forms.VisualStyles.PushButtonState.Normal;
            if (bFocused)
            {
                buttonstate = System.Windows.Forms.VisualStyles.PushButtonState.Hot;
            }
            if ((state & ButtonState.Pushed) == ButtonState.Pushed)
            {
                buttonstate = System.Windows.Forms.VisualStyles.PushButtonState.Pressed;
            }
            return buttonstate;
        }
        #endregion
        #endregion

        /// <summary>
        /// Map disabled controls to the disabledControls collection.
        /// </summary>
        /// <param name="controls">Controls to update.</param>
        /// <param name="bLocked">
        /// If <c>true</c> controls will be disabled and will appear in the list.
        /// If <c>false</c> controls in the list will be enabled and removed from
        /// the list.
        /// </param>
        /// <param name="disabledControls">
        /// A map of which controls have been disabled.
        /// </param>
		public static void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked, ref ControlList disabledControls)
        {
            if (controls == null || controls.Count <= 0)
            {
                return;
            }
			
			// If this is derived from the grid control interface then we will have autogenerated the
			// list controls and we don't want to process these.
			if (controls.Owner is IGridControl)
			{
				return;
			}

            if (disabledControls == null)
            {
                disabledControls = new ControlList();
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    OnUpdateSecurity(control, bLocked, ref disabledControls);
                }
            }
        }

        /// <summary>
        /// Map disabled controls to the disabledControls collection.
        /// </summary>
        /// <param name="controls">Controls to update.</param>
        /// <param name="bLocked">
        /// If <c>true</c> controls will be disabled and will appear in the list.
        /// If <c>false</c> controls in the list will be enabled and removed from
        /// the list.
        /// </param>
        /// <param name="disabledControls">
        /// A map of which controls have been disabled.
        /// </param>
        public static void OnUpdateSecurity(Form.ControlCollection controls, bool bLocked, ref ControlList disabledControls)
        {
            if (controls == null || controls.Count <= 0)
            {
                return;
            }

            if (disabledControls == null)
            {
                disabledControls = new ControlList();
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    OnUpdateSecurity(control, bLocked, ref disabledControls);
                }
            }
        }

		/// <summary>
		/// Determines whether the control is never locked by security.
		/// </summary>
		/// <param name="control">The control to test.</param>
		/// <returns>
		/// <c>true</c> for buttons, labels and scroll bars, <c>false</c> otherwise.
        /// </returns>
        private static bool NonSecurityLockedControl(Control control)
        {
            return (control is Button) ||
                (control is Label) ||
                (control is ScrollBar);
        }

        /// <summary>
        /// Used by security to determine if a control has been touched by disabling
        /// it.
        /// </summary>
        /// <param name="control">The control to test.</param>
        /// <returns>
        /// <c>true</c> if active that means that it must have the value of
        /// <c>Enabled</c>. <c>false</c> for a control that does not have
        /// the <c>Enabled</c> property.
        /// </returns>
        public static bool ControlActive(Control control)
        {
            if (control == null)
            {
                return false;
            }

			// Buttons, labels and scroll bars report inactive, so OnUpdateSecurity never locks
			// them.
			if (NonSecurityLockedControl(control))
			{
				return false;
			}

            // The ReadOnly-bearing types are tested before Enabled, because a read-only control is
            // still enabled but already counts as locked.
            AFBaseUserControl userControl = (control as AFBaseUserControl);
            if (userControl != null)
            {
                return !userControl.ReadOnly;
            }

            TextBox aTextBox = (control as TextBox);
            if (aTextBox != null)
            {
                return !aTextBox.ReadOnly;
            }

            DataGridView gridView = (control as DataGridView);
            if (gridView != null)
            {
                return !gridView.ReadOnly;
            }

            return control.Enabled;
        }

        /// <summary>
        /// Update control lists for controls that will become disabled or controls that will
        /// become enabled
        /// </summary>
        /// <param name="control">The control to update/examine</param>
        /// <param name="bLocked">True to gather controls that will become locked</param>
        /// <param name="disabledControls">The set of controls that have become locked if bLocked is true, or
        /// controls that become free from being locked when bLocked is false.</param>
        private static void UpdateDisabledControls(Control control, bool bLocked, ref ControlList disabledControls)
        {
			if (control != null)
			{
				if (disabledControls == null)
				{
					disabledControls = new ControlList();
				}

				bool bContains = disabledControls.Contains(control);
				if (bLocked && !bContains)
				{
					disabledControls.Add(control);
				}
				else if (!bLocked && bContains)
				{
					disabledControls.Remove(control);
				}
			}
		}

        /// <summary>
		/// Map disabled controls to the disabledControls collection.
		/// </summary>
		/// <param name="control">Control to update.</param>
		/// <param name="bLocked">
		/// If <c>true</c> control will be disabled and will appear in the list.
		/// If <c>false</c> controls in the list will be enabled and removed from
		/// the list.
		/// </param>
		/// <param name="disabledControls">
		/// A map of which controls have been disabled.
		/// </param>
        public static void OnUpdateSecurity(Control control, bool bLocked, ref ControlList disabledControls)
        {
            if (disabledControls == null)
            {
                disabledControls = new ControlList();
            }

            bool bNeedToUpdateList = false;
            try
            {
                if (control != null)
                {
                    // A control is currently active if it is not read only
                    bool bControlIsActive = false;
                    if (bLocked)
                    {
                        bControlIsActive = ControlActive(control);
                    }

                    bool bListContains = disabledControls.Contains(control);

                    if ((bLocked && bControlIsActive) ||
                        (!bLocked && bListContains))
                    {
                        // The order of these type tests matters. IAFControlSecurity is checked
                        // first so a control that implements it is locked through
                        // IsSecurityReadOnly, even if it also derives from one of the types tested
                        // below.
                        IAFControlSecurity controlSecurity = control as IAFControlSecurity;
                        if (controlSecurity != null)
                        {
                            controlSecurity.IsSecurityReadOnly = bLocked;
                            bNeedToUpdateList = true;
                        }
                        else
                        {
                            AFBaseUserControl userControl = (control as AFBaseUserControl);
                            if (userControl != null)
                            {
                                userControl.ReadOnly = bLocked;
                                bNeedToUpdateList = true;
                            }
                            else
                            {
                                AFTextBoxCtrl aTextBoxCtrl = (control as AFTextBoxCtrl);
                                if (aTextBoxCtrl != null)
                                {
                                    aTextBoxCtrl.ReadOnly = bLocked;
                                    bNeedToUpdateList = true;
                                }
                                else
                                {
                                    TextBox aTextBox = (control as TextBox);
                                    if (aTextBox != null)
                                    {
                                        aTextBox.ReadOnly = bLocked;
                                        bNeedToUpdateList = true;
                                    }
                                    else
                                    {
                                        AFComboBox afComboBox = (control as AFComboBox);
                                        if (afComboBox != null)
                                        {
                                            afComboBox.ReadOnly = bLocked;
                                            bNeedToUpdateList = true;
                                        }
                                        else
                                        {
                                            AFTextButtonCtrl aTextButtonCtrl = (control as AFTextButtonCtrl);
                                            if (aTextButtonCtrl != null)
                                            {
                                                aTextButtonCtrl.ReadOnly = bLocked;
                                                bNeedToUpdateList = true;
                                            }
                                            else
                                            {
                                                AFNumericUpDown aNumericUpDown = control as AFNumericUpDown;

                                                if (aNumericUpDown != null)
                                                {
                                                    aNumericUpDown.ReadOnly = bLocked;
                                                    bNeedToUpdateList = true;
                                                }
                                                else
                                                {
                                                    DataGridView gridView = control as DataGridView;
                                                    if (gridView != null)
                                                    {
                                                        gridView.ReadOnly = bLocked;
                                                        bNeedToUpdateList = true;
                                                    }
                                                    else
                                                    {
                                                        TabControl tabControl = control as TabControl;
                                                        if (tabControl != null)
                                                        {
                                                            // Containers are never put in the list themselves.
                                                            // Only the leaf controls inside them are locked, so
                                                            // the container stays enabled and can still scroll.
                                                            OnUpdateSecurity(tabControl.Controls, bLocked, ref disabledControls);
                                                            // TabControl.Enabled assignment would disable all controls prevent them from scrolling
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            TabPage tabPage = control as TabPage;
                                                            if (tabPage != null)
                                                            {
                                                                OnUpdateSecurity(tabPage.Controls, bLocked, ref disabledControls);
                                                                return;
                                                            }
                                                            else
                                                            {
                                                                Panel panelControl = control as Panel;
                                                                if (panelControl != null)
                                                                {
                                                                    OnUpdateSecurity(panelControl.Controls, bLocked, ref disabledControls);
                                                                    return;

                                                                }

                                                                SplitContainer splitContainer = control as SplitContainer;
                                                                if (splitContainer != null)
                                                                {
                                                                    if (splitContainer.Panel1 != null)
                                                                    {
                                                                        OnUpdateSecurity(splitContainer.Panel1.Controls, bLocked, ref disabledControls);
                                                                    }

                                                                    if (splitContainer.Panel2 != null)
                                                                    {
                                                                        OnUpdateSecurity(splitContainer.Panel2.Controls, bLocked, ref disabledControls);
                                                                    }

                                                                    return;
                                                                }

                                                                // This is the fallback for every other control type.
                                                                // Disabling works for any control, but unlike
                                                                // ReadOnly it also stops scrolling and selection.
                                                                control.Enabled = !bLocked;
                                                                bNeedToUpdateList = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A control that is not locked or unlocked itself is still searched,
                        // because its children may need locking or may be in the list.
                        OnUpdateSecurity(control.Controls, bLocked, ref disabledControls);
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // The list is updated only when a property was actually set. If that assignment
                // throws, the exception is swallowed and the control is not recorded.
                if (bNeedToUpdateList && control != null)
                {
                    UpdateDisabledControls(control, bLocked, ref disabledControls);
                }
            }
        }

        /// <summary>
        /// Ask for a continue option in event of an error.  The
        /// error will be captured in the error block.
        /// </summary>
        /// <param name="owner">
        /// The owner of this error message. May be set to <c>null</c>.
        /// </param>
        /// <param name="caption">
        /// The caption of the parent error message. May be <c>null</c>.
        /// </param>
        /// <param name="name">
        /// The name of the entity failing. May be <c>null</c>.
        /// </param>
        /// <param name="continueTitle">
        /// The title of the message box. May be <c>null</c>.
        /// </param>
        /// <param name="continueCheckBoxText">
        /// The text to show for the checkbox. May be <c>null</c>.
        /// </param>
        /// <param name="ex">An exception.</param>
        /// <param name="bIgnoreFutureErrors">
        /// Set to <c>true</c> if the user wishes to ignore future errors.
        /// </param>
        /// <returns>
        /// <c>true</c> if the the user requested to continue,
        /// <c>false</c> otherwise.
        /// </returns>
        public static bool ContinueErrorMessage(IWin32Window owner, string caption, string name, string continueTitle, string continueCheckBoxText, Exception ex, ref bool bIgnoreFutureErrors)
        {
            string message = ErrorMessage(ex, false);
            return ContinueErrorMessage(owner, caption, name, message, continueTitle, continueCheckBoxText, ref bIgnoreFutureErrors);
        }

        /// <summary>
        /// Ask for a continue option in event of an error.  The
        /// error will be captured in the error block.
        /// </summary>
        /// <param name="owner">
        /// The owner of this error message. May be set to <c>null</c>.
        /// </param>
        /// <param name="caption">
        /// The caption of the parent error message. May be <c>null</c>.
        /// </param>
        /// <param name="name">
        /// The name of the entity failing. May be <c>null</c>.
        /// </param>
        /// <param name="message">
        /// The message of the failing entity.
        /// </param>
        /// <param name="continueTitle">
        /// The title of the message box. May be <c>null</c>.
        /// </param>
        /// <param name="continueCheckBoxText">
        /// The text to show for the checkbox. May be <c>null</c>.
        /// </param>
        /// <param name="bIgnoreFutureErrors">
        /// Set to <c>true</c> if the user wishes to ignore future errors.
        /// </param>
        /// <returns>
        /// <c>true</c> if the the user requested to continue,
        /// <c>false</c> otherwise.
        /// </returns>
        public static bool ContinueErrorMessage(IWin32Window owner, string caption, string name, string message, string continueTitle, string continueCheckBoxText, ref bool bIgnoreFutureErrors)
        {
            // The out flag is reset first, so a stale true from an earlier call is never returned.
            bIgnoreFutureErrors = false;

            bool bContinue = true;

            if (string.IsNullOrEmpty(continueTitle))
            {
                continueTitle = TheContinueTitle;
            }

            if (string.IsNullOrEmpty(continueCheckBoxText))
            {
                continueCheckBoxText = TheContinueCheckBoxText;
            }

            ContinueMessageBox dlg = new ContinueMessageBox();
            try
            {
                StringBuilder fullTitle = new StringBuilder();

                if (!string.IsNullOrEmpty(name))
                {
                    fullTitle.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, continueTitle);
                }
                else
                {
                    fullTitle.Append(continueTitle);
                }

                // A non-empty caption replaces the composed name/continue title entirely. In that
                // case name and continueTitle do not appear.
                if (string.IsNullOrEmpty(caption))
                {
                    dlg.Title = fullTitle.ToString();
                }
                else
                {
                    dlg.Title = caption;
                }

                dlg.Message = message;

                dlg.ContinueCheckBoxText = continueCheckBoxText;
                dlg.PlayAlert = true;
                // Only an explicit Cancel stops. Any other dialog result, including closing the
                // window, counts as continue.
                if (dlg.ShowDialog(owner) == System.Windows.Forms.DialogResult.Cancel)
                {
                    bContinue = false;
                }

                if (bContinue)
                {
                    // The "ignore future errors" choice is taken only when the user continues; on
                    // Cancel it stays false from the reset above.
                    bIgnoreFutureErrors = dlg.ContinueCheckBoxChecked;
                }
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }

            return bContinue;
        }

        /// <summary>
        /// Show a continue dialog.
        /// </summary>
        /// <param name="owner">
        /// The owner of this error message. May be set to <c>null</c>.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box. May be <c>null</c>.
        /// </param>
        /// <param name="name">
        /// The name of the entity asking for this dialog. May be <c>null</c>.
        /// </param>
        /// <param name="message">
        /// The message to show.
        /// </param>
        /// <param name="continueTitle">
        /// The title of the "continue" combined with the name parameter.
        /// </param>
        /// <param name="continueCheckBoxText">
        /// The text for the continue check box. May be <c>null</c>.
        /// </param>
        /// <param name="checkboxState">
        /// <c>true</c> for the check box to be enabled, <c>false</c> otherwise.
        /// </param>
        /// <returns>
        /// <c>true</c> if the Continue button is pressed,<c>false</c> otherwise.
        /// </returns>
        public static bool ContinueMessageBox(IWin32Window owner, string caption, string name, string message, string continueTitle, string continueCheckBoxText, ref bool checkboxState)
        {
            return ContinueMessageBox(owner, caption, name, message, continueTitle, continueCheckBoxText, string.Empty, string.Empty, ref checkboxState);
        }

        /// <summary>
        /// Show a continue dialog with customized "Continue" and "Cancel" buttons
        /// </summary>
        /// <param name="owner">
        /// The owner of this error message. May be set to <c>null</c>.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box. May be <c>null</c>.
        /// </param>
        /// <param name="name">
        /// The name of the entity asking for this dialog. May be <c>null</c>.
        /// </param>
        /// <param name="message">
        /// The message to show.
        /// </param>
        /// <param name="continueTitle">
        /// The title of the "continue" combined with the name parameter.
        /// </param>
        /// <param name="continueCheckBoxText">
        /// The text for the continue check box. May be <c>null</c>.
        /// </param>
        /// <param name="continueButtonText">
        /// The text for the right button.
        /// </param>
        /// <param name="cancelButtonText">
        /// The text for the left button.
        /// </param>
        /// <param name="checkboxState">
        /// <c>true</c> for the check box to be enabled, <c>false</c> otherwise.
        /// </param>
        /// <returns>
        /// <c>true</c> if the Continue button is pressed,<c>false</c> otherwise.
        /// </returns>
        public static bool ContinueMessageBox(IWin32Window owner, string caption, string name, string message, string continueTitle, string continueCheckBoxText, string continueButtonText, string cancelButtonText, ref bool checkboxState)
        {
            bool bContinue = true;

            if (string.IsNullOrEmpty(continueTitle))
            {
                continueTitle = TheContinueTitle;
            }

            if (string.IsNullOrEmpty(continueCheckBoxText))
            {
                continueCheckBoxText = TheContinueCheckBoxText;
            }

            ContinueMessageBox dlg = new ContinueMessageBox();
            try
            {
                StringBuilder fullTitle = new StringBuilder();

                if (!string.IsNullOrEmpty(name))
                {
                    fullTitle.AppendFormat(OSIsoft.AF.UI.Properties.NonTranslatable.MSG_NameExtender, name, continueTitle);
                }
                else
                {
                    fullTitle.Append(continueTitle);
                }

                if (string.IsNullOrEmpty(caption))
                {
                    dlg.Title = fullTitle.ToString();
                }
                else
                {
                    dlg.Title = caption;
                }

                dlg.Message = message;

                // Empty button texts leave the dialog's default button captions in place.
                if (!string.IsNullOrEmpty(continueButtonText))
                {
                    dlg.ContinueButtonText = continueButtonText;
                }

                if (!string.IsNullOrEmpty(cancelButtonText))
                {
                    dlg.CancelButtonText = cancelButtonText;
                }

                dlg.ContinueCheckBoxText = continueCheckBoxText;
                // checkboxState is used both ways: it seeds the check box and receives the new
                // state, but only when the user continues. On Cancel the caller's value is left
                // unchanged.
                dlg.ContinueCheckBoxChecked = checkboxState;
                dlg.PlayAlert = true;
                if (dlg.ShowDialog(owner) == System.Windows.Forms.DialogResult.Cancel)
                {
                    bContinue = false;
                }

                if (bContinue)
                {
                    checkboxState = dlg.ContinueCheckBoxChecked;
                }
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }

            return bContinue;
        }

        /// <summary>
		/// Converts the UI SortOrder value to the Collection ListSortDirection
		/// value.
		/// </summary>
		/// <param name="sortOrder">
		/// The SortOrder value to convert.
		/// </param>
		/// <returns>
		/// The ListSortDirection value.
		/// </returns>
        public static ListSortDirection ConvertSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Descending:
                    {
                        return ListSortDirection.Descending;
                    }
                // SortOrder.None maps to Ascending.
                default:
                    {
                        return ListSortDirection.Ascending;
                    }
            }
        }

        #region Fonts
		// Retrieves the location of the mouse.  This is necessary because of mismatched
		// DPI when working with multiple monitors with different dpi's assigned to them.
		internal static Point GetMousePosition()
		{
			return Control.MousePosition;
		}

        /// <summary>
        /// Returns the tool tip font.  An important thing to remember here is since the application
        /// can act either in DPI-aware or System DPI aware mode, this will load the current process
        /// font scale factors (typically by default 1 for unaware, adjusted for various scale for SystemDPIAware).
        /// For more information please see:
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/ff684173(v=vs.85).aspx for an explanation
        /// of the various DPI-awareness modes.
        /// </summary>
        internal static Font GetToolTipFont()
        {
            return SystemFonts.StatusFont;
        }

        /// <summary>
        /// Copies the dialog font
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns></returns>
        internal static Font CopyFont(Font font)
        {
            if (font == null)
            {
                return null;
            }

            return CopyFont(font.Name, font.Size, font.Style);
        }

        /// <summary>
        /// Copies a font.
        /// 1) Determines if the fontname is null. (If so, exits)
        /// 2) Copies a new font and returns it.
        /// </summary>
        /// <param name="fontName">The font name.</param>
        /// <param name="fontSize">The size of the font.</param>
        /// <param name="fontStyle">The style of the font.</param>
        /// <returns>The Retrieved font.</returns>
        /// <remarks>No Exceptions are Thrown</remarks>
        internal static Font CopyFont(string fontName, float fontSize, FontStyle fontStyle)
        {
            Font font = null;
            try
            {
                // A failing font constructor yields null rather than an exception; callers must
                // handle null.
                font = new Font(fontName, fontSize, fontStyle);
            }
            catch (Exception)
            {
                // Do nothing
            }
            return font;
        }
        #endregion

        internal static Font CopyFontSize(Font font, Font oldFont)
        {
            if (font == null)
            {
                return oldFont;
            }

            if (oldFont == null)
            {
                return font;
            }

            try
            {
                // The larger of the two sizes wins, so the dialog font never shrinks text below
                // the current font.
                if (oldFont.Size > font.Size)
                {
                    // Only the size is copied; the new font uses the family's regular style and
                    // belongs to the caller.
                    font = new Font(font.FontFamily, oldFont.Size);
                }
            }
            catch (Exception)
            {
            }

            return font;
        }

        /// <summary>
        /// Retrieves a special dialog font designed for localization.
        /// </summary>
        /// <param name="currentFont">The font currently assigned.</param>
        /// <returns>A localized dialog font.</returns>
        public static Font GetDialogFont(Font currentFont)
        {
            Font localized = TheDialogFont;
            if (currentFont == null)
            {
                // When there is no current font, the shared cached font is returned. Callers must
                // not dispose it.
                return localized;
            }

            // This is how to support different fonts that otherwise stretch out
            // the text boxes.  We'll need to increase the frame size of the entire control.
            return CopyFontSize(localized, currentFont);
        }

        /// <summary>
        /// Replace with <see cref="GetDialogFont"/> to ensure CJK localization
        /// is correctly handled.
        /// </summary>
        [Obsolete("Replace with GetDialogFont to ensure CJK localization is correctly handled.")]
        public static Font DialogFont
        {
            get
            {
                return TheDialogFont;
            }
        }

        /// <summary>
        /// Retreives if the OS is Microsft Windows Vista.
        /// </summary>
        /// <returns>True if host server OS is Windows Vista, false all other systems.  False if any 
        /// exceptions were thrown.</returns>
        internal static bool IsVistaOSOrGreater()
        {
            OperatingSystem osInfo = System.Environment.OSVersion;
            if (osInfo == null)
            {
                return false;
            }
            return (osInfo.Platform == System.PlatformID.Win32NT) &&
                (osInfo.Version != null) &&
                ((osInfo.Version.Major >= 6));
        }

        /// <summary>
        /// Resource of dialog to get the impersonated system font. This was tricky to do prior to 
        /// Windows 7. http://support.microsoft.com/kb/291764 for more info
        /// </summary>
        private static Font TheDialogFont
        {
            get
            {
                // The font is chosen once and cached for the process lifetime. A culture change
                // later is not seen.
                if (dialogFont == null)
                {
                    // The current UI culture is checked before the installed culture, so a CJK UI
                    // on a non-CJK system also gets the CJK choice.
                    if (UICultureIsCJK)
                    {
                        // Major version below 6 means before Vista.
                        if (System.Environment.OSVersion.Version.Major < 6)
                        {
                            dialogFont = new Font("MS Shell Dlg 2", 9.0f);
                        }
                        else
                        {
                            dialogFont = SystemFonts.MessageBoxFont;
                        }
                    }
                    else if (InstalledUICultureIsCJK)
                    {
                        if (System.Environment.OSVersion.Version.Major < 6)
                        {
                            // On CJK systems prior to Windows Vista control the .NET font manager will use
                            // .NET's DefaultFont property.  Note that we don't use the DefaultFont here
                            // because DefaultFont is supposed to return the desktop-optimized font - 
                            // SystemFonts.MessageBoxFont - but for some reason in .NET on English locales
                            // it returns "SystemFonts.DialogFont".  What we really want is the
                            // MS Shell Dialog font.
                            dialogFont = new Font("MS Shell Dlg 2", 9.0f);
                        }
                        else
                        {
                            // On Vista, the default MS Shell Dialog font is no longer
                            // a proportional font.
                            dialogFont = SystemFonts.DialogFont;
                        }
                    }
                    else
                    {
                        // Consistency with the MFC (Shell Dlg resolution)
                        dialogFont = SystemFonts.DialogFont;
                    }
                }
                return dialogFont;
            }
        }

        /// <summary>
        /// Gets whether or not the installed UI culture is CJK (Chinese Japanese Korean)
        /// </summary>
        internal static bool InstalledUICultureIsCJK
        {
            get
            {
                if (!mInstalledUICultureIsCJKChecked)
                {
                    try
                    {
                        string name = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
                        // Only the ISO codes ko, zh and ja count as CJK.
                        mInstalledUICultureIsCJK = (name.Equals("ko") || name.Equals("zh") || name.Equals("ja"));

                        // Mark as checked
                        mInstalledUICultureIsCJKChecked = true;
                    }
                    catch (Exception)
                    {
                        // If we can't determine the culture, we just won't continue to display it properly.
                    }
                }

                return mInstalledUICultureIsCJK;
            }
        }

        /// <summary>
        /// Gets whether or not the current UI culture is CJK (Chinese Japanese Korean)
        /// </summary>
        internal static bool UICultureIsCJK
        {
            get
            {
               if (!mUICultureIsCJKChecked)
                {
                    try
                    {
                        string name = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                        mUICultureIsCJK = (name.Equals("ko") || name.Equals("zh") || name.Equals("ja"));

                        // Mark as checked
                        mUICultureIsCJKChecked = true;
                    }
                    catch (Exception)
                    {
                        // If we can't determine the UI culture, we just won't continue to display it properly.
                    }
                }

                return mUICultureIsCJK;
            }
        }

        /// <summary>
        /// This function takes an eunm type and populates a ComboResourceCollection for use in and AFComboBox.  
        /// </summary>
        /// <param name="type">
        /// A type representing the enumeration type.
        /// </param>
        /// <param name="addNoneEntry">
        /// True if to have '(none)' as a selectable entry.
        /// </param>
        /// <returns>
        /// A populated ComboResourceCollection ready for use in an AFComboBox
        /// </returns>
        public static ComboResourceCollection GetEnumList(Type type, bool addNoneEntry)
        {
            return GetEnumList(type, addNoneEntry, false);
        }

        /// <summary>
        /// This function takes an eunm type and populates a ComboResourceCollection for use in and AFComboBox.  
        /// </summary>
        /// <param name="type">
        /// A type representing the enumeration type.
        /// </param>
        /// <param name="addNoneEntry">
        /// True if to have '(none)' as a selectable entry.
        /// </param>
        /// <param name="useShortName">Whether or not to use the short name for enumeration types.</param>
        /// <returns>
        /// A populated ComboResourceCollection ready for use in an AFComboBox
        /// </returns>
        public static ComboResourceCollection GetEnumList(Type type, bool addNoneEntry, bool useShortName)
        {
            ComboResourceCollection retVal = new ComboResourceCollection();
            if (addNoneEntry)
            {
                // Add (none) entry
                retVal.Add(new ComboResourceItem(null));
            }
            try
            {
                foreach (object var in Enum.GetValues(type))
                {
                    ComboResourceItem item = new ComboResourceItem((Enum)var, useShortName);
                    retVal.Add(item);
                }
            }
            catch (Exception)
            {
                // Bad type on the getvalues function.
            }
            return retVal;
        }

        /// <summary>
        /// This function returns a list of boolean items Yes and No.
        /// The false value is returned first.
        /// </summary>
        /// <returns>
        /// The Combo items for the controls.
        /// </returns>
        public static ComboResourceCollection GetBooleanList()
        {
            return GetBooleanList(false);
        }

        /// <summary>
        /// This function returns a list of boolean items Yes and No.
        /// </summary>
        /// <param name="trueFirstInList">
        /// True to assign the "true" field first (for composition), or
        /// false to assign the value in the false field first.
        /// </param>
        /// <returns>
        /// The Combo items for the controls.
        /// </returns>
        public static ComboResourceCollection GetBooleanList(bool trueFirstInList)
        {
            ComboResourceCollection retVal = new ComboResourceCollection();
            bool bActualFirstInList = (trueFirstInList) ? true : false;
            try
            {
                // Create the yes / no selections

                ComboResourceItem item = new ComboResourceItem(bActualFirstInList);
                retVal.Add(item);
                item = new ComboResourceItem(!bActualFirstInList);
                retVal.Add(item);
            }
            catch (Exception)
            {
                // Bad type on the getvalues function.
            }
            return retVal;
        }

        /// <summary>
        /// Display a control that can be used as a plug - in.  This will open up
        /// a form, pass in the control to the plug - in control area, and allow the
        /// plugin to respond with OK or Cancel.
        /// </summary>
        /// <param name="owner">The windows owner passed into the system.</param>
        /// <param name="control">The control to put into the dialog.</param>
        /// <returns>
        /// <c>true</c> if users presses OK or options to proceed, 
        /// <c>false</c> if cancelled.
        /// </returns>
        /// <remarks>
        /// The control must be no larger than 490 pixels wide and 278 pixels 
        /// high for it to fit snugly into the dialog.
        /// </remarks>
        public static bool DisplayPlugInControl(IWin32Window owner, Control control)
        {
            AFPlugInControlDialog dlg = null;
            try
            {
                dlg = new AFPlugInControlDialog();
                dlg.PlugInControl = control;
                // Only OK counts as accept; closing or cancelling returns false. The dialog is
                // disposed either way.
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    return true;
                }
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Retrieves when the shift pressed.
        /// </summary>
        /// <value>Returns true if the shift key is currently pressed.</value>
        public static bool ShiftPressed
        {
            get
            {
                return (Control.ModifierKeys & Keys.Shift) != 0;
            }
        }

        /// <summary>
        /// This method converts a .NET type to a string such that it can be used either as an element type string
        /// or as a string for Derived Elements or instantiated objects.  This is the string that is shown as the
        /// resulting combination of "Derived &lt;type&gt; Element. This is also used by the tab property page to
        /// display the "Event &lt;type&gt; Referenced Elements".  The string depends on the type passed in:
        /// "Derived Elements", "Derived Event Frames", "Derived Models", etc.
        /// </summary>
        /// <param name="type">
        /// The element type.
        /// </param>        
        /// <returns>
        /// The resource associated with this element type.
        /// </returns>
        public static string GetTypeString(Type type)
        {
            string typeResource = OSIsoft.AF.UI.Properties.Resources.TYPE_DerivedElements;
            if (type == typeof(OSIsoft.AF.Analysis.AFCase))
            {
                typeResource = OSIsoft.AF.UI.Properties.Resources.TYPE_DerivedCases;
            }
            else if (type == typeof(OSIsoft.AF.EventFrame.AFEventFrame))
            {
                typeResource = OSIsoft.AF.UI.Properties.Resources.TYPE_DerivedEventFrames;
            }
            else if (type == typeof(OSIsoft.AF.Modeling.AFModel))
            {
                typeResource = OSIsoft.AF.UI.Properties.Resources.TYPE_DerivedModels;
            }
            else if (type == typeof(OSIsoft.AF.Notification.AFNotification))
            {
                typeResource = OSIsoft.AF.UI.Properties.Resources.TYPE_DerivedNotifications;
            }
            else if (type == typeof(OSIsoft.AF.EventFrame.AFTransfer))
            {
                typeResource = OSIsoft.AF.UI.Properties.Resources.TYPE_DerivedTransfers;
            }
            return typeResource;
        }

        /// <summary>
        /// This method converts a .NET type to a menu string such that it can be used for Derived Elements 
        /// or instantiated objects.  Used to choose the resources for the context menus in the element 
        /// browser and to choose resources for the tool strip items in the element browser.
        /// The string depends on the type passed in:
        /// "Derived Elements", "Derived Event Frames", "Derived Models", etc.
        /// </summary>
        /// <param name="type">
        /// The element type.
        /// </param>        
        /// <returns>
        /// The resource associated with this element type.
        /// </returns>
        public static string GetInstantiatedElementsString(Type type, bool menuOption)
        {
            if (menuOption)
            {
                string menuResource = OSIsoft.AF.UI.Properties.Resources.MENU_DerivedElements;
                if (type == typeof(OSIsoft.AF.Analysis.AFCase))
                {
                    menuResource = OSIsoft.AF.UI.Properties.Resources.MENU_DerivedCases;
                }
                else if (type == typeof(OSIsoft.AF.EventFrame.AFEventFrame))
                {
                    menuResource = OSIsoft.AF.UI.Properties.Resources.MENU_DerivedEventFrames;
                }
                else if (type == typeof(OSIsoft.AF.Modeling.AFModel))
                {
                    menuResource = OSIsoft.AF.UI.Properties.Resources.MENU_DerivedModels;
                }
                else if (type == typeof(OSIsoft.AF.Notification.AFNotification))
                {
                    menuResource = OSIsoft.AF.UI.Properties.Resources.MENU_DerivedNotifications;
                }
                else if (type == typeof(OSIsoft.AF.EventFrame.AFTransfer))
                {
                    menuResource = OSIsoft.AF.UI.Properties.Resources.MENU_DerivedTransfers;
                }
                return menuResource;
            }
            else
            {
                return GetTypeString(type);
            }
        }

        /// <summary>
        /// This method converts a .NET type to the string "All Instantiated <Type> Elements". This is the string
        /// used by ElementTemplateInstantiatedElementBrowser.cs for its ToolTip and MenuItem. It is also used by the
        /// ProcessTemplateDerivedElements tab.
        /// </summary>
        /// <param name="type">
        /// The element type.
        /// </param>
        /// <param name="menuOption">
        /// If true, return MENU_ElementTemplateDerivedElements used by ElementTemplateInstantiatedElementBrowser.cs to formate
        /// menu items.  If false, return BTN_ElementTemplateDerivedElements (tool tip text).
        /// </param>  
        /// <returns>
        /// A string of form "All Instantiated <Type> Elements".
        /// </returns>
        public static string GetAllDerivedElementsString(Type type, bool menuOption)
        {
            string allDerivedElementsString = string.Empty;
            string typeString = GetTypeString(type);

            if (menuOption)
            {
                allDerivedElementsString = string.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.MENU_ElementTemplateDerivedElements, typeString);
            }
            else
            {
                allDerivedElementsString = string.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.BTN_ElementTemplateDerivedElements, typeString);
            }

            return allDerivedElementsString;
        }

        internal static bool IsCaptionPartiallyVisible(Form form)
        {
            // Returns true (treated as visible) whenever it cannot be measured, so callers leave
            // the form alone.
            if ((form == null) || !form.IsHandleCreated)
                return true;

            Rectangle screenRect = GetScreenRectangle(form);
            if (screenRect.IsEmpty)
                return true;

            // The form counts as not visible when any edge comes within one caption height of the
            // working-area edge on that side.
            int captionHeight = SystemInformation.CaptionHeight;

            if (form.Right < screenRect.Left + captionHeight) //caption selectable only
              return false;

            if (form.Left > screenRect.Right - captionHeight)//caption selectable only
              return false;

            if (form.Bottom > screenRect.Bottom - captionHeight) //caption not clickable on
              return false;

            if (form.Top < screenRect.Top + captionHeight)//caption reachable
              return false;

            return true;
        }

        public static void EnsureCaptionVisible(Form form)
        {
            if ((form == null) || !form.IsHandleCreated)
                return;

            if (IsCaptionPartiallyVisible(form)) //already correctly positioned
                return;

            Rectangle desktopRect = DrawingHelper.GetTotalScreenRectangle();
            Rectangle screenRect = GetScreenRectangle(form);
            // Horizontally, at least half the form's width must stay on the screen.
            int w = form.Width / 2;
            if (form.Left > screenRect.Right - w)//not ok to have window to left of Right - w
            {
              form.Left -= Math.Max(0, form.Left - (screenRect.Right - w));
            }

            // The form may move left past this screen only if it is not already past the whole
            // desktop's left edge. It falls back to the screen's Left if it would pass the
            // desktop's right edge.
            if (form.Left < screenRect.Left + w && form.Left < desktopRect.Left) //not ok to the very left
            {
              
              int newLeft = screenRect.Left - w;
              if (newLeft + form.Width > desktopRect.Right)
                newLeft = screenRect.Left;
              form.Left = newLeft;
            }
            else if (form.Right < screenRect.Left + w) //not ok to have window to right of Left + w
            {
              form.Left += Math.Max(0, screenRect.Left + w - form.Right);
            }

            // Vertically, the caption plus two 3D borders must stay reachable.
            int h = SystemInformation.CaptionHeight + SystemInformation.Border3DSize.Height * 2;
            if (form.Top > screenRect.Bottom - h) //not ok to have window to top of Bottom - h
            {
              form.Top -= Math.Max(0, form.Top - (screenRect.Bottom - h));
            }

            if (form.Top < screenRect.Top && form.Top < desktopRect.Top)//not ok to have window to top of top edge
            {
              form.Top = screenRect.Top;
            }
            else if (form.Bottom < screenRect.Top + h)//not ok to have window to bottom of Top + h
            {
              form.Top += Math.Max(0, screenRect.Top + h - form.Bottom);
            }

        }
        internal static Rectangle GetScreenRectangle(Form form)
        {
            if ((form == null) || !form.IsHandleCreated)
                return Rectangle.Empty;

            return GetScreenBounds(Screen.FromControl(form));
        }

        internal static Rectangle GetScreenRectangle(Control control)
        {
            if ((control == null) || !control.IsHandleCreated)
                return Rectangle.Empty;

            return GetScreenBounds(Screen.FromControl(control));
        }

        internal static Rectangle GetScreenBounds(Screen screen)
        {
            if (screen == null)
                return Rectangle.Empty;

            Rectangle rect = screen.Bounds;

            // The working area (which excludes taskbars) is preferred; the full bounds are used
            // only when it is empty.
            if (!screen.WorkingArea.IsEmpty)
                rect = screen.WorkingArea;

            return rect;
        }

        internal static Rectangle GetTotalScreenRectangle()
        {

            Rectangle resultRect = Rectangle.Empty;

            Screen[] allScreens = Screen.AllScreens;
            if (allScreens == null)
                return resultRect;

            Rectangle lastCommon = Rectangle.Empty;
            for (int i = 0; i < allScreens.Length; ++i)
            {
                if (i != 0)
                {
                    Rectangle rect = GetScreenBounds(allScreens[i]);

                    lastCommon = Rectangle.Intersect(lastCommon, rect);

                    int left; //for side by side monitors
                    int right;

                    int top; //for one over the other monitors
                    int bottom;

                    // Side-by-side screens widen the result and trim it to the height they share.
                    // Stacked screens do the reverse.
                    if (SideBySide(rect, resultRect, out left, out right))
                    {
                        if (left < resultRect.Left)
                            resultRect = new Rectangle(left, resultRect.Top, Math.Max(0, resultRect.Right - left), resultRect.Height);
                        if (right > resultRect.Right)
                            resultRect = new Rectangle(resultRect.Left, resultRect.Top, Math.Max(0, right - resultRect.Left), resultRect.Height);

                        top = Math.Max(rect.Top, resultRect.Top);
                        bottom = Math.Min(rect.Bottom, resultRect.Bottom);
                        resultRect = new Rectangle(resultRect.Left, top, resultRect.Width, Math.Max(0, bottom - top));
                    }
                    else if (OneAboveTheOther(rect, resultRect, out top, out bottom)) //for above and below monitors
                    {
                        if (top < resultRect.Top)
                            resultRect = new Rectangle(resultRect.Left, top, resultRect.Width, Math.Max(0, resultRect.Bottom - top));
                        if (bottom > resultRect.Bottom)
                            resultRect = new Rectangle(resultRect.Left, resultRect.Top, resultRect.Width, Math.Max(0, bottom - resultRect.Top));
                        left = Math.Max(rect.Left, resultRect.Left);
                        right = Math.Min(rect.Right, resultRect.Right);
                        resultRect = new Rectangle(left, resultRect.Top, Math.Max(0, right - left), resultRect.Height);
                    }

                }
                else
                {
                    resultRect = GetScreenBounds(allScreens[i]);
                    lastCommon = resultRect;
                }
            }
            return resultRect;
        }

        internal static bool SideBySide(Rectangle rect1, Rectangle rect2, out int left, out int right)
        {
            left = 0;
            right = 0;
            bool result = false;
            // Edges that touch count as side by side, so adjacent monitors merge.
            if (rect2.Left >= rect1.Right)
            {
                left = rect1.Left;
                right = rect2.Right;
                result = true;
            }
            else if (rect1.Left >= rect2.Right)
            {
                left = rect2.Left;
                right = rect1.Right;
                result = true;
            }
            return result;
        }

        internal static bool OneAboveTheOther(Rectangle rect1, Rectangle rect2, out int top, out int bottom)
        {
            top = 0;
            bottom = 0;
            bool result = false;
            if (rect2.Top >= rect1.Bottom)
            {
                top = rect1.Top;
                bottom = rect2.Bottom;
                result = true;
            }
            else if (rect1.Top >= rect2.Bottom)
            {
                top = rect2.Top;
                bottom = rect1.Bottom;
                result = true;
            }
            return result;
        }

        internal static bool AssemblyOKToLoad(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (mInvalidAssembliesToLoad == null)
            {
                // The list is built on first use; the names are compared without extension.
                mInvalidAssembliesToLoad = new List<string>(
                    new string[] { "AFPlugInUOM", "AFPlugInAssets", "AFPlugInAnalyses" });
            }

            // Only the file name without extension is compared, and the comparison is
            // case-sensitive.
            name = Path.GetFileNameWithoutExtension(name);

            return !mInvalidAssembliesToLoad.Contains(name);
        }

        internal static void AdjustWidth(Control toAdjust, Control alignTo)
        {
            if (toAdjust == null || alignTo == null)
            {
                return;
            }

            AdjustWidth(toAdjust, alignTo.Right);
        }

        internal static void AdjustWidth(Control toAdjust, int right)
        {
            if (toAdjust == null)
            {
                return;
            }

            if (toAdjust.Right != right)
            {
                int newWidth = toAdjust.Width;
                if (toAdjust.Right > right)
                {
                    newWidth = toAdjust.Width - (toAdjust.Right - right);
                }
                else
                {
                    newWidth = toAdjust.Width + (right - toAdjust.Right);
                }
                // The width never goes below MinimumControlWidth, so the right edge may not reach
                // the target.
                toAdjust.Width = System.Math.Max(MinimumControlWidth, newWidth);

            }
        }

        internal static void AdjustLeft(Control toAdjust, Control alignTo, Control minimumRightControl, Control checkOverlapLeft)
        {

            if (toAdjust == null || alignTo == null)
            {
                return;
            }


            if (toAdjust.Left != alignTo.Left)
            {
                // The new Left is the alignment edge or just past minimumRightControl's right
                // margin, whichever is further right.
                int newLeft = System.Math.Max(alignTo.Left, ((minimumRightControl != null) ? (minimumRightControl.Right + minimumRightControl.Margin.Right) : 0));

                EnsureMinimumControlSizeWidthSet(toAdjust);


                int diff = 0;
                int width = toAdjust.Width;

                int comp = newLeft;
                if (toAdjust.Left < comp)
                {
                    // Move control left and adjust width
                    diff = comp - toAdjust.Left;
                    width -= diff;
                    newLeft = comp;
                }
                else
                {
                    // Move control right and adjust width.
                    diff = toAdjust.Left - comp;
                    width += diff;
                    newLeft = comp;
                }

                // The move is applied only if the resulting width stays above MinimumControlWidth.
                // Auto-size controls move but keep their width.
                if (width > MinimumControlWidth)
                {
                    // Adjust the left
                    toAdjust.Left = newLeft;

                    if (!toAdjust.AutoSize)
                    {
                        toAdjust.Width = width;
                    }
                }
            }

            // POSTRENDONLY: toAdjust.Right can be used instead of this call.
            if (checkOverlapLeft != null && toAdjust.Right >= checkOverlapLeft.Left)
            {
                AdjustWidth(toAdjust, checkOverlapLeft.Left - checkOverlapLeft.Margin.Left);
            }
        }

        internal static void AdjustLeft(Control toAdjust, Control alignTo, Control minimumRightControl)
        {
            AdjustLeft(toAdjust, alignTo, minimumRightControl, null);
        }

        internal static void AdjustLeft(Control[] toAdjust, Control alignTo, Control minimumRightControl)
        {
            if (toAdjust == null || toAdjust.Length == 0 || alignTo == null)
            {
                return;
            }

            foreach (Control adjust in toAdjust)
            {
                if (adjust != null)
                {
                    AdjustLeft(adjust, alignTo, minimumRightControl);
                }
            }
        }

        internal static void AdjustWidth(Control[] toAdjust, Control alignTo)
        {
            if (toAdjust == null || toAdjust.Length == 0 || alignTo == null)
            {
                return;
            }

            foreach (Control adjust in toAdjust)
            {
                if (adjust != null)
                {
                    AdjustWidth(adjust, alignTo);
                }
            }
        }

        /// <summary>
        /// Returns the control in the array with the minimum Left value.
        /// </summary>
        internal static Control FindMinimumLeft(Control[] controls)
        {
            Control left = null;

            if (controls == null || controls.Length == 0)
            {
                return left;
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    if (left == null)
                    {
                        left = control;
                    }
                    else if (control.Left < left.Left)
                    {
                        left = control;
                    }
                }
            }

            return left;
        }
        /// <summary>
        /// Returns the control in the array with the maximum Left value.
        /// </summary>
        internal static Control FindMaximumLeft(Control[] controls)
        {
            Control left = null;

            if (controls == null || controls.Length == 0)
            {
                return left;
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    if (left == null)
                    {
                        left = control;
                    }
                    else if (control.Left > left.Left)
                    {
                        left = control;
                    }
                }
            }

            return left;
        }

        /// <summary>
        /// Returns the control in the array with the maximum Right value.
        /// </summary>
        internal static Control FindMaximumRight(Control[] controls)
        {
            Control right = null;

            if (controls == null || controls.Length == 0)
            {
                return right;
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    if (right == null)
                    {
                        right = control;
                    }
                    else if (control.Right > right.Right)
                    {
                        right = control;
                    }
                }
            }

            return right;
        }
        /// <summary>
        /// Returns the control in the array with the minimum Right value.
        /// </summary>
        internal static Control FindMinimumRight(Control[] controls)
        {
            Control right = null;

            if (controls == null || controls.Length == 0)
            {
                return right;
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    if (right == null)
                    {
                        right = control;
                    }
                    else if (control.Right < right.Right)
                    {
                        right = control;
                    }
                }
            }

            return right;
        }

        /// <summary>
        /// Returns the maximum size for AF objects showed in controls
        /// </summary>
        /// <returns></returns>
        internal static int GetSupportedLargeStringSize()
        {
            return kSupportedLargeStringSize;
        }

        /// <summary>
        /// HashSet of whitelisted Uri schemes
        /// </summary>
        private static HashSet<string> mValidUriSchemes;

        /// <summary>
        /// Uri schemes which require a delimeter "://"
        /// </summary>
        private static HashSet<string> mUriSchemesRequiringDelimiter;

        public static bool IsValidUri(string str)
        {
            bool isValid = false;

            // Initialize mValidUriSchemes with originally included schemes
            if (mValidUriSchemes == null)
            {
                // Both scheme sets are built on first use and compare case-insensitively.
                mValidUriSchemes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                mValidUriSchemes.Add(Uri.UriSchemeFile);
                mValidUriSchemes.Add(Uri.UriSchemeGopher);
                mValidUriSchemes.Add(Uri.UriSchemeNews);
                mValidUriSchemes.Add(Uri.UriSchemeNntp);
                mValidUriSchemes.Add(Uri.UriSchemeMailto);
                mValidUriSchemes.Add(Uri.UriSchemeFtp);
                mValidUriSchemes.Add(Uri.UriSchemeHttp);
                mValidUriSchemes.Add(Uri.UriSchemeHttps);
            }

            // These will need a delimeter, just to make sure they are the real thing.
            if (mUriSchemesRequiringDelimiter == null)
            {
                mUriSchemesRequiringDelimiter = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                mUriSchemesRequiringDelimiter.Add(Uri.UriSchemeFtp);
                mUriSchemesRequiringDelimiter.Add(Uri.UriSchemeHttp);
                mUriSchemesRequiringDelimiter.Add(Uri.UriSchemeHttps);
                mUriSchemesRequiringDelimiter.Add(Uri.UriSchemeGopher);
            }

            // A leading backslash rejects UNC-style paths before any parsing.
            if (!string.IsNullOrEmpty(str) && !str.StartsWith(@"\"))
            {
                Uri aUri = null;

                isValid = Uri.TryCreate(str, UriKind.Absolute, out aUri);
                if (!isValid)
                {
                    // Check to see if it's a valid relative URI, if so assume that the string starts with www.
                    if (Uri.IsWellFormedUriString(str, UriKind.Relative))
                    {
                        isValid = str.StartsWith("www.", StringComparison.OrdinalIgnoreCase);
                    }
                }
                else if (Uri.CheckSchemeName(aUri.Scheme))
                {
                    // whitelist testings
                    if (!mValidUriSchemes.Contains(aUri.Scheme))
                    {
                        return false;
                    }

                    // Check for the :// requirement for supported URI
                    if (mUriSchemesRequiringDelimiter.Contains(aUri.Scheme))
                    {
                        // Create the required prefix
                        string prefix = string.Format("{0}{1}", aUri.Scheme, Uri.SchemeDelimiter);
                        if (!str.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Retrieves the list of enumeration types for PI Point Types.
        /// </summary>
        /// <returns></returns>
        internal static ComboResourceCollection GetPIPointTypes()
        {
            ComboResourceCollection retVal = new ComboResourceCollection();
            if (retVal != null)
            {
                // The items are listed in the order they appear in the dropdown.
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_Blob, OSIsoft.AF.UI.Properties.NonTranslatable.AS_Blob));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_Float16, OSIsoft.AF.UI.Properties.NonTranslatable.AS_Float16));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_Float32, OSIsoft.AF.UI.Properties.NonTranslatable.AS_Float32));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_Float64, OSIsoft.AF.UI.Properties.NonTranslatable.AS_Float64));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_AnyFloat, OSIsoft.AF.UI.Properties.NonTranslatable.AS_AnyFloat));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_Int16, OSIsoft.AF.UI.Properties.NonTranslatable.AS_Int16));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_Int32, OSIsoft.AF.UI.Properties.NonTranslatable.AS_Int32));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_AnyInteger, OSIsoft.AF.UI.Properties.NonTranslatable.AS_AnyInteger));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_Digital, OSIsoft.AF.UI.Properties.NonTranslatable.AS_Digital));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_String, OSIsoft.AF.UI.Properties.NonTranslatable.AS_String));
                retVal.Add(new ComboResourceItem(OSIsoft.AF.UI.Properties.NonTranslatable.AS_TimeStamp, OSIsoft.AF.UI.Properties.NonTranslatable.AS_TimeStamp));
            }

            return retVal;
        }


        /// <summary>
        /// Ensures that controls are aligned on the left edge.
        /// Uses the maximum value amongst all the items
        /// </summary>
        /// <param name="controls"></param>
        internal static void AlignLefts(Control[] controls)
        {
            if (controls == null || controls.Length == 0)
            {
                return;
            }

            // maxLeft starts at 0, so negative Left values align to 0.
            int maxLeft = 0;

            try
            {
                foreach (Control control in controls)
                {
                    if (control != null && control.Left > maxLeft)
                    {
                        maxLeft = control.Left;
                    }
                }

                foreach (Control control in controls)
                {
                    if (control != null)
                    {
                        int diff = maxLeft - control.Left;
                        control.Left = maxLeft;
                        if (diff > 0)
                        {
                            // Each control shrinks by the amount it moved right, with
                            // MinimumControlWidth as the floor.
                            int newWidth = control.Width - diff;

                            control.Width = System.Math.Max(MinimumControlWidth, newWidth);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }


        /// <summary>
        /// Does a hierarchy test to see if the child is a child of the parent
        /// </summary>
        /// <param name="parent">The parent control to be tested</param>
        /// <param name="child">The child control to be tested</param>
        /// <returns>
        /// <c>true</c> if one control is a parent/child of the other, <c>false</c> if not.
        /// </returns>
        private static bool ContainsControl(Control parent, Control child)
        {
            if (parent == null || child == null)
            {
                return false;
            }

            try
            {
                // A control counts as containing itself.
                if (object.Equals(parent, child))
                {
                    return true;
                }

                Control temp;
                for (temp = child.Parent; temp != null; temp = temp.Parent)
                {
                    if (object.Equals(parent, temp))
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return false;
        }

        private static bool ValidFocusControl(Control control)
        {
            if (control == null)
            {
                return false;
            }

            try
            {
                // Disposed or hidden controls cannot take focus, so they are skipped.
                if (control.IsDisposed)
                {
                    return false;
                }

                if (!control.Visible)
                {
                    return false;
                }

                return true;
            }
            catch (System.Exception)
            {
            }

            return false;
        }

        static Control mInitialFocusedControl = null;


        /// <summary>
        /// Does a focus change so a winform is guaranteed to have a new control.
        /// </summary>
        /// <param name="control">The new control to have focus</param>
        private static void SetFocus(Control control)
        {
            if (control == null || !ValidFocusControl(control))
            {
                return;
            }

            try
            {
                control.Focus();
            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// Set the visibility of controls and ensure the focus control is not lost.  Root change focus
        /// to parent if control is being removed.
        /// </summary>
        /// <param name="controls">Controls to set visibility</param>
        /// <param name="visible">Set visibility on or off.</param>
        internal static List<Control> SetVisibility(Control.ControlCollection controls, bool visible)
        {
            if (controls == null || controls.Count <= 0)
            {
                return null;
            }
            List<Control> toBeVisibleList = new List<Control>();

            try
            {
                Control originalFocusControl = null;

                if (!visible)
                {
                    // Set this to null, we will use it next line
                    mInitialFocusedControl = null;
                    // The focused control is captured before anything is hidden; once a control
                    // that holds focus is hidden, focus has already moved.
                    originalFocusControl = User32.GetControlFocus();
                }

                foreach (Control control in controls)
                {
                    // Pick out those controls that are already in this state
                    if (control == null || control.Visible == visible)
                    {
                        continue;
                    }

                    // Reset the initial focus control
                    if (mInitialFocusedControl == null && !visible)
                    {
                        // See if one of these controls is a parent of the initial control;
                        if (ContainsControl(control, originalFocusControl))
                        {
                            mInitialFocusedControl = control;
                        }
                    }

                    // Add to the list
                    toBeVisibleList.Add(control);

                    // Set the visibility
                    control.Visible = visible;
                }
            }
            catch (System.Exception)
            {
                // Just let it fall through - could get disposed control error
            }
            finally
            {
                // Focus is restored only on the show path, and only if an earlier hide call
                // recorded a control. The static field is shared by both SetVisibility overloads.
                if (visible)
                {
                    // Set the focus again if it's available.
                    if (mInitialFocusedControl != null)
                    {
                        SetFocus(mInitialFocusedControl);
                    }
                }
            } // Ensure the control focus stays so we don't have an erroneous loss of focus.
            return toBeVisibleList;
        }

        internal static List<Control> SetVisibility(List<Control> controls, bool visible)
        {
            if (controls == null || controls.Count <= 0)
            {
                return null;
            }
            List<Control> toBeVisibleList = new List<Control>();

            try
            {
                Control originalFocusControl = null;

                if (!visible)
                {
                    // Set this to null, we will use it next line
                    mInitialFocusedControl = null;
                    originalFocusControl = User32.GetControlFocus();
                }

                foreach (Control control in controls)
                {
                    // Pick out those controls that are already in this state
                    if (control == null || control.Visible == visible)
                    {
                        continue;
                    }

                    // Reset the initial focus control
                    if (mInitialFocusedControl == null && !visible)
                    {
                        // See if one of these controls is a parent of the initial control;
                        if (ContainsControl(control, originalFocusControl))
                        {
                            mInitialFocusedControl = control;
                        }
                    }

                    // Add to the list
                    toBeVisibleList.Add(control);

                    // Set the visibility
                    control.Visible = visible;
                }
            }
            catch (System.Exception)
            {
                // Just let it fall through - could get disposed control error
            }
            finally
            {
                if (visible)
                {
                    // Set the focus again if it's available.
                    if (mInitialFocusedControl != null)
                    {
                        SetFocus(mInitialFocusedControl);
                    }
                }
            } // Ensure the control focus stays so we don't have an erroneous loss of focus.
            return toBeVisibleList;
        }

        internal static AFPropertyPage FindPropertyPage(Control control)
        {
            if (control == null)
            {
                return null;
            }

            AFPropertyPage retVal = control as AFPropertyPage;
            if (retVal != null)
            {
                return retVal;
            }

            return FindPropertyPage(control.Parent);
        }




        internal static Control FindParent(Control control, Type type)
        {
            if (control == null || type == null)
            {
                return null;
            }

            Type controlType = control.GetType();
            // The control itself is returned if it matches, so the search includes the start
            // control.
            if (type.IsAssignableFrom(controlType))
            {
                return control;
            }

            return FindParent(control.Parent, type);
        }

        /// <summary>
        /// Adjust the minumum size of a property page so that its width does not exceed the
        /// width of its parent.
        /// </summary>
        /// <param name="controls">The controls to be altered in UI.</param>
        internal static void FillWidthToParentClient(Control[] controls)
        {
            if (controls == null || controls.Length == 0)
            {
                return;
            }

            foreach (Control control in controls)
            {
                if (control != null)
                {
                    FillWidthToParentClient(control);
                }
            }
        }

        /// <summary>
        /// Adjust the width of the control to the width of the parent control.
        /// </summary>
        /// <param name="control">The control to be adjusted for width.</param>
        internal static void FillWidthToParentClient(Control control)
        {
            if (control == null)
            {
                return;
            }

            Control parent = control.Parent;
            if (parent == null)
            {
                return;
            }

            try
            {
                // The right edge is set to the parent's client right edge. There is no width
                // floor.
                control.Width = parent.ClientSize.Width - control.Left;
            }
            catch (System.Exception)
            {
            }
        }

        internal static void ShowFocusControl()
        {
            User32.GetControlFocus();
        }

        internal static void AlignLabelToControl(Label label, Control control)
        {
            // Both controls must be non-null and share a parent, since Top is parent-relative.
            int diff = (control.Height - label.Height) / 2;
            label.Top = control.Top + diff;
        }

        /// <summary>
        /// "Use this string for the continue dialog if no other continue string
        /// is found."
        /// </summary>
        public static string TheContinueTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_Continue;

        /// <summary>
        /// "The text to show for the "don't ask again" check box."
        /// </summary>
        public static string TheContinueCheckBoxText = OSIsoft.AF.UI.Properties.Resources.Q_DontShowDialogAgain;

		/// <summary>
		/// Ampersand filter.
		/// </summary>
		private static Regex mAmpersandFilter = null;

        private static Regex mAmpersandFilterColon = null;

        private static Font dialogFont = null;

        // The short forms the dialogs call: a negative space takes the controls' own margins.

        internal static void EnsureHorizontalOrder(Control[] controls)
        {
            EnsureHorizontalOrder(controls, -1, false);
        }

        internal static bool LayoutControlsHorizontal(Control[] controls)
        {
            return LayoutControlsHorizontal(controls, -1, false);
        }

        /// <summary>
        /// Lays the controls out left to right within <paramref name="groupWidth"/>; the resizable
        /// control takes up the difference (with <paramref name="grow"/> the layout is done even
        /// when nothing overlaps).
        /// </summary>
        internal static bool LayoutControlsHorizontal(Control[] controls, Control resizableControl, bool grow, int groupWidth)
        {
            return LayoutControlsHorizontal(controls, resizableControl, -1, grow, groupWidth);
        }

        internal static bool AdjustMinimumWidth(Control parent, Control[] controls)
        {
            return AdjustMinimumWidth(parent, controls, null, -1, false);
        }

        /// <summary>
        /// Widens the parent to hold the controls; a resizable control that may
        /// <paramref name="grow"/> does not count with its current width.
        /// </summary>
        internal static bool AdjustMinimumWidth(Control parent, Control[] controls, Control resizableControl, bool grow = true)
        {
            return AdjustMinimumWidth(parent, controls, resizableControl, -1, grow);
        }
    }
}
