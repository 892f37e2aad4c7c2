using OSIsoft.AN.PerformanceEquation.Parse;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    /// <summary>
    /// Provides methods for PE expression syntax highlighting.
    /// </summary>
    internal class PEEditorSyntaxHighlighting : PETextBoxFeatureBase
    {
        /// <summary>
        /// Both collections are built once and frozen, so every range in every editor shares the
        /// same instances and they can be used from any thread.
        /// </summary>
        internal static readonly TextDecorationCollection RedWavyUnderline;

        internal static readonly TextDecorationCollection NoUnderline;

        static PEEditorSyntaxHighlighting()
        {
            //WAVY RED UNDERLINE
            GeometryConverter geometryConverter = new GeometryConverter();
            DrawingVisual visual = new DrawingVisual();
            DrawingContext dc = visual.RenderOpen();
            // One 8 by 4 tile holds a full wave period, a rising and a falling quadratic curve
            // from x 0 to 8, drawn with a 0.4 wide red pen.
            dc.DrawGeometry(null, new Pen(Brushes.Red, .4), (Geometry)geometryConverter.ConvertFromString("M 0,2 Q 2,0 4,2 Q 6,4 8,2"));
            dc.Close();

            RenderTargetBitmap img = new RenderTargetBitmap(8, 4, 96, 96, PixelFormats.Default);
            img.Render(visual);
            ImageBrush underlineBrush = new ImageBrush(img);
            underlineBrush.TileMode = TileMode.Tile;
            // The viewbox and viewport are 6 high, taller than the 4 pixel bitmap, and the
            // viewport starts 0.8 down, so each tile is offset below the text baseline. The 8 wide
            // tiles repeat along the whole decoration.
            underlineBrush.Viewbox = new Rect(0, 0, 8, 6);
            underlineBrush.ViewboxUnits = BrushMappingMode.Absolute;
            underlineBrush.Viewport = new Rect(0, .8, 8, 6);
            underlineBrush.ViewportUnits = BrushMappingMode.Absolute;

            underlineBrush.Freeze();
            // The pen thickness of 8 gives the decoration room for the full tiled wave height,
            // instead of drawing it as a thin line.
            Pen pen = new Pen() { Brush = underlineBrush, Thickness = 8 };
            pen.Freeze();

            TextDecoration underline = new TextDecoration() { Location = TextDecorationLocation.Underline, Pen = pen };
            underline.Freeze();

            RedWavyUnderline = new TextDecorationCollection();
            RedWavyUnderline.Add(underline);
            RedWavyUnderline.Freeze();

            NoUnderline = new TextDecorationCollection();
            NoUnderline.Freeze();
        }

        /// <summary>
        /// Applies the highlighting to the specified editor range based on the Token
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="token">The token (from lexer).</param>
        /// <param name="editor">The PE editor to apply to.</param>
        /// <param name="ignoreError">if set to <c>true</c> [ignore error].</param>
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", Justification = "This is a deep else if block. Reviewed.")]
        public static void ApplyHighlightingToRange(TextRange range, PEToken token, IPEEditor editor = null, bool ignoreError = false)
        {
            if (token.IsFunction)
            {
                // Every editor brush falls back to the PEEditor default when no editor is passed
                // or the brush is null; plain text falls back to the text box foreground, or to
                // black with no editor.
                range.ApplyPropertyValue(TextElement.ForegroundProperty, editor != null && editor.FunctionBrush != null ? editor.FunctionBrush : PEEditor.DefaultFunctionBrush);
            }
            else if ((token.IsInput) || (token.TokenConstant == 52))
            {
                range.ApplyPropertyValue(TextElement.ForegroundProperty, editor != null && editor.InputBrush != null ? editor.InputBrush : PEEditor.DefaultInputBrush);
            }
            else if (token.IsComment)
            {
                range.ApplyPropertyValue(TextElement.ForegroundProperty, editor != null && editor.CommentBrush != null ? editor.CommentBrush : PEEditor.DefaultCommentBrush);
            }
            else if (token.IsTextKeyword)
            {
                range.ApplyPropertyValue(TextElement.ForegroundProperty, editor != null && editor.OperatorBrush != null ? editor.OperatorBrush : PEEditor.DefaultOperatorBrush);
            }
            else if (token.IsStringType)
            {
                range.ApplyPropertyValue(TextElement.ForegroundProperty, editor != null && editor.StringBrush != null ? editor.StringBrush : PEEditor.DefaultStringBrush);
            }
            else
            {
                range.ApplyPropertyValue(TextElement.ForegroundProperty, editor != null ? editor.TextBox.Foreground : Brushes.Black);
            }

            // Only apply error highlight for error tokens when errors are not ignored
            if (token.IsError && !ignoreError)
            {
                // The decoration and tooltip are always set together, so clearing an error also
                // removes its stale tooltip.
                range.ApplyPropertyValue(Inline.TextDecorationsProperty, RedWavyUnderline);
                // The tooltip goes on the outermost inline that ends exactly where the range ends,
                // so hovering anywhere over the token shows the error text.
                Inline instance = FindExistingInline(range);

                if (instance != null)
                {
                    instance.ToolTip = token.ToolTipText;
                }
            }
            else
            {
                range.ApplyPropertyValue(Inline.TextDecorationsProperty, NoUnderline);
                Inline instance = FindExistingInline(range);

                if (instance != null)
                {
                    instance.ToolTip = null;
                }
            }
        }

        /// <summary>
        /// When a new tokenized document is available, we try to re-apply highlighting to all document tokens within <paramref name="maxTimeInMilliseconds"/>.
        /// </summary>
        /// <param name="tokenizedDocument">The tokenized document.</param>
        /// <param name="maxTimeInMilliseconds">The maximum time in milliseconds.</param>
        /// <param name="nextTokenIndex">Index of the next token.</param>
        /// <returns><c>true</c> if document is complete, <c>false</c> otherwise.</returns>
        public override bool OnDocumentTokenized(TokenizedDocument tokenizedDocument, int maxTimeInMilliseconds, ref int nextTokenIndex)
        {
            // When automatic updates are not allowed the pass reports itself complete, so nothing
            // is highlighted and the caller does not call back for it.
            if (!this.Editor.AutomaticDocumentUpdatesPermitted)
            {
                return true;
            }

            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Every formatting change in this pass goes into one change block, so the editor
            // treats the pass as a single change and not one per token.
            using (Editor.DeclareChangeBlock(false))
            {
                bool applyColoringOnly = false;
                // for each document token
                while (nextTokenIndex < tokenizedDocument.DocumentTokens.Count && sw.ElapsedMilliseconds < maxTimeInMilliseconds)
                {
                    DocumentToken documentToken = tokenizedDocument.DocumentTokens[nextTokenIndex];
                    string tokenText = documentToken.TokenText;
                    PEToken peToken = documentToken.Token;

                    // if no unsupported characters (i.e Asian chracters) found, apply Highlighting
                    if (!applyColoringOnly && !HasUnsupportedCharacters(tokenText))
                    {
                        // Errors are not underlined on the last token while the text box has
                        // focus, so a token that is still being typed is not marked as an error.
                        ApplyHighlightingToRange(documentToken.Range, peToken, this.Editor, Editor.TextBox.IsFocused && nextTokenIndex == tokenizedDocument.DocumentTokens.Count - 1);
                    }
                    else
                    {
                        // once unsupported characters are found, highlighting is skipped for the remaining tokens
                        applyColoringOnly = true;
                    }

                    nextTokenIndex++;
                }

                sw.Stop();
            }

            // The return value tells the caller whether to schedule another call to finish the
            // document.
            if (nextTokenIndex >= tokenizedDocument.DocumentTokens.Count)
            {
                return true; // done!
            }

            return false; // not done yet.
        }

        /// <summary>
        /// Finds the existing inline.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <returns>Inline as required.</returns>
        private static Inline FindExistingInline(TextRange range)
        {
            // The only elements below an inline are text elements, but the original range is necessary for the tooltip
            Inline instance = range.Start.Parent as Inline;
            // Walk outwards while the parent inline ends exactly at the range end; the loop stops
            // at the outermost such inline, or when the parent is not an inline.
            while (instance != null && instance.Parent is Inline && ((Inline)instance.Parent).ElementEnd.GetOffsetToPosition(range.End) == 0)
            {
                instance = (Inline)instance.Parent;
            }

            return instance;
        }

        /// <summary>
        /// Determines whether the input text contains unsupported characters.
        /// </summary>
        /// <param name="inputText">The input text.</param>
        /// <returns><c>true</c> if input text has unsupported characters, <c>false</c> otherwise.</returns>
        private static bool HasUnsupportedCharacters(string inputText)
        {
            // From a UI perspective it is easier to find all characters
            // in the PE (including valid French punctuation, for example)
            // that we  do NOT want the user to be able to enter
            // than to try and find all characters they can enter
            // in different languages.

            // Use ranges to check unsupported characters
            // Includes Hiragana, Katakana, CJK Symbols and punctuation, HalfWidth and full width forms, CJK Unified Ideographs, and CJK Unified Ideographs extension A
            IEnumerable<char> hiraganaCharRange = GetCharsInRange(inputText, 0x3040, 0x309F);
            IEnumerable<char> katakanaCharRange = GetCharsInRange(inputText, 0x30A0, 0x30FF);
            IEnumerable<char> halfWidthAndFullWidthFormsCharRange = GetCharsInRange(inputText, 0xFF00, 0xFFEF);
            IEnumerable<char> cjkSymbolsAndPunctuationRange = GetCharsInRange(inputText, 0x3000, 0x303F);
            // The upper bound is 0x9FCC, not the end of the block at 0x9FFF, so code points above
            // it are not counted as unsupported.
            IEnumerable<char> cjkUnifiedIdeographsRange = GetCharsInRange(inputText, 0x4E00, 0x9FCC);
            IEnumerable<char> cjkUnifiedIdeographsExtensionARange = GetCharsInRange(inputText, 0x3400, 0x4DBF);

            // Where is lazy, so each Any stops at the first match and the later ranges are only
            // scanned when the earlier ones found nothing. An empty string has no unsupported
            // characters.
            return hiraganaCharRange.Any() || katakanaCharRange.Any() || halfWidthAndFullWidthFormsCharRange.Any() || cjkSymbolsAndPunctuationRange.Any() || cjkUnifiedIdeographsRange.Any() || cjkUnifiedIdeographsExtensionARange.Any();
        }

        /// <summary>
        /// Gets the characters of the text that lie within the specified range.
        /// </summary>
        /// <param name="text">The text to examine for characters in range.</param>
        /// <param name="min">The minimum character code.</param>
        /// <param name="max">The maximum character code.</param>
        /// <returns>List of characters in range.</returns>
        private static IEnumerable<char> GetCharsInRange(string text, int min, int max)
        {
            return text.Where(e => e >= min && e <= max);
        }
    }
}
