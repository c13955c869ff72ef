/*
 * Runs a local SMTP server process for mail tests, waits until it accepts connections, and lets a
 * test collect the delivered messages. The constructor writes the handler module into a fresh temp
 * folder, probes for a free loopback port and starts the server. PYTHONPATH points at that folder
 * so that the -c class name resolves. TakeMails reads and then deletes the delivered files, so
 * each call returns only mail that arrived since the last call. Dispose stops the process and
 * removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests.TELTATECMail
{
    /// <summary>
    /// Test helper: Debian's aiosmtpd (package python3-aiosmtpd) on 127.0.0.1, storing mail in a Maildir and
    /// refusing every recipient that starts with "refused".
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Returning the 550 reply from handle_RCPT rejects that recipient. Any other address is
        /// added to the envelope and accepted, and the Mailbox base stores the accepted messages.
        /// </summary>
        private const string Handler =
            "from aiosmtpd.handlers import Mailbox\n\n" +
            "class RefusingMailbox(Mailbox):\n" +
            "    async def handle_RCPT(self, server, session, envelope, address, rcpt_options):\n" +
            "        if address.startswith('refused'):\n" +
            "            return '550 5.1.1 Mailbox unavailable'\n" +
            "        envelope.rcpt_tos.append(address)\n" +
            "        return '250 OK'\n";

        private readonly Process _server;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "smtp_" + Guid.NewGuid().ToString("N"));

        public int Port { get; }

        public SmtpSink()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "refusing_mailbox.py"), Handler);
            // A free port below 10000: the settings dialog takes ports up to 9999.
            for (Port = 2525 + new Random().Next(7000); ; Port++)
            {
                try
                {
                    // Binding and releasing a listener shows the port is free; a SocketException
                    // moves on to the next port. The random start lies in 2525 to 9524.
                    var probe = new TcpListener(IPAddress.Loopback, Port);
                    probe.Start();
                    probe.Stop();
                    break;
                }
                catch (SocketException)
                {
                }
            }

            var start = new ProcessStartInfo("aiosmtpd", $"-n -l 127.0.0.1:{Port} -c refusing_mailbox.RefusingMailbox {_folder}/maildir")
            {
                UseShellExecute = false,
                WorkingDirectory = _folder
            };
            start.EnvironmentVariables["PYTHONPATH"] = _folder;
            _server = Process.Start(start);
            // Polls up to 100 times at 100 ms intervals, about 10 seconds in all. It returns on
            // the first accepted connection and otherwise throws below.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }

            throw new InvalidOperationException("aiosmtpd did not start");
        }

        public string[] TakeMails()
        {
            string folder = Path.Combine(_folder, "maildir", "new");
            // In a Maildir, finished messages land in new. That folder may not exist before the
            // first delivery, so a missing folder gives an empty array.
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            string[] mails = files.Select(File.ReadAllText).ToArray();
            foreach (string file in files)
            {
                File.Delete(file);
            }

            return mails;
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill();
            }

            _server.Dispose();
            Directory.Delete(_folder, true);
        }
    }
}
