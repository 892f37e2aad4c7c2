using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Walks flow-document content: the enclosing element of a position, the elements a range
    /// covers, the elements of a document, and plain copies of pasted content.
    /// </summary>
    internal static class FrameworkContentElementHelper
    {
        /// <summary>
        /// The nearest element of type T that contains the position, or null.
        /// </summary>
        public static T GetParentInstance<T>(this TextPointer position) where T : DependencyObject
        {
            return position == null ? null : GetParentInstance<T>(position.Parent);
        }

        /// <summary>
        /// The element itself when it is a T, else its nearest logical parent of type T, or null.
        /// </summary>
        public static T GetParentInstance<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null)
            {
                if (element is T found)
                    return found;
                element = LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        /// <summary>
        /// The elements of type T that lie in the range (fully or in part), outermost first; an
        /// element inside another T of the range is not listed again.
        /// </summary>
        public static IList<T> GetTopLevelItemsInRange<T>(this TextRange range) where T : TextElement
        {
            var items = new List<T>();
            if (range == null)
                return items;

            // Elements that enclose the whole range are not "in" it, except the one at its start.
            for (TextPointer position = range.Start; position != null && position.CompareTo(range.End) < 0;
                 position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.ElementStart)
                    continue;
                if (position.GetAdjacentElement(LogicalDirection.Forward) is T item && !IsInside(item, items))
                    items.Add(item);
            }

            var startItem = GetParentInstance<T>(range.Start);
            if (startItem != null && !items.Contains(startItem) && !IsInside(startItem, items))
                items.Insert(0, startItem);
            return items;
        }

        /// <summary>
        /// Adds every element of the document (in document order) that the predicate accepts.
        /// </summary>
        public static void AppendItemsInFlowDocument(this FlowDocument document, Func<TextElement, bool> predicate, ICollection<TextElement> items)
        {
            if (document == null)
                return;
            for (TextPointer position = document.ContentStart; position != null && position.CompareTo(document.ContentEnd) < 0;
                 position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementStart
                    && position.GetAdjacentElement(LogicalDirection.Forward) is TextElement element
                    && predicate(element))
                {
                    items.Add(element);
                }
            }
        }

        /// <summary>
        /// Puts the selection into the data object as XAML, so pasting keeps the inline elements.
        /// </summary>
        public static void UpdateSelectionXamlInDataObject(TextSelection selection, IDataObject dataObject)
        {
            if (selection == null || selection.IsEmpty)
                return;
            using (var stream = new MemoryStream())
            {
                selection.Save(stream, DataFormats.Xaml);
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                    dataObject.SetData(DataFormats.Xaml, reader.ReadToEnd());
            }
        }

        /// <summary>
        /// A copy of the pasted element with its text only: paragraphs are kept where line breaks
        /// are accepted, tabs are dropped where they are not.
        /// </summary>
        public static FrameworkContentElement RemoveFormatting(FrameworkContentElement element, bool acceptsReturn, bool acceptsTab)
        {
            string text = new TextRange(ContentStart(element), ContentEnd(element)).Text;
            if (!acceptsTab)
                text = text.Replace("\t", " ");

            if (!acceptsReturn)
                return new Span(new Run(text.Replace("\r\n", " ").Replace('\n', ' ')));

            var section = new Section();
            foreach (var line in text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
                section.Blocks.Add(new Paragraph(new Run(line)));
            return section;
        }

        private static TextPointer ContentStart(FrameworkContentElement element)
        {
            return element is TextElement text ? text.ContentStart : ((FlowDocument)element).ContentStart;
        }

        private static TextPointer ContentEnd(FrameworkContentElement element)
        {
            return element is TextElement text ? text.ContentEnd : ((FlowDocument)element).ContentEnd;
        }

        private static bool IsInside<T>(T item, List<T> items) where T : TextElement
        {
            foreach (var outer in items)
            {
                if (outer != item && outer.ContentStart.CompareTo(item.ElementStart) <= 0 && outer.ContentEnd.CompareTo(item.ElementEnd) >= 0)
                    return true;
            }
            return false;
        }
    }
}
