using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Timers;
using System.Windows.Media;
using System.Globalization;
using System.Windows;
using System.Threading.Tasks;
using System.Linq;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Interaction logic for TracePage.xaml
    /// </summary>
    /// <summary>
    /// This is the class that handles the output on the Trace Output tab.  New messages are first stored in a message buffer,
    /// which a timer periodically flushes into the output paragraph, colored by their console color.
    /// Once the output grows beyond the character limit, the oldest text is removed and a truncation message is shown.
    /// </summary>
    public partial class TracePage : Page
    {

        /// <summary>
        /// Displays live trace output. WriteLine may be called from any thread, and a timer moves
        /// buffered lines into the document on the UI thread.
        /// </summary>
        private MainWindow _window;
        private System.Timers.Timer _traceOutputTimer;
        private int _longestLine = 0;
        /// <summary>
        /// A size cap in characters. Once the paragraph exceeds it, only the newest text is kept,
        /// behind TRUNCATION_MESSAGE.
        /// </summary>
        private const int CHARACTER_LIMIT = 1000000;
        /// <summary>
        /// Access is shared between the writer threads and the UI flush, so it is always locked.
        /// </summary>
        private List<Tuple<ConsoleColor?, string>> _messageBuffer = new List<Tuple<ConsoleColor?, string>>();
        private Paragraph _traceParagraph = new Paragraph();
        private string TRUNCATION_MESSAGE = Properties.Resources.MSG_TRUNCATION + "\n";


        public TracePage(MainWindow window)
        {
            InitializeComponent();
            _window = window;
            FlowDocument doc = new FlowDocument();
            doc.Blocks.Add(_traceParagraph);
            OutputTextBox.Document = doc;
            OutputTextBox.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            OutputTextBox.Document.PageWidth = 0; // Allow box to scroll rather than forcing wrapping on long lines
            // A System.Timers.Timer fires on a thread-pool thread, so each tick hands its work to
            // the Dispatcher rather than touching the UI itself.
            _traceOutputTimer = new System.Timers.Timer();
            _traceOutputTimer.AutoReset = true;
            _traceOutputTimer.Interval = 500; // Dispatch output every 500 ms
            _traceOutputTimer.Elapsed += (object e, ElapsedEventArgs k) => { ClearTraceOutputBuffer(); };
            _traceOutputTimer.Start();
        }


        /// <summary>
        /// Adds a new line to the Trace Output field
        /// </summary>
        /// <param name="color">The color in which 'message' should appear</param>
        /// <param name="message">Text to appear in the Trace Output</param>
        public void WriteLine(ConsoleColor? color, string message)
        {
            if (message == null)
            {
                message = "";
            }
            // Only the add happens under the lock, so writers are held up just for the flush's
            // copy-out time.
            lock (_messageBuffer)
            {
                _messageBuffer.Add(new Tuple<ConsoleColor?, string>(color, message));
            }
        }

        /// <summary>
        /// Clears the Trace Output box
        /// </summary>
        public void Clear()
        {
            // This is not under the buffer lock, so lines still buffered will appear after the
            // clear on the next tick.
            _traceParagraph.Inlines.Clear();
            _longestLine = 0;
            // Resetting to 0 goes with _longestLine = 0 so that widening starts over from the next
            // long line.
            OutputTextBox.Document.PageWidth = 0; // Allow box to scroll rather than forcing wrapping on longs
        }

        /// <summary>
        /// Stops the automatic clearing timer 
        /// </summary>
        public void StopTimer()
        {
            _traceOutputTimer.Stop();
        }

        /// <summary>
        /// The action to be performed by this Page's Dispatcher when new lines are added to the Trace Output
        /// </summary>
        private Action ClearTraceOutputBufferAction
        {
            get
            {
                return () =>
                {
                    // This unlocked check is only a quick skip; the count is checked again under
                    // the lock.
                    if (_messageBuffer.Count > 0) // Perform updates, as there are new lines in the buffer
                    {
                        ConsoleColor? currentColor = null;
                        StringBuilder messageBuffer = new StringBuilder();
                        lock (_messageBuffer)
                        {
                            if (_messageBuffer.Count <= 0)
                            {
                                return;
                            }
                            // Only scroll if at the bottom already

                            // true if the vertical scrollbar is at the bottom
                            var scrollAtBottom = OutputTextBox.VerticalOffset >= OutputTextBox.ExtentHeight - OutputTextBox.ViewportHeight - 100;

                            // The loop runs one step past the last item so the final run of
                            // same-coloured text is emitted when i equals Count.
                            for (int i = 0; i <= _messageBuffer.Count; i++)
                            {
                                // If we've reached the end of the text, or an existing color change
                                if (i == _messageBuffer.Count || _messageBuffer[i].Item1 != currentColor)
                                {
                                    Run text = new Run(messageBuffer.ToString())
                                    {
                                        Foreground = GetBrushFromConsoleColor(currentColor)
                                    };
                                    _traceParagraph.Inlines.Add(text);
                                    messageBuffer.Clear();
                                }
                                if (i < _messageBuffer.Count)
                                {
                                    messageBuffer.AppendLine(_messageBuffer[i].Item2);
                                    currentColor = _messageBuffer[i].Item1;

                                    bool changedLongestLine = false;
                                    if (i < _messageBuffer.Count)
                                    {
                                        // Width is tracked per physical line, since one message
                                        // may contain embedded newlines.
                                        string[] split = _messageBuffer[i].Item2.Split('\n');
                                        foreach (string s in split)
                                        {
                                            if (s.Length > _longestLine)
                                            {
                                                _longestLine = s.Length;
                                                changedLongestLine = true;
                                            }
                                        }
                                    }
                                    if (changedLongestLine)
                                    {
                                        double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
                                        // The whole message is measured, not the longest segment,
                                        // so a multi-line message measures as its widest line.
                                        FormattedText formattedText = new FormattedText(_messageBuffer[i].Item2,
                                                                                        CultureInfo.CurrentCulture,
                                                                                        FlowDirection.LeftToRight,
                                                                                        new Typeface(OutputTextBox.FontFamily.FamilyNames.First().Value),
                                                                                        OutputTextBox.Document.FontSize,
                                                                                        Brushes.Black,
                                                                                        pixelsPerDip);
                                        double newsize = formattedText.Width;
                                        // Give extra padding for timestamp

                                        if (newsize > OutputTextBox.Document.PageWidth)
                                        {
                                            // 120 extra DIPs leave room for the timestamp. The
                                            // page only ever widens here, until Clear resets it.
                                            OutputTextBox.Document.PageWidth = newsize + 120;
                                        }


                                    }
                                }
                            }

                            if (_messageBuffer.Count > 0)
                            {
                                // Check for truncation
                                int numChars = new TextRange(_traceParagraph.ContentStart, _traceParagraph.ContentEnd).Text.Count();
                                if (numChars > CHARACTER_LIMIT)
                                {
                                    // ContentEnd is moved back by (CHARACTER_LIMIT - message
                                    // length) symbols, so roughly the newest CHARACTER_LIMIT
                                    // characters, including the notice, remain. For example, with
                                    // a 40-character notice the last 999,960 are kept.
                                    TextRange range = new TextRange(_traceParagraph.ContentStart, _traceParagraph.ContentEnd.GetPositionAtOffset(TRUNCATION_MESSAGE.Length - CHARACTER_LIMIT, LogicalDirection.Backward));
                                    range.Text = string.Empty;
                                    Run truncationWarning = new Run(TRUNCATION_MESSAGE);
                                    truncationWarning.Foreground = GetBrushFromConsoleColor(ConsoleColor.Gray);
                                    if (_traceParagraph.Inlines.FirstInline != null)
                                    {
                                        // The notice goes first so that IsTruncated can find it
                                        // with StartsWith.
                                        _traceParagraph.Inlines.InsertBefore(_traceParagraph.Inlines.FirstInline, truncationWarning);
                                    }
                                    else
                                    {
                                        _traceParagraph.Inlines.Add(truncationWarning);
                                    }
                                }

                                // Only scroll if at the bottom already
                                if (scrollAtBottom && _messageBuffer.Count() > 0)
                                {
                                    // The short delay lets layout take in the new Runs before
                                    // ScrollToEnd, so the view reaches the true end.
                                    Task.Delay(20).ContinueWith(t =>
                                    {
                                        // Dispatch on main thread
                                        OutputTextBox.Dispatcher.Invoke(() =>
                                        {
                                            OutputTextBox.UpdateLayout();
                                            OutputTextBox.ScrollToEnd();
                                        });
                                    });
                                }
                            }

                            _messageBuffer.Clear();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Calls ClearTraceOutputBufferAction to read any new lines in the buffer and add them to the Trace Out textbox
        /// </summary>
        private void ClearTraceOutputBuffer()
        {
            // BeginInvoke queues the flush without blocking the timer thread. A slow flush can let
            // ticks pile up, but each one after the first finds an empty buffer.
            OutputTextBox.Dispatcher.BeginInvoke(ClearTraceOutputBufferAction);
        }

        /// <summary>
        /// Given a nullable ConsoleColor, returns the corresponding Brush, with some adjustments for readability
        /// </summary>
        /// <param name="color">The color used when writing a line to Trace Out</param>
        /// <returns>The Brush used to render the corresponding line in this project</returns>
        private Brush GetBrushFromConsoleColor(ConsoleColor? color)
        {
            // Colours not listed, and null, fall back to black. Light console colours are mapped
            // to darker brushes so they stay readable on a white background.
            if (color != null)
            {
                switch (color)
                {
                    case ConsoleColor.Green:
                        {
                            return Brushes.DarkGreen;
                        }
                    case ConsoleColor.Yellow:
                        {
                            return Brushes.DarkGoldenrod;
                        }
                    case ConsoleColor.Gray:
                        {
                            return Brushes.DimGray;
                        }
                    case ConsoleColor.Red:
                        {
                            return Brushes.DarkRed;
                        }
                    case ConsoleColor.Cyan:
                        {
                            return Brushes.SteelBlue;
                        }
                    case ConsoleColor.Blue:
                        {
                            return Brushes.DarkBlue;
                        }
                }
            }
            return Brushes.Black;
        }

        /// <summary>
        /// Returns a string containing the entirety of the text in the Trace Output textbox.
        /// Note that this does not reset with each client connection- for isolated logs, Clear().
        /// </summary>
        /// <returns>The full text of the Trace Output</returns>
        public string GetAllTraceText()
        {
            return new TextRange(_traceParagraph.ContentStart, _traceParagraph.ContentEnd).Text;
        }

        /// <summary>
        /// Returns a string containing the text from the current client session.
        /// This separates the current session by use of the exiting message.  If this session
        /// doesn't have that message yet, it returns all text in the Trace Output textbox.
        /// </summary>
        /// <returns> String containing the text from the current client session.</returns>
        public string GetCurrentTraceText()
        {
            string allText = new TextRange(_traceParagraph.ContentStart, _traceParagraph.ContentEnd).Text;
            // The session starts after the last MSG_EXITING plus one following character. If
            // nothing follows it, the whole text is returned.
            int startIndex = allText.LastIndexOf(Properties.Resources.MSG_EXITING);
            if (startIndex != -1 && (allText.Length > startIndex + Properties.Resources.MSG_EXITING.Length + 1))
            {
                allText = allText.Substring(startIndex + Properties.Resources.MSG_EXITING.Length + 1);
            }

            return allText;
        }

        /// <summary>
        /// Returns whether or not trace data has been truncated
        /// </summary>
        /// <returns></returns>
        public bool IsTruncated()
        {
            // This is true only when the current session text starts with the notice, which
            // happens when no MSG_EXITING line remains or the notice comes right after it.
            return GetCurrentTraceText().StartsWith(TRUNCATION_MESSAGE);
        }

        /// <summary>
        /// Counts the number of lines in a string
        /// </summary>
        /// <param name="str">String to be checked</param>
        /// <returns></returns>
        private static int CountLines(string str)
        {
            if (str == null || str == string.Empty)
            {
                return 0;
            }
            int index = -1;
            int count = 0;
            // Returns the newline count plus one, so "a\r\nb" gives 2 and a trailing newline
            // counts as an extra empty line.
            while ((index = str.IndexOf(Environment.NewLine, index + 1, StringComparison.CurrentCulture)) != -1)
            {
                count++;
            }
            return count + 1;
        }
    }
}
