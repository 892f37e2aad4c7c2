using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF;

/// <summary>
/// Layout helpers for dialogs whose texts change length with the language shown.
/// </summary>
public static class AFLocalization
{
    /// <summary>
    /// Gives <paramref name="dialog"/> (and so its controls) the system's dialog font.
    /// </summary>
    public static void SetDialogFont(Control dialog)
    {
        if (dialog != null)
        {
            dialog.Font = SystemFonts.MessageBoxFont;
        }
    }

    /// <summary>
    /// Moves <paramref name="control"/> so that it starts at <paramref name="left"/>.
    /// </summary>
    public static void AdjustLeft(Control control, int left)
    {
        if (control != null)
        {
            control.Left = left;
        }
    }

    /// <summary>
    /// Moves <paramref name="controls"/> to <paramref name="left"/>: each one to it when
    /// <paramref name="alignEach"/> is set (controls stacked in a column), else all by the
    /// same distance, so that the leftmost starts there and the spacing between them is kept
    /// (controls in a row).
    /// </summary>
    public static void AdjustLeft(Control[] controls, int left, bool alignEach = true)
    {
        if (controls == null || controls.Length == 0)
        {
            return;
        }
        if (alignEach)
        {
            foreach (Control control in controls)
            {
                AdjustLeft(control, left);
            }
            return;
        }
        int leftMost = int.MaxValue;
        foreach (Control control in controls)
        {
            if (control != null && control.Left < leftMost)
            {
                leftMost = control.Left;
            }
        }
        if (leftMost == int.MaxValue)
        {
            return;
        }
        int offset = left - leftMost;
        foreach (Control control in controls)
        {
            if (control != null)
            {
                control.Left += offset;
            }
        }
    }

    /// <summary>
    /// The right edge of the rightmost of <paramref name="controls"/>; 0 when there is none.
    /// </summary>
    public static int GetRightMost(params Control[] controls)
    {
        int rightMost = 0;
        if (controls != null)
        {
            foreach (Control control in controls)
            {
                if (control != null && control.Right > rightMost)
                {
                    rightMost = control.Right;
                }
            }
        }
        return rightMost;
    }
}
