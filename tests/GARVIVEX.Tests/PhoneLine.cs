using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GARVIVEX.Tests
{
    // The stand-ins as stubs/start.sh sets them up: the AD101 stand-in's events FIFO
    // (one for the whole run, as the stand-in reads one) and a socat pair for the serial port.
    public sealed class PhoneLine : IDisposable
    {
        /// <summary>
        /// Each test process gets its own folder, so parallel runs never share the FIFO or the port
        /// links.
        /// </summary>
        static readonly string folder = Path.Combine(Path.GetTempPath(), "garvivex-tests-" + Process.GetCurrentProcess().Id);
        static readonly string events = Path.Combine(folder, "events");
        readonly Process socat;
        readonly FileStream serial;

        static PhoneLine()
        {
            Directory.CreateDirectory(folder);
            // Made once per run, because the events reader opens this one path for the whole run.
            Run("mkfifo", events).WaitForExit();
        }

        public PhoneLine(bool device = true)
        {
            // Setting null removes the variable, which is how "no device" is signalled.
            Environment.SetEnvironmentVariable("AD101_EVENTS", device ? events : null);
            string port = Path.Combine(folder, "COM1"), end = Path.Combine(folder, "serial");
            // Old links are removed so the wait below sees only the links from this socat.
            File.Delete(port);
            File.Delete(end);
            socat = Run("socat", $"pty,raw,echo=0,link={port} pty,raw,echo=0,link={end}");
            // socat creates the links after it starts, so this polls until both exist.
            while (!File.Exists(port) || !File.Exists(end))
                Thread.Sleep(10);
            serial = new FileStream(end, FileMode.Open, FileAccess.Read);
            // Points the application at one end of the pty pair and restores the list limit so
            // every test starts at 20.
            Properties.Settings.Default.COMPort = port;
            Properties.Settings.Default.MaxListviewItems = 20;
        }

        static Process Run(string file, string arguments) =>
            Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });

        // Starts the caller list window as Program does, and gives its list.
        public ListView Start()
        {
            Form = new FormMain();
            Form.Show();
            return (ListView)Form.Controls[0];
        }

        public FormMain Form { get; private set; }

        public void Send(string line)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(line + "\n");
            // Opening a FIFO for writing blocks until a reader has it open. Each call writes one
            // newline-terminated line.
            using (var fifo = new FileStream(events, FileMode.Open, FileAccess.Write))
                fifo.Write(bytes, 0, bytes.Length);
        }

        public string Read(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            // A read can return only part of the bytes, so this loops. After 10 seconds it returns
            // what arrived, and a short result fails the comparison instead of hanging.
            Task.Run(() => { while (read < count) read += serial.Read(buffer, read, count - read); })
                .Wait(TimeSpan.FromSeconds(10));
            return Encoding.ASCII.GetString(buffer, 0, read);
        }

        // Pumps the window's messages until the list's last number is the one given, and gives the numbers.
        public static string[] NumbersUntil(ListView list, string last)
        {
            var end = DateTime.Now.AddSeconds(10);
            while ((list.Items.Count == 0 || list.Items[list.Items.Count - 1].Text != last) && DateTime.Now < end)
            {
                // The list changes only while the window's messages are pumped on this thread.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        // The tray menu that Program builds for the given window.
        public static void Click(string item, FormMain window = null)
        {
            // GetContextMenu uses the static field frm, so it must be set before the menu is
            // built. Null suits items that need no window.
            typeof(Program).GetField("frm", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, window);
            var menu = (ContextMenuStrip)typeof(Program).GetMethod("GetContextMenu", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
        }

        public void Dispose()
        {
            // Form stays null if Start was never called.
            Form?.Close();
            serial.Dispose();
            socat.Kill();
        }
    }
}
