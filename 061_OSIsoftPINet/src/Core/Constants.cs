/*
 * Holds process-wide numeric mode and control codes assigned once in a static constructor, plus
 * two nested groups of private string fields for archive reprocessing and buffering. The numeric
 * fields are public and not readonly, so any code can overwrite them after start-up. Both nested
 * static constructors are empty, so none of their strings receive a value here and each stays
 * null.
 */
namespace OSIsoft.PI.Net.Core
{
    /// <summary>
    /// Being abstract, the class cannot be instantiated; its members are reached only through the
    /// type name.
    /// </summary>
    internal abstract class Constants
    {
        public static int CurrentValueMode;

        public static int BufferQueryConfigMode;

        public static int BufferSetConfigMode;

        public static int ThreadControlInfo;

        public static int RangeDeleteUpdateMode;

        public static ushort UnregisterConsumer;

        /// <summary>
        /// The runtime runs this once, before the first access to any static member, so readers see
        /// these values unless some code assigns over them.
        /// </summary>
        static Constants()
        {
            BufferSetConfigMode = 1;
            BufferQueryConfigMode = 0;
            CurrentValueMode = 128;
            ThreadControlInfo = 3;
            RangeDeleteUpdateMode = 320;
            UnregisterConsumer = 2;
        }


        /// <summary>
        /// Its fields are private with no accessors, so nothing outside ReprocessArchive can read
        /// or set them.
        /// </summary>
        public abstract class ReprocessArchive
        {
            private static string _reprocess;

            private static string _cancel;

            private static string _listTasks;

            private static string _history;

            private static string _registerOutput;

            private static string _autoDeleteInputArc;

            private static string _arcFileInfo;

            private static string _statistics;

            private static string _historyCount;

            private static string _arcSetNo;

            private static string _stage;

            private static string _startTime;

            private static string _endTime;

            private static string _percentCurrentStage;

            private static string _pauseStatus;

            private static string _status;

            private static string _errorMsg;

            private static string _inputArchiveNewName;

            private static string _inputArchiveDeleted;

            private static string _outputEventCount;

            private static string _inputIndexAndEmptyRecCount;

            private static string _inputUsedRecCount;

            private static string _inputBadRecCount;

            private static string _inputOutOfTimeRangeRecCount;

            private static string _inputDuplicateRecCount;

            private static string _pointNotFoundCount;

            private static string _failedToWriteRecCount;

            private static string _failedAnnEventCount;

            private static string _failedToWriteEventCount;
            static ReprocessArchive()
            {
            }
        }

        /// <summary>
        /// These fields are likewise private with no accessors, so only code inside Buffering could
        /// ever assign them.
        /// </summary>
        public abstract class Buffering
        {
            private static string _criticalErrors;

            private static string _configErrors;

            private static string _criticalErrorMessages;

            private static string _configErrorMessages;

            private static string _errorInfo;

            private static string _errorCause;
            static Buffering()
            {
            }
        }
    }
}
