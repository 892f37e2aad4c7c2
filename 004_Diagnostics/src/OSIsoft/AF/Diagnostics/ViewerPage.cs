using Microsoft.Win32;
using Microsoft.Diagnostics.Tracing.Parsers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using OSIsoft.AF.Diagnostics.Properties;
using System.Collections.ObjectModel;
using System.Threading;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows;

namespace OSIsoft.AF.Diagnostics
{
    public partial class ViewerPage : Page
    {
        private MainWindow _window;
        private TraceParser _parser;
        public ObservableCollection<string> PIDs { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> TIDs { get; set; } = new ObservableCollection<string>();
        private StringBuilder _visibleText = new StringBuilder();
        private bool _validRegex = true;

        private const int MAX_SHOWN_CHARS = 10000000;
        private string MAX_SHOWN_CHARS_MSG = $"\n-----\nDisplayable character limit reached ({MAX_SHOWN_CHARS}).\nRemaining results are still searchable.\n-----";

        private Thread _parsingThread;

        public ViewerPage(MainWindow window)
        {
            InitializeComponent();

            _window = window;
        }

        /// <summary>
        /// Takes an IENumerable of strings directly (e.g. testing)
        /// </summary>
        /// <param name="lines"></param>
        internal void InitializeFromLines(IEnumerable<string> lines)
        {
            // Each incoming string may hold several lines, so it is split on '\n' before parsing;
            // a trailing '\r' from Windows line endings stays on each piece.
            List<string> allLines = new List<string>();
            foreach (string line in lines)
            {
                allLines.AddRange( line.Split('\n') );
            }
            try
            {
                // Any filter thread still running reads the old parser, so it is stopped before
                // _parser is replaced.
                if (_parsingThread != null)
                {
                    _parsingThread.Abort();
                }
                // Runs before parsing, so the box is emptied even when the popup reports a
                // failure, and before the first filter pass starts writing to _visibleText.
                _visibleText.Clear();
                TraceTextBox.Text = _visibleText.ToString();
                // TraceParser reads the first two lines as header lines, so fewer than two lines
                // throws here and is reported by the catch below.
                _parser = new TraceParser(allLines.ToArray());

                PIDs.Clear();
                TIDs.Clear();
                // PID keys are ordered numerically rather than as text, so "10" sorts after "9"; a
                // key that is not an integer throws and is reported as a failed parse.
                foreach (string pid in _parser.PD.Keys.OrderBy(k => Int32.Parse(k)))
                {
                    PIDs.Add(pid);
                }
                if (PIDs.Count > 0)
                {
                    // Selecting the first PID raises PIDComboBox_SelectionChanged, which fills
                    // TIDs and starts the first filter pass.
                    PIDComboBox.SelectedItem = PIDs[0];
                }
                else
                {
                    _window.Popup("Failed to parse trace. Were headers included or was the trace empty?", "Dismiss", "", "");
                }
            }
            catch (Exception)
            {
                _window.Popup("Failed to parse trace.", "Dismiss", "", "");
            }
            ParsingProgressBar.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// This variation is for a standard trace that was read in.
        /// </summary>
        /// <param name="file"></param>
        internal void InitializeFromFile(string file)
        {
            InitializeFromLines(File.ReadAllLines(file));
        }

        private void UpdateTraceTextBox()
        {
            UpdateTraceTextBox(null, null);
        }

        /// <summary>
        /// Updates the parsed trace view based on the currently selected PID, TID, and regular expression
        /// </summary>
        /// <param name="sender">The object that generating this event instance</param>
        /// <param name="e">The arguments from this event</param>
        private void UpdateTraceTextBox(object sender, TextChangedEventArgs e)
        {
            // Both selections are needed to index _parser.PD, and either can be null while the
            // combo boxes are being refilled.
            if (PIDComboBox.SelectedItem == null || TIDComboBox.SelectedItem == null)
            {
                return;
            }
            // Reset on every pass so that a regex that failed earlier is tried again once the
            // search text changes.
            _validRegex = true; // Check that this search string is valid

            ParsingProgressBar.Visibility = Visibility.Visible;
            ParsingProgressBar.Value = (double)0;

            // The filter settings are copied into locals here because the worker thread must not
            // read WPF controls directly.
            string pid = (string)PIDComboBox.SelectedItem;
            string tid = (string)TIDComboBox.SelectedItem;
            bool matchCase = SearchCaseButton.IsChecked.GetValueOrDefault();
            bool matchWord = SearchWordButton.IsChecked.GetValueOrDefault();
            bool matchRegex = SearchRegexButton.IsChecked.GetValueOrDefault();
            string searchTerm = SearchTextBox.Text;


            // Only one filter pass runs at a time; starting a new one aborts the one before it,
            // which shares _visibleText.
            if (_parsingThread != null)
            {
                _parsingThread.Abort();
            }
            _visibleText.Clear();
            _parsingThread = new Thread(() =>
            {
                // A background thread does not keep the process alive if the window closes
                // mid-pass.
                Thread.CurrentThread.IsBackground = true;
                int linesChecked = 0;
                bool limitReached = false;
                // Keys are iterated in dictionary order, which is the order in which timestamps
                // were first added while parsing.
                foreach (DateTime key in _parser.PD[pid][tid].Keys)
                {
                    foreach (List<string> msg in _parser.PD[pid][tid][key])
                    {
                        foreach (string v in msg)
                        {
                            if (CheckLine(v, searchTerm, matchCase, matchWord, matchRegex))
                            {
                                // The length is only checked every 100 lines, so the text can grow
                                // past MAX_SHOWN_CHARS by up to 100 lines before the notice is
                                // appended.
                                if (linesChecked % 100 == 0)
                                {
                                    if (_visibleText.Length >= MAX_SHOWN_CHARS)
                                    {
                                        _visibleText.AppendLine(MAX_SHOWN_CHARS_MSG);
                                        limitReached = true;
                                        // This break leaves only the innermost loop; limitReached
                                        // breaks the two outer loops below.
                                        break;
                                    }
                                }
                                _visibleText.Append(v);
                                _visibleText.AppendLine();
                            }
                            linesChecked++;
                            // The progress update is a synchronous Invoke made once per line, so
                            // the worker waits on the UI thread for every line checked.
                            ParsingProgressBar.Dispatcher.Invoke(new Action(() =>
                            {
                                // Progress is a percentage of all lines in the file, not just this
                                // thread's lines, so it usually finishes well below 100. For
                                // example, 500 lines checked out of 2000 gives 25.
                                ParsingProgressBar.Value = (double)Math.Floor((double)linesChecked / (double)_parser.LineCount * 100);
                            }));
                        }
                        if (limitReached)
                        {
                            break;
                        }
                    }
                    if (limitReached)
                    {
                        break;
                    }
                }
                // The whole buffer is pushed to the text box once at the end rather than line by
                // line.
                TraceTextBox.Dispatcher.Invoke(new Action(() =>
                {
                    TraceTextBox.Text = _visibleText.ToString();
                    ParsingProgressBar.Visibility = Visibility.Hidden;
                }));
            });
            _parsingThread.Start();
        }

        /// <summary>
        /// Matches a single line according the provided filter settings
        /// </summary>
        /// <param name="line">The string of text in question</param>
        /// <param name="searchTerm">A search term to match against, possible a regular expression</param>
        /// <param name="matchCase">Whether the match should be case sensitive</param>
        /// <param name="matchWord">Whether only exactly whole words should be matched (plain search only)</param>
        /// <param name="matchRegex">Whether the search term is a regular expression</param>
        /// <returns>Whether the text given matches that passes these filters</returns>
        private bool CheckLine(string line, string searchTerm, bool matchCase, bool matchWord, bool matchRegex)
        {
            // Regex mode: if the pattern is invalid, the line is matched as escaped plain text
            // instead.
            if (matchRegex && _validRegex)
            {
                try
                {
                    // Regex.IsMatch caches the patterns it compiles, so using the same pattern for
                    // every line does not rebuild it each time.
                    return Regex.IsMatch(line, searchTerm, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
                }
                catch (ArgumentException) // The search term isn't valid
                {
                    // Once the pattern fails, later lines in this pass skip the regex attempt and
                    // go straight to the plain-text match below.
                    _validRegex = false;
                }
            }
            // The term is escaped so that plain search treats regex characters literally. With
            // matchWord, the \b anchors are only word boundaries when the term starts and ends
            // with a word character. An empty term matches every line.
            return Regex.IsMatch(line, matchWord ? @"\b" + Regex.Escape(searchTerm) + @"\b" : Regex.Escape(searchTerm), matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Called when the case button is toggled, changing the case sensitivity of the FilterField
        /// </summary>
        /// <param name="sender">The object that generating this event instance</param>
        /// <param name="e">The arguments from this event</param>
        private void SearchCaseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateTraceTextBox();
        }

        /// <summary>
        /// Called when the word button is toggled, changing whether only whole words are matched
        /// </summary>
        /// <param name="sender">The object that generating this event instance</param>
        /// <param name="e">The arguments from this event</param>
        private void SearchWordButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateTraceTextBox();
        }

        /// <summary>
        /// Called when the regular expression button is toggled.
        /// </summary>
        /// <param name="sender">The object that generating this event instance</param>
        /// <param name="e">The arguments from this event</param>
        private void SearchRegexButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateTraceTextBox();
        }

        /// <summary>
        /// Updates TIDs when a new Parent Pid is selected
        /// </summary>
        /// <param name="sender">The object that generating this event instance</param>
        /// <param name="e">The arguments from this event</param>
        private void PIDComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This also clears TIDComboBox's selection, so UpdateTraceTextBox returns early until
            // a TID is selected again.
            TIDs.Clear();
            if(PIDComboBox.SelectedItem != null)
            {
                foreach (string tid in _parser.PD[(string)PIDComboBox.SelectedItem].Keys.OrderBy(k => Int32.Parse(k)))
                {
                    TIDs.Add(tid);
                }
            }
            if (TIDs.Count > 0)
            {
                // Setting the selection fires TIDComboBox_SelectionChanged, which starts a pass;
                // the call on the next line starts another pass, which aborts that one.
                TIDComboBox.SelectedItem = TIDs[0];
            }
            UpdateTraceTextBox();
        }

        /// <summary>
        /// Called when the Child TID is selected
        /// </summary>
        /// <param name="sender">The object that generating this event instance</param>
        /// <param name="e">The arguments from this event</param>
        private void TIDComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateTraceTextBox();
        }


    }
}
