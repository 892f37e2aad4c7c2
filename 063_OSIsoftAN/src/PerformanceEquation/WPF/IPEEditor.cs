/*
 * Exposes the editor's text box, tokenized document, caret context and syntax-coloring brushes to
 * editing features.
 */
using System;
using System.Windows.Media;


namespace OSIsoft.AN.PerformanceEquation.WPF
{
    internal interface IPEEditor
    {
        bool AutomaticDocumentUpdatesPermitted { get; }
        PETextBox TextBox { get; }
        TokenizedDocument CurrentTokenizedDocument { get; }
        PEEditorCaretContext CaretContext { get; set; }

        Brush FunctionBrush { get; }
        Brush InputBrush { get; }
        Brush OperatorBrush { get; }
        Brush CommentBrush { get; }
        Brush StringBrush { get; }
        /// <summary>
        /// Opens a disposable scope around a batch of edits; the flag says whether the equation
        /// itself changes.
        /// </summary>
        IDisposable DeclareChangeBlock(bool changesEquation);
        void UpdatePopups();
    }
}
