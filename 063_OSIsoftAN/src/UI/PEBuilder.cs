using System;
using System.ComponentModel;
using System.Drawing;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The text box in which a performance equation is written. Functions and keywords are shown
    /// in color; the equation is parsed as it changes and can be evaluated against the target.
    /// </summary>
    internal class PEBuilder : AdvancedRichTextBox
    {
        private ANPerformanceEquation _performanceEquation = new ANPerformanceEquation();
        private object _target;
        private bool _coloring;

        public PEBuilder()
        {
            AcceptsTab = false;
            DetectUrls = false;
        }

        public PEBuilder(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        /// <summary>The equation the text is parsed into.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ANPerformanceEquation PerformanceEquation
        {
            get { return _performanceEquation; }
            set
            {
                _performanceEquation = value ?? new ANPerformanceEquation();
                _performanceEquation.Target = _target;
            }
        }

        /// <summary>The element (or element template) whose attributes the equation reads.</summary>
        [DefaultValue(null)]
        public object Target
        {
            get { return _target; }
            set
            {
                _target = value;
                _performanceEquation.Target = value;
            }
        }

        /// <summary>
        /// Evaluates the equation at the current time. A syntax or evaluation error is thrown.
        /// </summary>
        public AFValue Evaluate()
        {
            _performanceEquation.SourceExpression = Text;
            if (!_performanceEquation.IsReady)
            {
                throw _performanceEquation.LastError;
            }
            _performanceEquation.Target = _target;
            AFValue value = _performanceEquation.Evaluate(AFTime.Now);
            if (_performanceEquation.LastError != null)
            {
                throw _performanceEquation.LastError;
            }
            return value;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!_coloring && !IsUpdating)
            {
                _performanceEquation.SourceExpression = Text;
                Colorize();
            }
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Colors functions, keywords, strings and comments, and underlines the token of a syntax error.
        /// </summary>
        private void Colorize()
        {
            if (TextLength == 0)
            {
                return;
            }
            _coloring = true;
            int selectionStart = SelectionStart;
            int selectionLength = SelectionLength;
            try
            {
                var parser = new PEParser(Text);
                parser.Parse(false);
                int position = 0;
                foreach (PEToken token in parser.GetTokens())
                {
                    int length = token.Value?.Length ?? 0;
                    if (length > 0 && position + length <= TextLength)
                    {
                        Select(position, length);
                        SelectionColor = TokenColor(token);
                        SelectionUnderlineStyle = token.IsError ? UnderlineStyle.Wave : UnderlineStyle.None;
                    }
                    position += length;
                }
            }
            catch (Exception ex)
            {
                ANTrace.TraceError(ex);
            }
            finally
            {
                Select(selectionStart, selectionLength);
                _coloring = false;
            }
        }

        private Color TokenColor(PEToken token)
        {
            if (token.IsError) return Color.Red;
            if (token.IsComment) return Color.Green;
            if (token.IsFunction) return Color.Blue;
            if (token.IsStringType) return Color.Brown;
            if (token.IsInput) return Color.DarkCyan;
            if (token.IsTextKeyword) return Color.Blue;
            return ForeColor;
        }
    }
}
