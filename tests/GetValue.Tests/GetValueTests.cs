/*
 * Before each test, writes three values of one point into a new temp folder named by the
 * HistoryStore environment variable. The values are stamped 25, 8 and 3 minutes before one shared
 * "now". Run executes GetValue.exe in this AppDomain with Console.Out captured and splits what it
 * printed into lines. Dispose runs after each test and removes both the variable and the folder,
 * so every test sees exactly these three values.
 */
using System;
using System.IO;
using InStep.eDNA.EzDNAApiNet;
using Xunit;

namespace GetValue.Tests
{
    /// <summary>
    /// Runs GetValue.exe from its start against the historian stand-in's file store in a fresh folder.
    /// </summary>
    public class GetValueTests : IDisposable
    {
        private const string Point = "PLANT.UNIT.TEMP1";
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so every test instance gets its own
        /// folder.
        /// </summary>
        private readonly string store = Path.Combine(Path.GetTempPath(), "GetValueTests-" + Guid.NewGuid().ToString("N"));

        public GetValueTests()
        {
            Environment.SetEnvironmentVariable(HistoryStore.DirectoryVariable, store);
            // One captured time is used for all three offsets, so their spacing is exact. With a
            // 10-minute window only the values at −8 and −3 minutes fall inside it.
            DateTime now = DateTime.UtcNow;
            HistoryStore.Add(Point, now.AddMinutes(-25), 125.5, "OK");
            HistoryStore.Add(Point, now.AddMinutes(-8), 108.5, "OK");
            HistoryStore.Add(Point, now.AddMinutes(-3), 103.5, "OK");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(HistoryStore.DirectoryVariable, null);
            Directory.Delete(store, true);
        }

        private static string[] Run(params string[] args)
        {
            // The original writer is kept so that finally restores it even if the executable
            // throws; otherwise later output would keep going into this test's StringWriter.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // ExecuteAssembly runs the executable's entry point in this process and returns
                // when it ends; its return value is discarded here.
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GetValue.exe"), args);
            }
            finally
            {
                Console.SetOut(console);
            }
            // TrimEnd drops the final newline so no empty last element appears. For example,
            // "a\r\nb\r\n" on Windows becomes ["a", "b"].
            return output.ToString().TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }

        [Fact]
        public void PrintsTheStoredValuesOfTheLastMinutesInTimeOrder()
        {
            // With 10 minutes, 108.5 (−8) and 103.5 (−3) are printed oldest first, 125.5 (−25) is
            // left out, and the result line comes last.
            string[] lines = Run(Point, "10");

            Assert.Equal(3, lines.Length);
            Assert.EndsWith("] = 108.5", lines[0]);
            Assert.EndsWith("] = 103.5", lines[1]);
            Assert.Equal("eDNA Result = NoMoreData", lines[2]);
        }

        [Fact]
        public void ReportsAnUnknownPoint()
        {
            // An unknown point prints no value lines, only the single result line.
            Assert.Equal(new[] { "eDNA Result = PointNotFound" }, Run("PLANT.UNIT.NOSUCH", "10"));
        }

        [Theory]
        [InlineData(new object[] { new[] { Point } })]
        [InlineData(new object[] { new[] { Point, "ten" } })]
        public void TakesFiveMinutesWithoutAUsableMinutesArgument(string[] args)
        {
            // A missing minutes argument and a non-numeric one ("ten") both give a 5-minute
            // window. Only 103.5 at −3 minutes is inside it, so two lines come back: that value
            // and the result line.
            string[] lines = Run(args);

            Assert.Equal(2, lines.Length);
            Assert.EndsWith("] = 103.5", lines[0]);
        }
    }
}
