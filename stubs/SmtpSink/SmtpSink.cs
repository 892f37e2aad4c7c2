// Stand-in for a mail server: a minimal SMTP server on this machine (HELO/EHLO, AUTH LOGIN/PLAIN,
// MAIL, RCPT, DATA, RSET, NOOP, QUIT) that accepts every message and keeps it, in memory and as an
// .eml file in its folder. Messages are not relayed anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpSinkStandIn
{
    public sealed class ReceivedMail
    {
        public string From { get; internal set; }
        public IReadOnlyList<string> To { get; internal set; }
        public string UserName { get; internal set; }
        public string Data { get; internal set; }

        /// <summary>
        /// The value of a header of the message, such as "Subject".
        /// </summary>
        public string Header(string name)
        {
            // Continuation lines of a folded header are not joined, so only the text on the
            // header's first line is returned.
            foreach (string line in Data.Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.Length == 0)
                    break;
                if (line.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))
                    return line.Substring(name.Length + 1).Trim();
            }
            return null;
        }
    }

    public sealed class SmtpSink : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _folder;
        private readonly List<ReceivedMail> _messages = new List<ReceivedMail>();
        private readonly Thread _thread;

        /// <summary>
        /// Listens on the port (0 picks a free one) of this machine's loopback address; messages
        /// are also written to folder when one is given.
        /// </summary>
        public SmtpSink(int port, string folder)
        {
            _folder = folder;
            if (!string.IsNullOrEmpty(_folder))
                Directory.CreateDirectory(_folder);
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _thread = new Thread(Accept) { IsBackground = true, Name = "SMTP sink" };
            _thread.Start();
        }

        public int Port { get; }

        public event Action<ReceivedMail> MessageReceived;

        public IReadOnlyList<ReceivedMail> Messages
        {
            get { lock (_messages) return _messages.ToArray(); }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 localhost SMTP sink ready");
                string from = null, user = null;
                var to = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    // No command order is enforced: MAIL, RCPT and DATA are accepted without a
                    // greeting, sender or recipient, where an SMTP server answers such steps with
                    // 503.
                    switch (verb)
                    {
                        case "EHLO":
                            writer.WriteLine("250-localhost");
                            writer.WriteLine("250-AUTH LOGIN PLAIN");
                            writer.WriteLine("250 OK");
                            break;
                        case "HELO":
                            writer.WriteLine("250 localhost");
                            break;
                        case "AUTH":
                            user = Authenticate(line, reader, writer);
                            break;
                        case "MAIL":
                            from = Address(line);
                            to.Clear();
                            writer.WriteLine("250 OK");
                            break;
                        case "RCPT":
                            to.Add(Address(line));
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var data = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            Store(new ReceivedMail { From = from, To = to.ToArray(), UserName = user, Data = data.ToString() });
                            writer.WriteLine("250 OK message accepted");
                            break;
                        case "RSET":
                            from = null;
                            to.Clear();
                            writer.WriteLine("250 OK");
                            break;
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        private static string Authenticate(string line, StreamReader reader, StreamWriter writer)
        {
            string[] parts = line.Split(' ');
            string user;
            // Credentials are never checked, so any user name and password get 235, and any
            // mechanism other than PLAIN is handled as LOGIN.
            if (parts.Length > 1 && parts[1].Equals("PLAIN", StringComparison.OrdinalIgnoreCase))
            {
                string credentials = parts.Length > 2 ? parts[2] : Prompt(writer, reader, "");
                user = Encoding.UTF8.GetString(Convert.FromBase64String(credentials)).Split('\0')[1];
            }
            else
            {
                user = Encoding.UTF8.GetString(Convert.FromBase64String(Prompt(writer, reader, "VXNlcm5hbWU6")));
                Prompt(writer, reader, "UGFzc3dvcmQ6");
            }
            writer.WriteLine("235 Authentication successful");
            return user;
        }

        private static string Prompt(StreamWriter writer, StreamReader reader, string challenge)
        {
            writer.WriteLine("334 " + challenge);
            return reader.ReadLine();
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        private void Store(ReceivedMail mail)
        {
            int count;
            lock (_messages)
            {
                _messages.Add(mail);
                count = _messages.Count;
            }
            if (!string.IsNullOrEmpty(_folder))
                File.WriteAllText(Path.Combine(_folder, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + count + ".eml"), mail.Data);
            MessageReceived?.Invoke(mail);
        }
    }
}
