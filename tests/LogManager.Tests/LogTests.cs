/*
 * Log keeps its state in static lists, so each test first calls ClearAll. AddLogEntry puts an
 * entry into the pending list, and only MergeErrors moves the batch into CurrentLog and records it
 * in HistoryLog. With ClearOnUpdate, a merge replaces the current errors with the new batch, and
 * an error left out of that batch is marked Cleared in the history.
 */
using System.Linq;
using OSIsoft.PISymbols.LogManager;
using Xunit;

namespace LogManager.Tests
{
    public class LogTests
    {
        [Fact]
        public void AddLogEntry_ThenMerge_PutsEntryInCurrentAndHistory()
        {
            Log.ClearAll();

            Log.AddLogEntry(this, "Trend", "E1", "Scale range is empty", ErrorSeverity.Warning, null);
            // Before the merge the entry is still pending, so it is not current yet.
            Assert.Empty(Log.CurrentLog);
            Log.MergeErrors(ClearEntryStates.ClearOnUpdate);

            LogEntry entry = Assert.Single(Log.CurrentLog);
            Assert.Equal("Scale range is empty", entry.Description);
            // The entry records the test assembly, which is both the caller's assembly and the
            // assembly of the object passed as the first argument.
            Assert.Equal(typeof(LogTests).Assembly.FullName, entry.AssemblyName);
            Assert.Empty(Log.PendingLog);
            Assert.Equal(LogHistoryState.Added, Assert.Single(Log.HistoryLog).LogHistoryState);
        }

        [Fact]
        public void MergeErrors_DropsCurrentErrorMissingFromNewBatch_AndMarksHistoryCleared()
        {
            Log.ClearAll();
            Log.AddLogEntry(this, "Trend", "E1", ErrorSeverity.Error, null);
            Log.MergeErrors(ClearEntryStates.ClearOnUpdate);

            // The second batch holds only E2, so E1 is missing from it and this merge drops E1
            // from CurrentLog.
            Log.AddLogEntry(this, "Trend", "E2", ErrorSeverity.Error, null);
            Log.MergeErrors(ClearEntryStates.ClearOnUpdate);

            Assert.Equal("E2", Assert.Single(Log.CurrentLog).ErrorId);
            Assert.Contains(Log.HistoryLog, e => e.ErrorId == "E1" && e.LogHistoryState == LogHistoryState.Cleared);
        }
    }
}
