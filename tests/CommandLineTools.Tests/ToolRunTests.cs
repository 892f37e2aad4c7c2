/*
 * Starts each command-line tool as its own mono process and checks its exit code and combined
 * output. ToolRunFolder is created once for the class: it writes an empty known-server list and
 * sets the environment variables the tools inherit. Each test then adds its own server name and
 * gets a work folder, used as the tools' working directory, and removes both in Dispose. Helpers
 * create a plant database through the library in this process, stage a plug-in assembly in the
 * work folder, and strip from an export whatever differs between databases.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using Xunit;

namespace CommandLineTools.Tests
{
    /// <summary>This run's own folder: the known-server list (AFSDK.config under XDG_CONFIG_HOME, which Mono
    /// reads as the application-data folder) and the stand-in's stores, for the tests and the tools they start.</summary>
    public sealed class ToolRunFolder : IDisposable
    {
        /// <summary>
        /// One folder for the whole class run, holding every path below and every tool's settings.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "cli-tools-" + Guid.NewGuid().ToString("N"));

        public ToolRunFolder()
        {
            string config = Path.Combine(Root, "config", "OSIsoft", "AF");
            Directory.CreateDirectory(config);
            // The PISystems list starts empty, so the only servers known are the ones the tests
            // add.
            File.WriteAllText(Path.Combine(config, "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            // These are set in this process before any tool starts; child processes inherit the
            // environment, so every tool reads the same list and stores.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("PIINTEROP_STORE", Path.Combine(Root, "archive"));
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(Root, "pisdk"));
        }

        public void Dispose()
        {
            // xUnit disposes the class fixture after every test in the class has finished, so this
            // deletes all stores and the server list together.
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// Each tool run from its start (mono Tool.exe ...) in a folder of its own, against a server of the
    /// asset server stand-in that only this test uses.
    /// </summary>
    public sealed class ToolRunTests : IClassFixture<ToolRunFolder>, IDisposable
    {
        /// <summary>
        /// Tools are run from the folder the tests were built into.
        /// </summary>
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A unique server name for each test, so tests in the class never share a server.
        /// </summary>
        private readonly string _host = "cli-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data;
        private readonly string _work;

        public ToolRunTests(ToolRunFolder folder)
        {
            _data = Path.Combine(folder.Root, "data");
            // Relative names given to the tools, such as plant.xml or args.rsp, resolve in this
            // folder.
            _work = Path.Combine(folder.Root, "run-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_work);
            // The server is added to the known-server list before any tool runs, so tools given
            // its name or a \\host path find it.
            new PISystems().Add(_host);
        }

        public void Dispose()
        {
            var systems = new PISystems();
            if (systems[_host] != null)
                systems.Remove(_host);
            Directory.Delete(_work, true);
            // The server's store folder under data is named after the host and exists only if
            // something was saved there.
            if (Directory.Exists(Path.Combine(_data, _host)))
                Directory.Delete(Path.Combine(_data, _host), true);
        }

        /// <summary>Runs a tool to its end; the exit code (-1 reads 255 here) and all it wrote.</summary>
        private Tuple<int, string> Run(string tool, params string[] args)
        {
            // Single quotes keep the backslashes of \\server\database paths as they are.
            string arguments = string.Join(" ", new[] { Path.Combine(Bin, tool + ".exe") }.Concat(args).Select(a => "'" + a.Replace("'", "'\\''") + "'"));
            // Every argument, the tool path first, is wrapped in single quotes, and an embedded
            // quote becomes '\'' (close, escaped quote, reopen), so it's becomes 'it'\''s'.
            var start = new ProcessStartInfo("mono", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                WorkingDirectory = _work,
            };
            using (Process process = Process.Start(start))
            {
                // Both streams are read asynchronously before waiting, so a tool that fills one
                // pipe is never blocked waiting for it to drain.
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                Task<string> error = process.StandardError.ReadToEndAsync();
                // Closing input at once means a tool that asks a question reads end of input
                // instead of waiting.
                process.StandardInput.Close();
                process.WaitForExit();
                // Returns the output followed by the error text, not interleaved; an exit code of
                // -1 shows as 255 because the process exit status keeps only the low 8 bits.
                return Tuple.Create(process.ExitCode, output.Result + error.Result);
            }
        }

        private PISystem Connect()
        {
            PISystem system = new PISystems()[_host];
            system.Connect();
            return system;
        }

        /// <summary>Checks in a database with element P-101 (template Pump, Flow = 12.5).</summary>
        private void CreatePlant(string name)
        {
            AFDatabase db = Connect().Databases.Add(name);
            AFElementTemplate template = db.ElementTemplates.Add("Pump");
            template.AttributeTemplates.Add("Flow").Type = typeof(double);
            // Creating P-101 from the template gives it the template's Flow attribute, which is
            // then set.
            AFElement pump = db.Elements.Add("P-101", template);
            pump.Attributes["Flow"].SetValue(new AFValue(12.5));
            db.CheckIn();
        }

        [Fact]
        public void SetPISystem_AddsMakesDefaultListsAndRemovesAServer()
        {
            string name = _host + "-set";
            // The suffix keeps this server apart from the test's own _host entry.
            Tuple<int, string> added = Run("SetPISystem", "/name:" + name, "/host:" + name + ".local", "/port:5457", "/addalias:" + name + "-alias", "/defaultpisystem", "/list");
            Assert.True(added.Item1 == 0, added.Item2);
            // The listing line for the server made default carries [{True}], followed by its name
            // and host.
            Assert.Contains("[{True}] " + name + " " + name + ".local", added.Item2);
            Assert.Contains(name + "-alias", added.Item2);

            Tuple<int, string> removed = Run("SetPISystem", "/name:" + name, "/remove", "/list");
            Assert.True(removed.Item1 == 0, removed.Item2);
            // After /remove, the listing in the same run no longer names the server.
            Assert.DoesNotContain(name, removed.Item2);
        }

        [Fact]
        public void UnknownSwitch_IsNamedAndEndsTheRunWithMinusOne()
        {
            Tuple<int, string> run = Run("SetPISystem", "/nosuchswitch");

            // An unknown switch exits with -1, which reads as 255.
            Assert.Equal(255, run.Item1);
            Assert.Contains("Unrecognized command line argument 'nosuchswitch'", run.Item2);
        }

        [Theory]
        [InlineData("/port:many", "Input string was not in a correct format.")]
        [InlineData("/protocol:Carrier", "Requested value 'Carrier' was not found.")]
        public void Parser_RefusesAValueOfTheWrongType_BeforeAnyChange(string badArgument, string message)
        {
            string name = _host + "-bad";
            Tuple<int, string> run = Run("SetPISystem", "/name:" + name, badArgument);

            Assert.Equal(255, run.Item1);
            Assert.Contains(message, run.Item2);
            // A separate /list run shows the name was never added, because parsing failed before
            // the server list was touched.
            Assert.DoesNotContain(name, Run("SetPISystem", "/list").Item2);
        }

        [Fact]
        public void Parser_RequiredArgumentMissing_IsNamedUnlessAnOverridingSwitchIsGiven()
        {
            Tuple<int, string> run = Run("RegPlugIn", "/y:" + _host);

            Assert.Equal(255, run.Item1);
            Assert.Contains("Required argument 'files' was not specified.", run.Item2);
            // /list overrides the missing files argument, and that run succeeds.
            Assert.Equal(0, Run("RegPlugIn", "/list", "/y:" + _host).Item1);
        }

        [Fact]
        public void Parser_ReadsArgumentsFromAResponseFile_SkippingComments()
        {
            string name = _host + "-rsp";
            // The line starting with # must be skipped; the remaining lines each hold one
            // argument.
            File.WriteAllLines(Path.Combine(_work, "args.rsp"), new[] { "# one argument a line", "/name:" + name, "/host:" + name + ".local", "/list" });

            // The @ prefix names a response file, which is found in the work folder.
            Tuple<int, string> run = Run("SetPISystem", "@args.rsp");
            Tuple<int, string> missing = Run("SetPISystem", "@missing.rsp");

            Assert.True(run.Item1 == 0, run.Item2);
            Assert.Contains(name + ".local", run.Item2);
            Assert.Equal(255, missing.Item1);
            // A missing response file fails with 255, and the output names the file.
            Assert.Contains("missing.rsp", missing.Item2);
        }

        [Fact]
        public void Parser_TrailingMinusTurnsABooleanSwitchOff()
        {
            // With /silent the output is only whitespace; with the trailing minus the listing
            // header is printed.
            Assert.Equal("", Run("RegPlugIn", "/list", "/y:" + _host, "/silent").Item2.Trim());
            Assert.Contains("PI System " + _host, Run("RegPlugIn", "/list", "/y:" + _host, "/silent-").Item2);
        }

        [Fact]
        public void AFUpdatePlugInConfigurations_EventFramesTimeThatIsNoAFTime_StopsTheRun()
        {
            Tuple<int, string> run = Run("AFUpdatePlugInConfigurations", "/Root:\\\\" + _host, "/EventFrames:notatime;*", "/List");

            Assert.Contains("notatime", run.Item2);
            // No "performed on <count>" line shows that the run stopped before any operation.
            Assert.DoesNotMatch(@"performed on \d", run.Item2);
        }

        [Fact]
        public void AFExport_WritesTheDatabaseToAFile()
        {
            CreatePlant("Plant");

            // The path is \\host\Plant, and /File writes plant.xml into the work folder.
            Tuple<int, string> run = Run("AFExport", @"\\" + _host + @"\Plant", "/File:plant.xml");

            Assert.True(run.Item1 == 0, run.Item2);
            string xml = File.ReadAllText(Path.Combine(_work, "plant.xml"));
            Assert.Contains("P-101", xml);
            Assert.Contains("Pump", xml);
        }

        [Fact]
        public void AFExport_UnknownObject_IsReportedNotFound()
        {
            Tuple<int, string> run = Run("AFExport", @"\\" + _host + @"\NoSuchDatabase", "/File:none.xml");

            // A database that does not exist ends the run with 255.
            Assert.Equal(255, run.Item1);
            Assert.Contains("was not found", run.Item2);
        }

        [Fact]
        public void AFImport_CreatesTheTankFarm_WhoseExportImportsAndExportsTheSame()
        {
            // The PIPoint data reference is registered on this server first, because the imported
            // attributes refer to the point created next.
            Assert.Equal(0, Run("RegPlugIn", CopyDataReference("OSIsoft.AF.Asset.DataReference.PIPoint.dll"), "/y:" + _host).Item1);
            PIServer archive = new PIServers().DefaultPIServer;
            // A Float64 point named T-100.Level on the default archive server; its path must show
            // up in the export.
            archive.CreatePIPoint("T-100.Level", new Dictionary<string, object> { { PICommonPointAttributes.PointType, PIPointType.Float64 } });
            // Every \\ARCHIVE\ in Tanks.xml is replaced with that server's name, so the import
            // refers to the server that holds the point.
            File.WriteAllText(Path.Combine(_work, "tanks.xml"), File.ReadAllText(Path.Combine(Bin, "Tanks.xml")).Replace(@"\\ARCHIVE\", @"\\" + archive.Name + @"\"));

            Tuple<int, string> run = Run("AFImport", @"\\" + _host + @"\TankFarm", "/File:tanks.xml", "/ContinueOnError:No");
            // Importing the same file a second time into the existing TankFarm must also succeed
            // without errors.
            Tuple<int, string> again = Run("AFImport", @"\\" + _host + @"\TankFarm", "/File:tanks.xml", "/ContinueOnError:No");

            // Checked from a process of its own (this one keeps the server's list of databases it loaded).
            Assert.True(run.Item1 == 0 && !run.Item2.Contains("error"), run.Item2);
            Assert.True(again.Item1 == 0 && !again.Item2.Contains("error"), again.Item2);
            Assert.Equal(0, Run("AFExport", @"\\" + _host + @"\TankFarm", "/File:farm.xml").Item1);
            string farm = File.ReadAllText(Path.Combine(_work, "farm.xml"));
            // The enumeration value, the point path, the escaped <Rate>1.5</Rate> configuration
            // and V-201's value of 40 must all survive the import.
            Assert.Contains(@"<Value type=""AFEnumerationValue"">EnumerationSets[TankStatus]\Full</Value>", farm);
            Assert.Contains(@"\T-100.Level?", farm);
            Assert.Contains("&lt;Rate&gt;1.5&lt;/Rate&gt;", farm);
            // ((?!</AFElement>)[\s\S])* matches across lines but never past an </AFElement>, so
            // the Double 40 must come within V-201's own element.
            Assert.Matches(@"<AFElement ReferenceType=""Parent-Child"">\s*<Name>V-201</Name>((?!</AFElement>)[\s\S])*<Value type=""Double"">40</Value>", farm);
            // The export is imported into a new database, Copy, whose export must match once the
            // database names and the header are set aside.
            run = Run("AFImport", @"\\" + _host + @"\Copy", "/File:farm.xml", "/ContinueOnError:No");
            Assert.True(run.Item1 == 0 && !run.Item2.Contains("error"), run.Item2);
            Assert.Equal(0, Run("AFExport", @"\\" + _host + @"\Copy", "/File:copy.xml").Item1);
            Assert.Equal(Comparable(farm, "TankFarm"), Comparable(File.ReadAllText(Path.Combine(_work, "copy.xml")), "Copy"));
        }

        [Fact]
        public void AFImport_MissingFile_EndsWithMinusOne()
        {
            Tuple<int, string> run = Run("AFImport", @"\\" + _host + @"\Plant", "/File:missing.xml");

            Assert.Equal(255, run.Item1);
            // Exit code 255, and the output names the missing file.
            Assert.Contains("missing.xml", run.Item2);
        }

        [Fact]
        public void AFImport_ErrorWithNoAnswerToTheQuestion_EndsTheImportAsNo()
        {
            // The element's template does not exist, so the import meets an error.
            File.WriteAllText(Path.Combine(_work, "bad.xml"), "<AF><AFElement><Name>E1</Name><Template>NoSuchTemplate</Template></AFElement></AF>");

            // No /ContinueOnError: the question is asked, and the input is at its end.
            Tuple<int, string> run = Run("AFImport", @"\\" + _host + @"\Bad", "/File:bad.xml");

            // End of input counts as No: the import ends with 0 and no exception text, and the
            // output names the template.
            Assert.True(run.Item1 == 0 && !run.Item2.Contains("Exception"), run.Item2);
            Assert.Contains("NoSuchTemplate", run.Item2);
        }

        /// <summary>Puts a data reference plug-in built beside the tests (CliTestDR.dll of CliTestDR/ unless named) into the run folder.</summary>
        private string CopyDataReference(string dll = "CliTestDR.dll")
        {
            // The library loads a plug-in from its download folder when a copy of the same version is there
            // (every build here is 0.0.0.0): drop an earlier build's copy, so this build is downloaded.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF", "PlugIns");
            // Removes cached copies of this file name from every subfolder before the tool uploads
            // it.
            if (Directory.Exists(downloads))
            {
                foreach (string copy in Directory.GetFiles(downloads, dll, SearchOption.AllDirectories))
                    File.Delete(copy);
            }
            // File.Copy throws if the target already exists, which is why each test stages the
            // file once into its own work folder; the bare name is returned for tools running
            // there.
            File.Copy(Path.Combine(Bin, dll), Path.Combine(_work, dll));
            return dll;
        }

        [Fact]
        public void RegPlugIn_RegistersListsAndUnregistersADataReference()
        {
            string dll = CopyDataReference();

            // Registers the file on this test's server.
            Tuple<int, string> registered = Run("RegPlugIn", dll, "/pi-system:" + _host);
            Assert.True(registered.Item1 == 0, registered.Item2);
            // The output must report one plug-in registered for the file.
            Assert.Matches(@"Plug-ins registered for CliTestDR\.dll[^:]*:\s+1\.", registered.Item2);
            Assert.Contains("CliTestDR", Connect().DataReferencePlugIns.Cast<AFPlugIn>().Select(p => p.Name));
            // The listing must show CliTestDR with its Guid attribute's id in lower case.
            Assert.Matches(@"Data Reference plug-in CliTestDR\s+\(ID:\s+5b7d8b0e-3f4a-4c8b-9b57-1d2e6f0a9c31\)", Run("RegPlugIn", "/list", "/y:" + _host).Item2);

            Tuple<int, string> unregistered = Run("RegPlugIn", dll, "/unregister", "/y:" + _host);

            Assert.True(unregistered.Item1 == 0, unregistered.Item2);
            Assert.DoesNotContain("CliTestDR", Run("RegPlugIn", "/list", "/y:" + _host).Item2);
        }

        [Fact]
        public void RegPlugIn_RegistersFromARegistrationFileWithoutWhitespaceBetweenElements()
        {
            string dll = CopyDataReference();
            // The /z: run must leave CliTestDR.xml in the work folder, where the next lines read
            // it.
            Assert.Equal(0, Run("RegPlugIn", "/z:" + dll).Item1);
            string regFile = Path.Combine(_work, "CliTestDR.xml");
            // Loading and saving with DisableFormatting rewrites the file with no whitespace
            // between its elements.
            XDocument.Load(regFile).Save(regFile, SaveOptions.DisableFormatting);

            Tuple<int, string> registered = Run("RegPlugIn", "CliTestDR.xml", "/y:" + _host);

            Assert.True(registered.Item1 == 0, registered.Item2);
            Assert.Contains("CliTestDR", Connect().DataReferencePlugIns.Cast<AFPlugIn>().Select(p => p.Name));
        }

        [Fact]
        public void RegPlugIn_MissingFile_IsReported()
        {
            Tuple<int, string> run = Run("RegPlugIn", "NoSuch.dll", "/y:" + _host);

            Assert.Equal(255, run.Item1);
            // Exit code 255, and the file name as it was given.
            Assert.Contains("Unable to locate file: NoSuch.dll", run.Item2);
        }

        [Fact]
        public void AFUpdatePlugInConfigurations_ListsThenRepairsTheDataReferenceAttributes()
        {
            Assert.Equal(0, Run("RegPlugIn", CopyDataReference(), "/y:" + _host).Item1);
            PISystem system = Connect();
            AFDatabase db = system.Databases.Add("Plant");
            // The Source attribute uses the CliTestDR plug-in registered above.
            db.Elements.Add("P-101").Attributes.Add("Source").DataReferencePlugIn = system.DataReferencePlugIns["CliTestDR"];
            db.CheckIn();
            // The root \\host\Plant limits the tool to this one database.
            string root = "/Root:\\\\" + _host + "\\Plant";

            Tuple<int, string> listed = Run("AFUpdatePlugInConfigurations", root, "/List");
            Assert.Contains(@"P-101|Source", listed.Item2);
            // Only the one CliTestDR attribute is counted.
            Assert.Contains("Operations will be performed on 1 attributes", listed.Item2);
            // The repair run's exit code is not checked; the export below shows its effect.
            Run("AFUpdatePlugInConfigurations", root, "/Repair");

            Assert.Equal(0, Run("AFExport", @"\\" + _host + @"\Plant", "/File:repaired.xml").Item1);
            // CliTestDR's CreateConfig sets the string configured, so finding it in the export
            // shows that the repair ran CreateConfig.
            Assert.Contains("<ConfigString>configured</ConfigString>", File.ReadAllText(Path.Combine(_work, "repaired.xml")));
        }

        /// <summary>An export without what tells two databases and two runs apart (the header's names, ids and times).</summary>
        private static string Comparable(string xml, string database)
        {
            // Drops every line starting with <AF (the export header) and replaces the database
            // name where it appears as element text or as a path part, so >TankFarm< becomes >DB<
            // and \TankFarm\ becomes \DB\.
            return string.Join("\n", xml.Split('\n')
                .Where(line => !line.StartsWith("<AF "))
                .Select(line => line.Replace(">" + database + "<", ">DB<").Replace("\\" + database + "\\", "\\DB\\")));
        }
    }
}
