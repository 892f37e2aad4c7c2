// Starts the SMTP sink stand-in: SmtpSinkStandIn.exe [port] [folder]; defaults from SMTP_SINK_PORT
// (2525) and SMTP_SINK_DIR (./smtp-sink). Each received message is reported on a line.
using System;
using System.IO;
using System.Threading;

namespace SmtpSinkStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SMTP_SINK_PORT") ?? "2525");
            string folder = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SMTP_SINK_DIR") ?? Path.Combine(Environment.CurrentDirectory, "smtp-sink");
            using (var sink = new SmtpSink(port, folder))
            {
                sink.MessageReceived += mail => Console.WriteLine("Received from {0} to {1}: {2}", mail.From, string.Join(", ", mail.To), mail.Header("Subject"));
                Console.WriteLine("SMTP sink listening on localhost:{0}, messages in {1}", sink.Port, folder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
