using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The basic control for editing Integers in AFGridView. 
    /// You can use this class in your own <see cref="AFGridView"/>, or
    /// you can replace this class with your own to completely change the
    /// look of Integers in your application. To do that, create your
    /// own class that implements the <see cref="IGridControl"/> interface
    /// and instantiate your class. The easier choice is simply to
    /// create your own class derived from <see cref="AFIntegerTextBoxCtrl"/>, 
    /// and override some or all of the methods. 
    /// </summary>
    /// <remarks>
    /// Instantiate an object of this class to edit Integers in AFGridView. 
    /// This is not derived from <see cref="AFValueTypedCell"/> 
    /// since you can use a single instance for many cells and you don't want to 
    /// instantiate a whole bunch of objects when you really only need one. 
    /// Since the primary focus is on saving real estate on the Grid, all
    /// efforts are made to use any extra space remaining in the cell for this
    /// control.
    /// </remarks>
    public class AFIntegerTextBoxCtrl : TextBox
    {
        #region EventHandler Definition

        /// <summary>
        /// Represents the methods that will handle the ValueChanged event of an AFIntegerTextBoxCtrl.
        /// </summary>
        public delegate void ValueChangeEventHandler(object sender, EventArgs e);

        #endregion

        #region Public Properties

        /// <summary>
        /// The default integer of the control. Negative values are stored as their absolute value.
        /// The default value is zero unless set.
        /// </summary>
        public int DefaultInteger
        {
            get { return mDefaultInteger; }
            set
            {
                // store the absolute value
                if (value < 0)
                    mDefaultInteger = -value;
                else
                    mDefaultInteger = value;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Convenience overload for callers that do not care whether the result fell back to
        /// LastValidValue.
        /// </summary>
        protected string StripNonIntegerCharacters(string text)
        {
            bool paramNotNeded = false;
            return StripNonIntegerCharacters(text, out paramNotNeded);
        }


        /// <summary>
        /// Return only the digit characters that are in the input string. i.e. strip away upper-byte characters.
        /// </summary>
        private string StripNonIntegerCharacters(string text, out bool usingLastValidValue)
        {
            usingLastValidValue = false;
            string newString = string.Empty;

            if (!string.IsNullOrEmpty(text))
            {
                // The initial value is overwritten by TryParse below and is not used on any path.
                int val = DefaultInteger;

                // just a + or -
                if (text.Length == 1)
                {
                    // A lone sign is kept as typed so the user can go on to enter a signed number;
                    // it does not parse as an integer.
                    if (text[0] == '-' || text[0] == '+')
                        return text;
                }

                // Text that already parses as Int32 is returned unchanged, so a leading sign or
                // surrounding white space accepted by TryParse survives here.
                if (Int32.TryParse(text, out val))
                    return text;

                // Only the first kMaxDigitCount characters are scanned, counting non-digits too,
                // so "12ab345678901" keeps only "12345678". The sign is dropped, so "-12x" becomes
                // "12".
                for (int index = 0; index < text.Length && index < kMaxDigitCount; index++)
                {
                    char c = text[index];
                    if (Char.IsDigit(c))
                    {
                        newString = newString + c;
                    }
                }

                // make sure the number is less than MaxValue...
                if (!string.IsNullOrEmpty(newString))
                {
                    // Ten digits can exceed Int32.MaxValue (for example "9999999999"), so the
                    // value is parsed as a double to compare without overflow.
                    double dval = double.Parse(newString, CultureInfo.CurrentCulture);

                    // Oversized values are clamped rather than rejected, so "9999999999" becomes
                    // "2147483647".
                    if (dval > Int32.MaxValue)
                        newString = int.MaxValue.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    // No digit was left, for example "abc", so the text reverts to the last good
                    // value and the caller is told through the out flag.
                    newString = LastValidValue;
                    usingLastValidValue = true;
                }
            }
            else
            {
                // Null or empty input also reverts to the last good value, so clearing the box
                // never leaves it empty.
                newString = LastValidValue;
                usingLastValidValue = true;
            }

            return newString;
        }

        protected bool IgnoreTextChange
        {
            get { return mIgnoreTextChange; }
            set { mIgnoreTextChange = value; }
        }

        #endregion

        #region Public and Protected Members

        /// <summary>
        /// The string representation of the last good value for this control.
        /// </summary>
        protected string LastValidValue
        {
            get { return mLastValidValue; }
            set { mLastValidValue = value; }
        }

        /// <summary>
        /// Raised when the value in the control has changed.
        /// </summary>
        public event ValueChangeEventHandler ValueChanged;

        /// <summary>
        /// Override this method to handle special events around the event firing
        /// of the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Make sure we can't overflow the total length and therefore hide the extra
        /// digits. 
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (IgnoreTextChange)
                return;

            // Captured before the text is rewritten so the ValueChanged check below compares
            // against the value as it was before this change.
            string saveLastValid = this.LastValidValue;
                
            // save this here because Text can reset it
            int selection = this.SelectionStart;
            int textLength = this.TextLength;
            bool doOnValueChanged = false;
            try
            {
                // Setting base.Text raises TextChanged again; this flag makes that nested call
                // return at once instead of recursing.
                this.IgnoreTextChange = true;
                bool usingLastValidValue = false;
                // Any exception from stripping is swallowed, leaving the text as it was, and the
                // finally block still restores the caret and clears the flag.
                base.Text = StripNonIntegerCharacters(base.Text, out usingLastValidValue);
                if (usingLastValidValue)
                    doOnValueChanged = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (!doOnValueChanged)
                {
                    // If stripping shortened the text, the caret moves back one place to sit after
                    // the kept characters; Math.Max keeps it from going below zero.
                    int far = (this.TextLength < textLength) ? (-1) : 0;
                    this.SelectionStart = Math.Max(0, selection + far);
                }
                else
                    this.SelectAll();

                // ValueChanged fires only when the text differs from the last valid value;
                // LastValidValue is not updated here, so later edits compare against the same
                // saved string.
                if (!String.Equals(saveLastValid, this.Text, StringComparison.CurrentCulture))
                {
                    OnValueChanged(EventArgs.Empty);
                }

                // Cleared last, after ValueChanged handlers run, so text changes made by those
                // handlers are not filtered.
                this.IgnoreTextChange = false;
            }

            base.OnTextChanged(e);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Have to handle the text validity here.
        /// </summary>
        [Localizable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The caret is saved because assigning base.Text resets it.
                int selection = this.SelectionStart;
                bool bNeedReselect = false;
                try
                {
                    bool paramNotNeeded = false;
                    // Programmatic text goes through the same filtering as typing, so an invalid
                    // value becomes digits only, a clamped maximum or the last good value.
                    base.Text = StripNonIntegerCharacters(value, out paramNotNeeded);

                    // True only when the value fell back to LastValidValue; in that case the whole
                    // text is selected instead of restoring the caret.
                    if (paramNotNeeded)
                        bNeedReselect = true;
                }
                finally
                {
                    if (!bNeedReselect)
                    this.SelectionStart = selection;
                    else
                        this.SelectAll();
                }
            }
        }

        /// <summary>
        /// Specify the value of the control as an Integer.
        /// </summary>
        public int Value
        {
            get
            {
                int value = 0;
                // Text such as a lone "-" or "+" does not parse, so the getter falls back to the
                // last good value.
                if (Int32.TryParse(this.Text, out value))
                    return value;
                else
                {
                    // int.Parse throws if LastValidValue has been set to a string that is not an
                    // integer.
                    return int.Parse(this.LastValidValue, CultureInfo.CurrentCulture);
                }
            }
            set
            {
                // Goes through the Text setter, so the formatted value is filtered as well.
                this.Text = value.ToString(CultureInfo.CurrentCulture);
            }
        }

        #endregion Overrides

        #region Constants
        protected const int kDefaultInteger = 0;
        /// <summary>
        /// Ten digits is the length of Int32.MaxValue; longer input is cut before the clamp check.
        /// </summary>
        protected const int kMaxDigitCount = 10;
        #endregion  // Constants

        #region Protected Member Variables
        protected int mDefaultInteger = kDefaultInteger;
        /// <summary>
        /// Starts as "0" so an empty or non-numeric first entry has something to revert to.
        /// </summary>
        protected string mLastValidValue = kDefaultInteger.ToString(CultureInfo.CurrentCulture);
        protected bool mIgnoreTextChange = false;
        #endregion
    }
}
