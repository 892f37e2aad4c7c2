/*
 * Appends inline elements to WPF Paragraph and Span objects and returns the same object, so calls
 * can be chained, e.g. p.AddInline("a").AddInline(b).
 */
using System.Windows.Documents;

namespace OSIsoft.PINotifications.Xaml
{
    internal static class DocumentObjectExtensions
    {
        public static Paragraph AddInline(this Paragraph p, Inline inline)
        {
            p.Inlines.Add(inline);
            return p;
        }

        public static Paragraph AddInline(this Paragraph p, string text)
        {
            // Text overloads wrap the string in a new Run and pass it to the Inline overload.
            return AddInline(p, new Run(text));
        }

        public static Span AddInline(this Span s, Inline inline)
        {
            s.Inlines.Add(inline);
            return s;
        }

        public static Span AddInline(this Span s, string text)
        {
            return AddInline(s, new Run(text));
        }
    }
}
