using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace pelroNix.Tests
{
    /// <summary>
    /// Starts the server stand-in on a free port and the host stand-in with the add-in on one UI
    /// thread, logs on silently as a macro does, and runs each test's steps on that thread.
    /// </summary>
    public sealed class HostFixture : IDisposable
    {
        public readonly string ServerUrl, MailFolder;
        public ExcelHost.Host Host;
        readonly Process server;
        readonly Thread ui;
        readonly AutoResetEvent ready = new AutoResetEvent(false);
        Control invoker;

        public HostFixture()
        {
            int port = FreePort();
            MailFolder = Path.Combine(Path.GetTempPath(), "pelroNix-mail-" + port);
            server = StartServer(port, MailFolder);
            ServerUrl = "http://127.0.0.1:" + port;

            // The worksheet-function add-in is registered with Excel, as after the first start.
            using (var options = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\16.0\Excel\Options"))
                options.SetValue("OPEN", "/A \"pelroNix.DFXFunctions\"");

            ui = new Thread(() =>
            {
                Host = ExcelHost.Host.Start(false);
                invoker = Host.MainForm;
                invoker.CreateControl();
                var handle = invoker.Handle;
                var watcher = new System.Windows.Forms.Timer { Interval = 150 };
                watcher.Tick += (s, e) => AnswerDialogs();
                watcher.Start();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            if (!ready.WaitOne(60000)) throw new TimeoutException("the host did not start");
        }

        /// <summary>Texts of the message boxes the add-in showed; the fixture answers and closes them.</summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>Answers for the next message boxes; with none left a box gets Yes, or OK.</summary>
        public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        readonly Queue<Action<Form>> dialogHandlers = new Queue<Action<Form>>();
        readonly HashSet<Form> seen = new HashSet<Form>();

        /// <summary>The next dialog (not a message box) the add-in opens is handed to handler, as a user would fill it in.</summary>
        public void OnNextDialog(Action<Form> handler) => dialogHandlers.Enqueue(handler);

        void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // The progress form closes itself when its work is done.
                if (form == Host.MainForm || form is frmProcessAction || !form.Visible || !seen.Add(form)) continue;
                var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(form));
                    var buttons = (MessageBoxButtons)form.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    form.DialogResult = Answers.Count > 0 ? Answers.Dequeue()
                        : buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
                }
                else if (dialogHandlers.Count > 0) dialogHandlers.Dequeue()(form);
                else { Messages.Add("unexpected dialog " + form.GetType().Name + ": " + form.Text); form.DialogResult = DialogResult.Cancel; form.Close(); }
            }
        }

        /// <summary>Runs steps on the UI thread, as a click would, and gives back their result.</summary>
        public T Run<T>(Func<T> steps, int seconds = 60)
        {
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEvent(false);
            invoker.BeginInvoke(new Action(() =>
            {
                try { result = steps(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }));
            if (!done.WaitOne(seconds * 1000)) throw new TimeoutException("the steps did not finish; open windows: " + OpenWindows());
            if (error != null) throw new Exception(error.Message, error);
            return result;
        }

        public void Run(Action steps, int seconds = 60) => Run<object>(() => { steps(); return null; }, seconds);

        /// <summary>Logs on silently through the add-in's automation object (COMAddIns("pelroNix").Object).</summary>
        public string Logon() => Run(() =>
        {
            object key = "pelroNix";
            dynamic api = Host.Application.COMAddIns.Item(ref key).Object;
            return (string)api.DF_Logon(ServerUrl, "alice", "", "Windows", false);
        });

        // The titles and texts of the open windows, e.g. a message box a step is waiting on.
        static string OpenWindows()
        {
            var texts = new System.Collections.Generic.List<string>();
            foreach (Form form in Application.OpenForms)
            {
                string text = form.Text;
                foreach (Control c in form.Controls) { if (c is Label || c is TextBox) text += " | " + c.Text; }
                var message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (message != null) text += " | " + message.GetValue(form);
                texts.Add("[" + form.GetType().Name + ": " + text + "]");
            }
            return string.Join(" ", texts);
        }

        /// <summary>Starts a server stand-in on port with the seed beside the tests (extra: e.g. "--basic") and waits for it.</summary>
        public static Process StartServer(int port, string mail, string extra = "")
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var server = Process.Start(new ProcessStartInfo(Type.GetType("Mono.Runtime") != null ? "mono" : Path.Combine(dir, "Server.exe"),
                (Type.GetType("Mono.Runtime") != null ? "\"" + Path.Combine(dir, "Server.exe") + "\" " : "") + "--port " + port + " --mail \"" + mail + "\" --seed \"" + Path.Combine(dir, "seed.xml") + "\" " + extra)
            { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true });
            server.OutputDataReceived += (s, e) => { if (e.Data != null) File.AppendAllText(Path.Combine(Path.GetTempPath(), "pelroNix-server.log"), e.Data + "\n"); };
            server.BeginOutputReadLine();
            WaitForServer(port);
            return server;
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void WaitForServer(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try { using (var c = new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("the server stand-in did not start");
        }

        public void Dispose()
        {
            try { Run(() => Host.Stop(), 10); } catch { }
            try { if (!server.HasExited) server.Kill(); } catch { }
        }
    }

    [CollectionDefinition("host")]
    public sealed class HostCollection : ICollectionFixture<HostFixture> { }
}
