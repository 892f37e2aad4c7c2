/*
 * Extends the WinForms rich text box with an alignment enum, underline settings and a nestable
 * update counter. The counter suspends layout and holds back TextChanged. While updating,
 * OnTextChanged swallows every notification. When the last EndUpdate balances the first
 * BeginUpdate, layout resumes, the control repaints, and TextChanged fires once for the whole
 * batch.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A rich text box with paragraph alignment, underline styles and batched updates.
    /// </summary>
    internal class AdvancedRichTextBox : RichTextBox
    {
        public enum TextAlign
        {
            Left = 1,
            Right = 2,
            Center = 3,
            Justify = 4
        }

        public enum UnderlineStyle
        {
            None = 0,
            Regular = 1,
            Word = 2,
            Double = 3,
            Dotted = 4,
            Wave = 8
        }

        public enum UnderlineColor
        {
            Automatic = 0,
            Black = 1,
            Blue = 2,
            Red = 6
        }

        private int _updating;
        private UnderlineStyle _underlineStyle = UnderlineStyle.None;
        private UnderlineColor _underlineColor = UnderlineColor.Automatic;

        public AdvancedRichTextBox()
        {
        }

        public AdvancedRichTextBox(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        /// <summary>Alignment of the selected paragraphs.</summary>
        [DefaultValue(TextAlign.Left)]
        public TextAlign SelectionAlignment
        {
            get
            {
                // Maps the WinForms alignment to TextAlign. Justify has no HorizontalAlignment
                // counterpart, so setting it stores Left.
                switch (base.SelectionAlignment)
                {
                    case HorizontalAlignment.Right: return TextAlign.Right;
                    case HorizontalAlignment.Center: return TextAlign.Center;
                    default: return TextAlign.Left;
                }
            }
            set
            {
                switch (value)
                {
                    case TextAlign.Right: base.SelectionAlignment = HorizontalAlignment.Right; break;
                    case TextAlign.Center: base.SelectionAlignment = HorizontalAlignment.Center; break;
                    default: base.SelectionAlignment = HorizontalAlignment.Left; break;
                }
            }
        }

        /// <summary>Underline of the selected text; every style other than None underlines it.</summary>
        [DefaultValue(UnderlineStyle.None)]
        public UnderlineStyle SelectionUnderlineStyle
        {
            // Returns the last value set, not a value read from the current selection.
            get { return _underlineStyle; }
            set
            {
                _underlineStyle = value;
                // SelectionFont is null when the selection mixes fonts; the control's Font is then
                // used as the base, and the whole selection gets that font.
                Font font = SelectionFont ?? Font;
                if (font != null)
                {
                    // Clears the Underline bit for None. Any other style, for example Wave, sets
                    // the same plain underline bit.
                    FontStyle style = value == UnderlineStyle.None ? font.Style & ~FontStyle.Underline : font.Style | FontStyle.Underline;
                    SelectionFont = new Font(font, style);
                }
            }
        }

        /// <summary>Color of the underline; Automatic keeps the text color.</summary>
        [DefaultValue(UnderlineColor.Automatic)]
        public UnderlineColor SelectionUnderlineColor
        {
            get { return _underlineColor; }
            set
            {
                _underlineColor = value;
                if (value == UnderlineColor.Red)
                {
                    SelectionColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// Stops repainting and change events until the matching EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            // Only the first of nested calls suspends layout. Two BeginUpdate calls need two
            // EndUpdate calls.
            if (_updating++ == 0)
            {
                SuspendLayout();
            }
        }

        public void EndUpdate()
        {
            // The check against zero makes an unmatched EndUpdate do nothing, so the counter never
            // goes negative.
            if (_updating > 0 && --_updating == 0)
            {
                ResumeLayout();
                Invalidate();
                // Raised after the counter is back at zero, so the override below lets this
                // batched notification through.
                OnTextChanged(System.EventArgs.Empty);
            }
        }

        protected bool IsUpdating => _updating > 0;

        protected override void OnTextChanged(System.EventArgs e)
        {
            if (!IsUpdating)
            {
                base.OnTextChanged(e);
            }
        }
    }
}
