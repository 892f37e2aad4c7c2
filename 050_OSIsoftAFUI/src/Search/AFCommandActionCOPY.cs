using System;
using System.Text;

namespace OSIsoft.AF.UI.Search
{
    /// <summary>
    /// One "command:action" token read out of search text; the command is stored without its
    /// trailing ':' and the action without wrapping quotes or outer spaces.
    /// </summary>
    public class AFCommandActionCOPY
    {
        // strings used to separate commands and their associated action
        #region Constants

        private const string kSpace = " ";
        private const char kCommandsSeparator = ' ';
        private const string kCommandActionSeparator = ":";
        private const string kActionStart = "\"";
        private const string kActionEnd = "\"";
        #endregion

        #region Private Member Variables

        private string mCommand;
        private string mAction;
        private object mTag;
        #endregion

        #region Construction

        public AFCommandActionCOPY(string command, string action)
            : base()
        {
            Command = command;
            Action = action;
        }
        #endregion

        #region Properties

        public string Command
        {
            get { return mCommand; }
            set
            {
                // all commands get stored without a command action separator
                mCommand = RemoveCommandActionSeparator(value);
            }
        }

        public string Action
        {
            get { return mAction; }
            // Quotes are removed only when the value both starts and ends with '"'. A lone "\""
            // counts as both, so newLength is -1 and the action becomes empty, as it does for
            // "\"\"". Example: "\" abc \"" gives "abc".
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // check if the action is wrapped in quotes
                    if (value[0] == kActionStart[0] && value[value.Length - 1] == kActionEnd[0])
                    {
                        int newLength = value.Length - (kActionStart.Length + kActionEnd.Length);
                        if (newLength > 0)
                            mAction = value.Substring(1, newLength);
                        else
                            mAction = String.Empty;
                    }
                    else
                        mAction = value;

                    // get rid of white spaces on either side of the action
                    if (!String.IsNullOrEmpty(mAction))
                        mAction = mAction.Trim();
                }
                else
                    mAction = String.Empty;
            }
        }

        public object Tag
        {
            get { return mTag; }
            set { mTag = value; }
        }

        public static char CommandsSeparator { get { return kCommandsSeparator; } }

        public static string CommandActionSeparator { get { return kCommandActionSeparator; } }

        public static string ActionStart { get { return kActionStart; } }

        public static string ActionEnd { get { return kActionEnd; } }

        #endregion

        #region Methods

        /// <summary>
        /// If the command action separator is at the end then
        /// it gets removed.
        /// </summary>
        public static string RemoveCommandActionSeparator(string command)
        {
            // Only one trailing ':' is removed, so "a::" becomes "a:".
            if (String.IsNullOrEmpty(command))
                return command;

            if (command[command.Length - 1] == kCommandActionSeparator[0])
                command = command.Substring(0, command.Length - kCommandActionSeparator.Length);

            return command;
        }

        /// <summary>
        /// If the string has a command action separator at the end then
        /// it knows that the string has the correct command format.
        /// </summary>
        public static bool HasCommandFormat(string command)
        {
            if (String.IsNullOrEmpty(command))
                return false;

            // Only the last character is checked; a ':' anywhere else does not count.
            return (command[command.Length - 1] == kCommandActionSeparator[0]);
        }

        /// <summary>
        /// The minimum for a search is to have the command and the command action separator (:).
        /// Otherwise, the command needs to be the command with the command action separator
        /// added to it.
        /// </summary>
        public static string GetSearchCommand(string command)
        {
            if (HasCommandFormat(command))
                return command;

            string result = DrawingHelper.StripAmpersand(command);

            return result.Replace(kSpace, "");
        }

        /// <summary>
        /// If the command is not a valid command, an empty string is returned.
        /// 
        /// If the command is valid, the following format of the returned string is used.
        /// <Command><CommandActionSeparator><Action><CommandsSeparator>
        /// 
        /// A command can have no action, but the :<Action> part is keep in place for
        /// extensions.  This function does not remove this last character if the action
        /// part is not there.  However, if an action is there, a commands separator will be placed
        /// at the end of the returned string.
        /// </summary>
        public static string GetCommandAction(string search, string command, out int startingIndex)
        {
            startingIndex = -1;

            if (String.IsNullOrEmpty(search))
                return String.Empty;

            command = GetSearchCommand(command);

            if (!HasCommandFormat(command))
                command += kCommandActionSeparator;

            int index = search.LastIndexOf(command, StringComparison.Ordinal);

            if (index < 0)
                return String.Empty;

            // skip past the command
            int searchStart = index + command.Length;

            if (searchStart >= search.Length)
                return command;

            // The action runs from just after the ':' to the next space or the closing quote, with
            // that end character included. Example: "run:x y" gives "run:x " and "run:\"a b\""
            // gives "run:\"a b\" ".
            string action = GetAction(search.Substring(index + command.Length));

            startingIndex = index;

            string result = command + action;

            // One separator is appended only when the action did not already end in one, so the
            // result always ends with a space in that case.
            if (result[result.Length - 1] != kCommandsSeparator)
                result += kCommandsSeparator;

            return result;
        }

        /// <summary>
        /// From a string that contains the action.
        /// 
        /// The command action strings can be encased in quotes or not.  For the string
        /// "runcommand:action to execute", the action is read until either the end of
        /// the string or to the next command separator which is a space.
        /// 
        /// For the string "runcommand:\"action to execute\" ", the action is read
        /// from in between the double quotes accordingly.
        /// </summary>
        public static string GetAction(string containingAction)
        {
            if (String.IsNullOrEmpty(containingAction))
                return containingAction;

            StringBuilder result = new StringBuilder();

            int endIndex = containingAction.Length - 1;

            if (containingAction.StartsWith(kActionStart, StringComparison.Ordinal))
            {
                int index = kActionStart.Length;

                if (index < containingAction.Length)
                {
                    // the action should be taken from in between the double quotes
                    int quoteEndIndex = containingAction.IndexOf(kActionEnd, index, StringComparison.Ordinal);
                    if (quoteEndIndex >= 0)
                        endIndex = quoteEndIndex + kActionEnd.Length;
                }
            }
            else
            {
                // get the end of the action where it is preceeded by a space
                endIndex = containingAction.IndexOf(kCommandsSeparator);

                if (endIndex < 0)
                    endIndex = containingAction.Length - 1;
            }

            // Clamps the end so the copy loop below cannot run past the string.
            if (endIndex >= containingAction.Length)
                endIndex = containingAction.Length - 1;

            // build the action
            for (int i = 0; i <= endIndex; i++)
                result.Append(containingAction[i]);

            return result.ToString();
        }
        #endregion
    }
}
