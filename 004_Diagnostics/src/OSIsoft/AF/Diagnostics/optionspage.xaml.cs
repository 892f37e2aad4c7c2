/*
 * Connects the controls of a WPF options page to the shared AFGetTrace.appArgs argument set. The
 * Arg_* properties read and write that static object, mostly by passing text to SetValue or by
 * swapping in a fresh argument object. The XAML event handlers below call these properties as
 * check boxes, text boxes and the keyword combo box change. The constructor first copies the
 * current argument values into the controls. It then calls each toggle handler by hand so that
 * control visibility matches those values. Besides appArgs, the page keeps its own whitelist and
 * mask flags and a saved copy of the masked keywords.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using OSIsoft.CommandLine;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Interaction logic for optionspage.xaml
    /// </summary>
    public partial class OptionsPage : Page
    {
        /// <summary>
        /// Owning window, used only to retitle it when the session name changes. It stays null
        /// until the constructor assigns it after InitializeComponent.
        /// </summary>
        private MainWindow _window;
        /// <summary>
        /// Timeout of 15 used when timeout is switched on with a non-positive value. It is kept as
        /// text because SetValue takes a string.
        /// </summary>
        private const string DEFAULT_TIMEOUT = "15";
        /// <summary>
        /// Log size of 500 used when the max-size option is on but the field parses to zero or
        /// less. ToString turns it into "500" for SetValue and for the field.
        /// </summary>
        private const double DEFAULT_LOGSIZE = 500;
        /// <summary>
        /// Log path put into both the argument and the path field when logging is enabled with an
        /// empty path, or when the field loses focus while empty.
        /// </summary>
        private const string DEFAULT_LOGFILE = ("./trace.log");

        /// <summary>
        /// Booleans go to the argument as "True" or "False" through SetValue, which parses the text
        /// back.
        /// </summary>
        public bool Arg_EnablePI
        {
            get { return (AFGetTrace.appArgs.EnablePI.Value); }
            set { AFGetTrace.appArgs.EnablePI.SetValue(value.ToString()); }
        }

        public bool Arg_EnableAF
        {
            get { return (AFGetTrace.appArgs.EnableAF.Value); }
            set { AFGetTrace.appArgs.EnableAF.SetValue(value.ToString()); }
        }

        /// <summary>
        /// Session/provider name. Any change hides the session-exists warning, since that warning
        /// refers to the earlier name.
        /// </summary>
        public string Arg_Provider
        {
            get { return (AFGetTrace.appArgs.Provider.Value); }
            set
            {
                SessionExistsLabel.Visibility = Visibility.Hidden;
                // An empty name replaces the argument with a new StringArgument whose DefaultValue
                // is the default provider. The empty string itself is never stored.
                // Whitespace-only text is not "" and so goes through SetValue unchanged.
                if (value == "")
                {
                    AFGetTrace.appArgs.Provider = new OSIsoft.CommandLine.StringArgument()
                    {
                        LongName = Properties.NonTranslatable.LONGNAME_Provider,
                        DefaultValue = Properties.NonTranslatable.DEFAULT_PROVIDER,
                        HelpText = Properties.Resources.HELPTEXT_Provider
                    };
                }
                else
                    AFGetTrace.appArgs.Provider.SetValue(value);
            }
        }

        /// <summary>
        /// The getter returns the enum name of the level. The setter hands the chosen name to the
        /// argument to parse.
        /// </summary>
        public string Arg_Level
        {
            get { return (AFGetTrace.appArgs.Level.Value.ToString()); }
            set
            {
                AFGetTrace.appArgs.Level.SetValue(value);
            }
        }

        /// <summary>
        /// Whitelist on/off state is kept on the page, because appArgs holds only the PID and TID
        /// lists.
        /// </summary>
        private bool _argEnabledWhitelist;
        public bool Arg_EnableWhitelist
        {
            get { return (_argEnabledWhitelist); }
            set
            {
                // Enabling copies whatever the whitelist text boxes hold into the PID and TID
                // arguments. Disabling sets both to "", which leaves fresh arguments with no ids.
                if (value)
                {
                    Arg_PIDs = WhitelistPIDsTextBox.Text;
                    Arg_TIDs = WhitelistTIDsTextBox.Text;
                    _argEnabledWhitelist = value;
                }
                else
                {
                    Arg_PIDs = "";
                    Arg_TIDs = "";
                    _argEnabledWhitelist = value;
                }
            }
        }

        /// <summary>
        /// PIDs joined with commas. For ids 12 and 34 the loop builds "12,34," and Substring drops
        /// the last comma, giving "12,34". For an empty list Math.Max keeps the length at 0, so ""
        /// comes back instead of an exception.
        /// </summary>
        public string Arg_PIDs
        {
            get
            {
                string toReturn = "";
                foreach (var number in AFGetTrace.appArgs.PID.Value)
                {
                    toReturn += number.ToString() + ",";
                }
                return toReturn.Substring(0, Math.Max(toReturn.Length - 1, 0));
            }
            set
            {
                // Keeps the current argument object so that a FormatException from SetValue can
                // put it back. The new ListArgument starts without any of the ids this setter
                // parses.
                var oldPID = AFGetTrace.appArgs.PID;
                AFGetTrace.appArgs.PID = new OSIsoft.CommandLine.ListArgument<uint>()
                {
                    LongName = Properties.NonTranslatable.LONGNAME_PID,
                    ShortName = Properties.NonTranslatable.SHORTNAME_PID,
                    HelpText = Properties.Resources.HELPTEXT_PID
                };
                // Empty pieces are skipped, so "12,,34" or "12," still parse as 12 and 34.
                foreach (string strNum in value.Split(','))
                {
                    if (strNum != "")
                    {
                        try
                        {
                            AFGetTrace.appArgs.PID.SetValue(strNum);
                        }
                        catch (FormatException)
                        {
                            AFGetTrace.appArgs.PID = oldPID;
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Same comma-joined format and parsing rules as Arg_PIDs, applied to the thread-id
        /// argument.
        /// </summary>
        public string Arg_TIDs
        {
            get
            {
                string toReturn = "";
                foreach (var number in AFGetTrace.appArgs.TID.Value)
                {
                    toReturn += number.ToString() + ",";
                }
                return toReturn.Substring(0, Math.Max(toReturn.Length - 1, 0));
            }
            set
            {
                var oldTID = AFGetTrace.appArgs.TID;
                AFGetTrace.appArgs.TID = new OSIsoft.CommandLine.ListArgument<uint>()
                {
                    LongName = Properties.NonTranslatable.LONGNAME_TID,
                    ShortName = Properties.NonTranslatable.SHORTNAME_TID,
                    HelpText = Properties.Resources.HELPTEXT_TID
                };
                foreach (string strNum in value.Split(','))
                {
                    if (strNum != "")
                    {
                        try
                        {
                            AFGetTrace.appArgs.TID.SetValue(strNum);
                        }
                        catch (FormatException)
                        {
                            AFGetTrace.appArgs.TID = oldTID;
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Logging to a file counts as enabled only when LogFile holds a non-empty value.
        /// string.Empty is the "off" marker that the setter and Toggle_LogFile store.
        /// </summary>
        public bool Arg_EnableLogFile
        {
            get { return (AFGetTrace.appArgs.LogFile.HasValue && AFGetTrace.appArgs.LogFile.Value != string.Empty); }
            set
            {
                if (value)
                {
                    // Takes the path from the text field. If that path is empty, both the argument
                    // and the field fall back to DEFAULT_LOGFILE, so enabling never leaves an
                    // empty path, which would read as disabled.
                    AFGetTrace.appArgs.LogFile.SetValue(LogFilePathField.Text);
                    if (AFGetTrace.appArgs.LogFile.HasValue && AFGetTrace.appArgs.LogFile.Value == string.Empty)
                    {
                        AFGetTrace.appArgs.LogFile.SetValue(DEFAULT_LOGFILE);
                        LogFilePathField.Text = DEFAULT_LOGFILE;
                    }
                }
                else
                {
                    AFGetTrace.appArgs.LogFile.SetValue(string.Empty);
                }
            }
        }

        /// <summary>
        /// Raw log path with no defaulting. Setting "" turns logging off in the eyes of
        /// Arg_EnableLogFile.
        /// </summary>
        public string Arg_LogFile
        {
            get { return (AFGetTrace.appArgs.LogFile.Value); }
            set { AFGetTrace.appArgs.LogFile.SetValue(value); }
        }

        /// <summary>
        /// Reads false when AppendLogFile has never been set.
        /// </summary>
        public bool Arg_AppendFile
        {
            get { return (AFGetTrace.appArgs.AppendLogFile.HasValue && AFGetTrace.appArgs.AppendLogFile.Value); }
            set { AFGetTrace.appArgs.AppendLogFile.SetValue(value.ToString()); }
        }

        /// <summary>
        /// Inverts NoHeader. Setting Arg_Headers true stores "False" in NoHeader.
        /// </summary>
        public bool Arg_Headers
        {
            get { return !AFGetTrace.appArgs.NoHeader.Value; }
            set { AFGetTrace.appArgs.NoHeader.SetValue((!value).ToString()); }
        }

        /// <summary>
        /// A max size of 0 means no limit. The size counts as enabled only when it is set and
        /// non-zero.
        /// </summary>
        public bool Arg_EnableLogSize
        {
            get
            {
                return (AFGetTrace.appArgs.LogFileMaxSize.HasValue && AFGetTrace.appArgs.LogFileMaxSize.Value != 0);
            }
            set
            {
                if (value)
                {
                    // Takes the size from the field. If the field is "0" or negative, the size
                    // falls back to 500 so that enabling never stores the "off" value.
                    AFGetTrace.appArgs.LogFileMaxSize.SetValue(MaxLogSizeField.Text);
                    if (AFGetTrace.appArgs.LogFileMaxSize.Value <= 0)
                    {
                        AFGetTrace.appArgs.LogFileMaxSize.SetValue(DEFAULT_LOGSIZE.ToString());
                    }
                }
                else
                {
                    AFGetTrace.appArgs.LogFileMaxSize.SetValue("0");
                }
            }
        }

        /// <summary>
        /// Non-positive values are ignored and the stored size is unchanged. For this reason
        /// MaxLogSizeField_TextChanged can pass 0 on bad input without turning the limit off.
        /// </summary>
        public double Arg_LogSize
        {
            get { return (AFGetTrace.appArgs.LogFileMaxSize.Value); }
            set
            {
                if (value <= 0)
                    return;
                AFGetTrace.appArgs.LogFileMaxSize.SetValue(value.ToString());
            }
        }

        /// <summary>
        /// Same pattern as the log size: 0 means no timeout, and enabling with a non-positive field
        /// value stores DEFAULT_TIMEOUT.
        /// </summary>
        public bool Arg_EnableTimeout
        {
            get
            {
                return (AFGetTrace.appArgs.Timeout.HasValue && AFGetTrace.appArgs.Timeout.Value != 0);
            }
            set
            {
                if (value)
                {
                    AFGetTrace.appArgs.Timeout.SetValue(TimeoutTextBox.Text);
                    if (AFGetTrace.appArgs.Timeout.Value <= 0)
                    {
                        AFGetTrace.appArgs.Timeout.SetValue(DEFAULT_TIMEOUT);
                    }
                }
                else
                {
                    AFGetTrace.appArgs.Timeout.SetValue("0");
                }
            }
        }

        /// <summary>
        /// Non-positive values are ignored, so the timeout can only be cleared through
        /// Arg_EnableTimeout.
        /// </summary>
        public int Arg_Timeout
        {
            get { return (AFGetTrace.appArgs.Timeout.Value); }
            set
            {
                if (value <= 0)
                    return;
                AFGetTrace.appArgs.Timeout.SetValue(value.ToString());
            }
        }

        /// <summary>
        /// Mask on/off state is kept on the page. _disabledMaskList holds the masked keywords saved
        /// when masking was switched off, and it is null until the first switch-off.
        /// </summary>
        private bool _argEnabledMask;
        private List<string> _disabledMaskList;
        public bool Arg_EnableMask
        {
            get { return (_argEnabledMask); }
            set
            {
                if (value)
                {
                    // Enabling re-reads the mask PID/TID boxes. It then restores any saved
                    // keywords after clearing the live list, so a keyword is not listed twice.
                    Arg_MaskedPIDs = MaskPIDsTextBox.Text;
                    Arg_MaskedTIDs = MaskTIDsTextBox.Text;
                    if (_disabledMaskList != null)
                    {
                        AFGetTrace.appArgs.Mask.Value.Clear();
                        foreach (var item in _disabledMaskList)
                        {
                            AFGetTrace.appArgs.Mask.SetValue(item);
                        }
                    }
                }
                else
                {
                    Arg_MaskedPIDs = "";
                    Arg_MaskedTIDs = "";
                    // ToList makes a separate copy before Clear. Without the copy the saved
                    // keywords would be emptied along with the argument.
                    _disabledMaskList = AFGetTrace.appArgs.Mask.Value.ToList();
                    AFGetTrace.appArgs.Mask.Value.Clear();
                }
                _argEnabledMask = value;
            }
        }

        /// <summary>
        /// Same comma-joined format and parsing rules as Arg_PIDs, applied to the masked process
        /// ids.
        /// </summary>
        public string Arg_MaskedPIDs
        {
            get
            {
                string toReturn = "";
                foreach (var number in AFGetTrace.appArgs.MaskPID.Value)
                {
                    toReturn += number.ToString() + ",";
                }
                return toReturn.Substring(0, Math.Max(toReturn.Length - 1, 0));
            }
            set
            {
                var oldPID = AFGetTrace.appArgs.MaskPID;
                AFGetTrace.appArgs.MaskPID = new OSIsoft.CommandLine.ListArgument<uint>()
                {
                    LongName = Properties.NonTranslatable.LONGNAME_MaskPID,
                    ShortName = Properties.NonTranslatable.SHORTNAME_MaskPID,
                    HelpText = Properties.Resources.HELPTEXT_MaskPID
                };
                foreach (string strNum in value.Split(','))
                {
                    if (strNum != "")
                    {
                        try
                        {
                            AFGetTrace.appArgs.MaskPID.SetValue(strNum);
                        }
                        catch (FormatException)
                        {
                            AFGetTrace.appArgs.MaskPID = oldPID;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same comma-joined format and parsing rules as Arg_PIDs, applied to the masked thread
        /// ids.
        /// </summary>
        public string Arg_MaskedTIDs
        {
            get
            {
                string toReturn = "";
                foreach (var number in AFGetTrace.appArgs.MaskTID.Value)
                {
                    toReturn += number.ToString() + ",";
                }
                return toReturn.Substring(0, Math.Max(toReturn.Length - 1, 0));
            }
            set
            {

                var oldTID = AFGetTrace.appArgs.MaskTID;
                AFGetTrace.appArgs.MaskTID = new OSIsoft.CommandLine.ListArgument<uint>()
                {
                    LongName = Properties.NonTranslatable.LONGNAME_MaskTID,
                    ShortName = Properties.NonTranslatable.SHORTNAME_MaskTID,
                    HelpText = Properties.Resources.HELPTEXT_MaskTID
                };
                foreach (string strNum in value.Split(','))
                {
                    if (strNum != "")
                    {
                        try
                        {
                            AFGetTrace.appArgs.MaskTID.SetValue(strNum);
                        }
                        catch (FormatException)
                        {
                            AFGetTrace.appArgs.MaskTID = oldTID;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns Mask.Value itself. Add_MaskedKeyword and DeleteMaskedKeyword_Click change the
        /// mask by adding to and removing from this list, not through SetValue.
        /// </summary>
        public List<String> Arg_MaskedKeywords
        {
            get
            {
                return AFGetTrace.appArgs.Mask.Value;
            }
        }

        /// <summary>
        /// Substring test against each element. For haystack {"Cache","Data"} and needle "ach" it
        /// returns true at "Cache". An empty haystack returns false.
        /// </summary>
        private bool CheckIfStringContainedWithinList(IEnumerable<string> haystack, string needle)
        {
            foreach (var hay in haystack)
            {
                if (hay.Contains(needle))
                {
                    return(true);
                }
            }
            return(false);
        }
        
        public OptionsPage(MainWindow window)
        {
            InitializeComponent();

            _window = window;
            // The level choices are the names of ETWLevel, in declaration order.
            LevelComboBox.ItemsSource = typeof(AFGetTrace.ETWLevel).GetEnumNames();

            // Keyword check boxes are found by position, so the XAML items must be in the order
            // None, Server, Connection, Cache, Data, Events, Trace, All.
            var keywords = AFGetTrace.appArgs.Keywords.Value;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.None))
                ((CheckBox) KeywordComboBox.Items[0]).IsChecked = true;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.Server))
                ((CheckBox) KeywordComboBox.Items[1]).IsChecked = true;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.Connection))
                ((CheckBox) KeywordComboBox.Items[2]).IsChecked = true;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.Cache))
                ((CheckBox) KeywordComboBox.Items[3]).IsChecked = true;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.Data))
                ((CheckBox) KeywordComboBox.Items[4]).IsChecked = true;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.Events))
                ((CheckBox) KeywordComboBox.Items[5]).IsChecked = true;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.Trace))
                ((CheckBox) KeywordComboBox.Items[6]).IsChecked = true;
            if (keywords.HasFlag(AFGetTrace.ETWKeywords.All))
                ((CheckBox) KeywordComboBox.Items[7]).IsChecked = true;
            // Recomputes the None and All boxes and the combo text from the individual keyword
            // boxes just set.
            UpdateKeywordComboBox();
            
            // Each option check box takes its state from the current arguments. Its toggle handler
            // is then called directly with a null event, so that dependent controls are shown or
            // hidden to match.
            LogToFileCheckBox.IsChecked = (AFGetTrace.appArgs.LogFile.HasValue && AFGetTrace.appArgs.LogFile.Value != string.Empty);
            // Runs before the max-size step because Toggle_LogFile decides whether the max-size
            // check box is visible at all.
            Toggle_LogFile(LogToFileCheckBox, null);

            MaxLogSizeCheckBox.IsChecked = (AFGetTrace.appArgs.LogFileMaxSize.HasValue && AFGetTrace.appArgs.LogFileMaxSize.Value != 0);
            Toggle_LogFileMax(MaxLogSizeCheckBox, null);

            TimeoutCheckBox.IsChecked = (AFGetTrace.appArgs.Timeout.HasValue && AFGetTrace.appArgs.Timeout.Value != 0);
            Toggle_Timeout(TimeoutCheckBox, null);
            
            // The whitelist box starts checked if either id list has values. Toggle_Whitelist only
            // changes visibility and does not set _argEnabledWhitelist.
            WhitelistCheckBox.IsChecked = (AFGetTrace.appArgs.PID.HasValue || AFGetTrace.appArgs.TID.HasValue);
            Toggle_Whitelist(WhitelistCheckBox, null);

            MaskCheckBox.IsChecked = (AFGetTrace.appArgs.Mask.HasValue || AFGetTrace.appArgs.MaskPID.HasValue || AFGetTrace.appArgs.MaskTID.HasValue);
            Toggle_Mask(MaskCheckBox, null);

            SessionExistsLabel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows or hides an overlay rectangle and label over the page. It does not change whether
        /// the controls underneath are enabled.
        /// </summary>
        public void setEnabled(bool enable)
        {
            DisableRect.Visibility = enable ? Visibility.Hidden : Visibility.Visible;
            DisableLabel.Visibility = enable ? Visibility.Hidden : Visibility.Visible;
        }

        private void Change_SessionName(object sender, TextChangedEventArgs e)
        {
            // Returns early while _window is unset; the constructor assigns it only after
            // InitializeComponent.
            if (_window == null)
                return;
            var textbox = (TextBox) sender;
            // The window title shows the trimmed session name. For example " MySession " gives
            // "AFGetTrace - MySession", while blank text or "AFGetTrace" gives just "AFGetTrace".
            if (textbox.Text == "AFGetTrace" || textbox.Text.Trim() == "")
            {
                _window.Title = "AFGetTrace";
            }
            else
            {
                _window.Title = "AFGetTrace - " + textbox.Text.Trim();
            }
            
            // The provider gets the untrimmed text; only exactly "" resets it to the default.
            Arg_Provider = textbox.Text;
        }

        private void Browse_LogFile(object sender, RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog()
            {
                DefaultExt = ("log")
            };
            dlg.DefaultExt = ("log"); // Default file extension
            dlg.AddExtension = true;
            // An existing file can be picked without an overwrite warning.
            dlg.OverwritePrompt = false;
            dlg.Filter = "Log Files (*.log)|*.log|All Files (*.*)|*.*";
            bool? result = dlg.ShowDialog();
            // ShowDialog returns a nullable bool, so only an explicit OK changes the path. Cancel,
            // and a closed dialog, leave the path as it was.
            if (result == true)
            {
                LogFilePathField.Text = dlg.FileName;
                Arg_LogFile = dlg.FileName;
            }
        }

        private void Toggle_LogFile(object sender, RoutedEventArgs e)
        {
            var isChecked = ((CheckBox)sender).IsChecked.GetValueOrDefault();
            // Turning logging on copies the field into the argument, and turning it off stores "",
            // the disabled marker.
            if (isChecked)
            {
                Arg_LogFile = LogFilePathField.Text;
            }
            else
            {
                Arg_LogFile = string.Empty;
            }
            SetVisible(LogFilePathField, isChecked);
            SetVisible(LogFileAppendCheckBox, isChecked);
            SetVisible(BrowseLogFileButton, isChecked);
            // The append, browse and max-size controls appear only while logging is on. The size
            // field and its label also need a non-zero size.
            SetVisible(MaxLogSizeCheckBox, isChecked);
            SetVisible(MaxLogSizeField, isChecked && AFGetTrace.appArgs.LogFileMaxSize.HasValue && AFGetTrace.appArgs.LogFileMaxSize.Value != 0);
            SetVisible(MaxLogSizeLabel, isChecked && AFGetTrace.appArgs.LogFileMaxSize.HasValue && AFGetTrace.appArgs.LogFileMaxSize.Value != 0);
        }

        private void Toggle_LogFileMax(object sender, RoutedEventArgs e)
        {
            SetVisible(MaxLogSizeField, ((CheckBox)sender).IsChecked);
            SetVisible(MaxLogSizeLabel, ((CheckBox)sender).IsChecked);
            // When the size field shows "0" but the argument already holds a non-zero size, the
            // field is set to 500 rather than showing the "off" value. This handler does not
            // itself write the argument.
            if (MaxLogSizeField.Text == "0" && Arg_EnableLogSize)
            {
                MaxLogSizeField.Text = DEFAULT_LOGSIZE.ToString();
            }
        }

        private void Toggle_Timeout(object sender, RoutedEventArgs e)
        {
            SetVisible(TimeoutTextBox, ((CheckBox)sender).IsChecked);
            SetVisible(TimeoutLabel, ((CheckBox)sender).IsChecked);
            // Same rule as Toggle_LogFileMax: a "0" in the field while the timeout argument is
            // non-zero becomes "15".
            if (TimeoutTextBox.Text == "0" && Arg_EnableTimeout)
            {
                TimeoutTextBox.Text = DEFAULT_TIMEOUT;
            }
        }

        private void Toggle_Whitelist(object sender, RoutedEventArgs e)
        {
            SetVisible(WhitelistPIDsLabel, ((CheckBox)sender).IsChecked);
            SetVisible(WhitelistPIDsTextBox, ((CheckBox)sender).IsChecked);
            SetVisible(WhitelistTIDsLabel, ((CheckBox)sender).IsChecked);
            SetVisible(WhitelistTIDsTextBox, ((CheckBox)sender).IsChecked);
        }

        private void Toggle_Mask(object sender, RoutedEventArgs e)
        {
            SetVisible(MaskKeywordsLabel, ((CheckBox)sender).IsChecked);
            SetVisible(MaskKeywordsListBox, ((CheckBox)sender).IsChecked);
            SetVisible(MaskKeywordTextBox, ((CheckBox)sender).IsChecked);
            SetVisible(MaskKeywordButton, ((CheckBox)sender).IsChecked);
            SetVisible(MaskPIDsLabel, ((CheckBox)sender).IsChecked);
            SetVisible(MaskPIDsTextBox, ((CheckBox)sender).IsChecked);
            SetVisible(MaskTIDsLabel, ((CheckBox)sender).IsChecked);
            SetVisible(MaskTIDsTextBox, ((CheckBox)sender).IsChecked);
        }

        /// <summary>
        /// A null IsChecked counts as unchecked. Hidden controls keep their layout space, unlike
        /// Collapsed.
        /// </summary>
        private void SetVisible(UIElement obj, bool? visible)
        {
            if (visible.GetValueOrDefault())
            {
                obj.Visibility = Visibility.Visible;
            }
            else
            {
                obj.Visibility = Visibility.Hidden;
            }
        }

        public class Keyword
        {
            public string Name { get; set; }
        }

        public ObservableCollection<Keyword> KeywordsList { get; set; }
        = new ObservableCollection<Keyword>();

        /// <summary>
        /// Empty text is ignored, and duplicates are added as they stand. Items.Refresh is needed
        /// because adding to the List&lt;string&gt; raises no change notification for the list box.
        /// </summary>
        private void Add_MaskedKeyword(object sender, RoutedEventArgs e)
        {
            if (MaskKeywordTextBox.Text == "")
                return;
            Arg_MaskedKeywords.Add(MaskKeywordTextBox.Text);
            MaskKeywordsListBox.Items.Refresh();
            MaskKeywordsListBox.ScrollIntoView(MaskKeywordTextBox.Text);
            MaskKeywordTextBox.Text = "";
        }

        /// <summary>
        /// Key handler for the same text box. Only Return adds the keyword; other keys pass
        /// through.
        /// </summary>
        private void Add_MaskedKeyword(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || MaskKeywordTextBox.Text == "")
                return;
            Arg_MaskedKeywords.Add(MaskKeywordTextBox.Text);
            MaskKeywordsListBox.Items.Refresh();
            MaskKeywordsListBox.ScrollIntoView(MaskKeywordTextBox.Text);
            MaskKeywordTextBox.Text = "";
        }

        /// <summary>
        /// Checking None clears every keyword box, and checking All checks every one. The clicked
        /// box is made the combo's selected item, and UpdateKeywordComboBox then reconciles None,
        /// All and the displayed text.
        /// </summary>
        private void Toggle_Keyword(object sender, RoutedEventArgs e)
        {
            var theCheck = (CheckBox) sender;
            switch (theCheck.Content as string)
            {
                case ("None"):
                    if (theCheck.IsChecked.GetValueOrDefault())
                        SetAllKeywords(false);
                    KeywordComboBox.SelectedItem = NoneCheckBox;
                    break;
                case ("All"):
                    if (theCheck.IsChecked.GetValueOrDefault())
                        SetAllKeywords(true);
                    KeywordComboBox.SelectedItem = AllCheckBox;
                    break;
            }
            UpdateKeywordComboBox();
            // Replaces the Keywords argument with a new EnumArgument that accepts several flags.
            // The argument is then filled from the check boxes, so earlier flags do not carry
            // over.
            AFGetTrace.appArgs.Keywords = new EnumArgument<AFGetTrace.ETWKeywords>()
            {
                AllowMultipleFlags = true,
                DefaultValue = AFGetTrace.ETWKeywords.All,
                ListDefaultValue = true,
                LongName = Properties.NonTranslatable.LONGNAME_Keywords,
                HelpText = Properties.Resources.HELPTEXT_Keywords
            };
            var keywords = "";
            // The None and All boxes are included here too. Checked names are joined, so Server
            // and Data give "Server, Data, ", and Substring cuts the final ", " to give "Server,
            // Data".
            foreach (CheckBox item in KeywordComboBox.Items)
            {
                if (item.IsChecked.GetValueOrDefault())
                {
                    keywords += item.Content + ", ";
                }
            }
            keywords = keywords.Substring(0, keywords.Length - 2);
            AFGetTrace.appArgs.Keywords.SetValue(keywords);
        }

        /// <summary>
        /// Sets every box in the combo, then forces All to match and None to the opposite value.
        /// </summary>
        private void SetAllKeywords(bool check)
        {
            foreach (CheckBox item in KeywordComboBox.Items)
            {
                item.IsChecked = check;
            }
            AllCheckBox.IsChecked = check;
            NoneCheckBox.IsChecked = !check;
        }

        /// <summary>
        /// Only the individual keyword boxes count; None and All are skipped. none means no
        /// individual box is checked, and all means every individual box is checked.
        /// </summary>
        private void UpdateKeywordComboBox()
        {
            var none = true;
            var all = true;
            CheckBox soloKeyword = null;
            var count = 0;
            foreach (CheckBox item in KeywordComboBox.Items)
            {
                if (item.Content.ToString() == "None" || item.Content.ToString() == "All") continue;
                if (item.IsChecked.GetValueOrDefault())
                {
                    none = false;
                    soloKeyword = item;
                    count++;
                }
                if (!item.IsChecked.GetValueOrDefault())
                {
                    all = false;
                }
            }
            NoneCheckBox.IsChecked = none;
            AllCheckBox.IsChecked = all;
            // With nothing checked the combo shows None, and with everything checked it shows All.
            // Otherwise the selection is cleared and the text is the single keyword's name, or
            // "Multiple" when count is 2 or more. soloKeyword is never null there, because none
            // was false.
            if (none)
            {
                KeywordComboBox.SelectedItem = NoneCheckBox;
            }
            else if (all)
            {
                KeywordComboBox.SelectedItem = AllCheckBox;
            }
            else
            {
                KeywordComboBox.SelectedItem = null;
                KeywordComboBox.Text = count > 1 ? "Multiple" : soloKeyword.Content.ToString();
            }
        }

        private void DeleteMaskedKeyword_Click(object sender, RoutedEventArgs e)
        {
            // The delete button's DataContext must be the keyword string of its list item.
            // List.Remove takes out the first matching entry only.
            Arg_MaskedKeywords.Remove((string)((System.Windows.Controls.Button)sender).DataContext);
            MaskKeywordsListBox.Items.Refresh();
        }

        private void Whitelist_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both boxes are re-parsed on any change, and this runs whether or not the whitelist
            // is enabled. The null checks cover either box not yet being assigned.
            if (WhitelistPIDsTextBox != null)
                Arg_PIDs = WhitelistPIDsTextBox.Text;
            if (WhitelistTIDsTextBox != null)
                Arg_TIDs = WhitelistTIDsTextBox.Text;
        }

        private void Mask_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same as Whitelist_TextChanged, for the mask id boxes.
            if (MaskPIDsTextBox != null)
                Arg_MaskedPIDs = MaskPIDsTextBox.Text;
            if (MaskTIDsTextBox != null)
                Arg_MaskedTIDs = MaskTIDsTextBox.Text;
        }

        private void MaxLogSizeField_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that does not parse becomes 0, which Arg_LogSize ignores. So "abc" keeps the
            // previous size, and "250" stores 250.
            try
            {
                Arg_LogSize = double.Parse(MaxLogSizeField.Text);
            }
            catch (Exception)
            {
                Arg_LogSize = 0;
            }
        }

        private void TimeoutTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Unparsable text becomes 0 and is ignored by Arg_Timeout, so the last valid timeout
            // stays.
            try
            {
                Arg_Timeout = int.Parse(TimeoutTextBox.Text);
            }
            catch (Exception)
            {
                Arg_Timeout = 0;
            }
        }

        private void LogFilePathField_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the path on every keystroke. Clearing the field therefore stores "", which
            // reads as logging disabled until focus leaves the field.
            Arg_LogFile = LogFilePathField.Text;
        }

        private void LogFilePathField_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the field empty puts DEFAULT_LOGFILE back into the field and then into the
            // argument, so logging does not stay silently disabled.
            if (LogFilePathField.Text == string.Empty)
            {
                LogFilePathField.Text = DEFAULT_LOGFILE;
            }
            Arg_LogFile = LogFilePathField.Text;
        }
    }
}
