// Stand-in for the message subsystem's converter (pimsgss.exe): converts a message log file to XML,
// the one use 055 makes of it:
//   pimsgss -if <log file> -mc <max count> -st <start> -fx -oa -of <xml file>
// The log file here is text, one message a line, fields separated by tabs:
//   time (ISO 8601, UTC)  severity  id  program  message  [source1  source2  source3  priority  category
//   process id  process host  process OS user  process PI user  originating host  originating OS user
//   originating PI user]
// -st 0 starts at the first message, otherwise at the given time; -fx (XML) is the only output form and
// -oa (all fields) is what it always writes. Output: <PIMessages><Message ID=.. Time=.. ...>text</Message>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

[assembly: AssemblyFileVersion("3.4.380.12")]
[assembly: AssemblyVersion("3.4.380.12")]

static class Program
{
    static readonly string[] Fields =
    {
        "Time", "Severity", "ID", "Program", null, "Source1", "Source2", "Source3", "Priority", "Category",
        "ProcessID", "ProcessHost", "ProcessOSUser", "ProcessPIUser", "OriginatingHost", "OriginatingOSUser",
        "OriginatingPIUser",
    };

    static int Main(string[] args)
    {
        Dictionary<string, string> options = new Dictionary<string, string>();
        for (int i = 0; i < args.Length; i++)
        {
            bool hasValue = i + 1 < args.Length && !args[i + 1].StartsWith("-", StringComparison.Ordinal);
            options[args[i]] = hasValue ? args[++i] : "";
        }
        string input, output;
        if (!options.TryGetValue("-if", out input) || !options.TryGetValue("-of", out output) || !options.ContainsKey("-fx"))
        {
            Console.Error.WriteLine("usage: pimsgss -if <log file> -of <xml file> -fx [-mc <count>] [-st <start>] [-oa]");
            return 1;
        }
        string value;
        long max = options.TryGetValue("-mc", out value) ? long.Parse(value, CultureInfo.InvariantCulture) : long.MaxValue;
        DateTime start = DateTime.MinValue;
        if (options.TryGetValue("-st", out value) && value != "0")
            start = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

        XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
        using (XmlWriter writer = XmlWriter.Create(output, settings))
        {
            writer.WriteStartElement("PIMessages");
            long count = 0;
            foreach (string line in File.ReadLines(input))
            {
                if (count >= max)
                    break;
                if (line.Trim().Length == 0)
                    continue;
                string[] parts = line.Split('\t');
                DateTime time = DateTime.Parse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                if (time < start)
                    continue;
                writer.WriteStartElement("Message");
                writer.WriteAttributeString("Time", time.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
                for (int f = 1; f < Fields.Length && f < parts.Length; f++)
                {
                    if (Fields[f] != null && parts[f].Length > 0)
                        writer.WriteAttributeString(Fields[f], parts[f]);
                }
                if (parts.Length > 4)
                    writer.WriteString(parts[4]);
                writer.WriteEndElement();
                count++;
            }
            writer.WriteEndElement();
        }
        return 0;
    }
}
