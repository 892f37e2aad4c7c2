// Example: writes three events through LogClient, reads them back and deletes them.
// Usage: LogClientExample.exe <server>   (or set TAU_LOG_SERVER), e.g. the stand-in in stubs/LogService.
using System;
using System.Linq;
using System.Security;
using Newtonsoft.Json.Linq;
using OSIsoft.Tau.LogService.Contracts;
using OSIsoft.Tau.LogService.LogServiceClient;

public static class Program
{
    public static int Main(string[] args)
    {
        // A command-line argument takes precedence over TAU_LOG_SERVER. If both are missing or
        // empty, the program prints its usage and exits with code 2 before any client is created.
        string server = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TAU_LOG_SERVER");
        if (string.IsNullOrEmpty(server))
        {
            Console.Error.WriteLine("Usage: LogClientExample.exe <server>   (or set TAU_LOG_SERVER)");
            return 2;
        }

        // SecureString takes no managed string, so the service ID and the password are filled one
        // character at a time with AppendChar.
        SecureString serviceId = new SecureString(), password = new SecureString();
        foreach (char c in "example") serviceId.AppendChar(c);
        foreach (char c in "secret") password.AppendChar(c);
        // The read window runs from one minute before now to one minute after now. The three
        // writes below fall inside it as long as they are stamped within that minute.
        DateTime start = DateTime.UtcNow.AddMinutes(-1), end = DateTime.UtcNow.AddMinutes(1);

        using (var client = new LogClient("LogClientExample", server, "demo", serviceId, password, "namespace", "realm"))
        {
            for (int i = 1; i <= 3; i++)
            {
                var evt = new LogEvent { TenantId = "demo", Payload = new { step = i, text = "example event " + i } };
                Console.WriteLine("write " + i + ": " + (int)client.Write(evt).StatusCode);
            }

            // Each event read back must be a JObject; if one is not, Cast throws
            // InvalidCastException while ToList runs.
            var events = client.Get(start, end).Cast<JObject>().ToList();
            Console.WriteLine("read " + events.Count + " events");
            foreach (var e in events)
            {
                Console.WriteLine("  " + e["Timestamp"].Value<DateTime>().ToString("o") + " " + e["Payload"]["text"]);
                // Each event is deleted by the timestamp it came back with, so the delete targets
                // the same instant that Get reported.
                Console.WriteLine("  delete: " + (int)client.Delete(e["Timestamp"].Value<DateTime>()).StatusCode);
            }

            // This reads the same window again; it gives 0 when every delete above took effect.
            Console.WriteLine("left " + client.Get(start, end).Count() + " events");
        }
        return 0;
    }
}
