// Stand-in for Excel and the VSTO loader, not Excel: the entry point of ExcelHost.exe.
//   ExcelHost.exe [workbook-path] [--screenshot PATH]
// starts the host (the add-in loaded as VSTO loads it), opens the workbook if one is given, and shows
// the window; with --screenshot it saves a PNG of the window shortly after start-up and exits.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ExcelHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string workbook = null, screenshot = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--screenshot" && i + 1 < args.Length) screenshot = args[++i];
                else if (args[i].StartsWith("--")) { Console.Error.WriteLine("usage: ExcelHost.exe [workbook-path] [--screenshot PATH]"); return 2; }
                else workbook = args[i];
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Host host;
            try { host = Host.Start(false, workbook); }
            catch (Exception e) { Console.Error.WriteLine("ExcelHost: start-up failed: " + e); return 1; }
            Application.ThreadException += (s, e) => host.ShowError(e.Exception);
            if (screenshot != null)
            {
                var timer = new Timer { Interval = 1500 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    host.RefreshView();
                    var form = host.MainForm;
                    using (var bmp = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
                    {
                        Draw(form, bmp, Point.Empty, true);
                        bmp.Save(screenshot, ImageFormat.Png);
                    }
                    Console.WriteLine("ExcelHost: screenshot saved to " + screenshot);
                    form.Close();
                };
                host.MainForm.Shown += (s, e) => timer.Start();
            }
            Application.Run(host.MainForm);
            host.Stop();
            return 0;
        }

        // DrawToBitmap control by control (Mono's draws a control without its children), back to front.
        static void Draw(Control c, Bitmap bmp, Point at, bool clientOnly)
        {
            if (!clientOnly) c.DrawToBitmap(bmp, new Rectangle(at, c.Size));
            for (int i = c.Controls.Count - 1; i >= 0; i--)
            {
                var child = c.Controls[i];
                if (child.Visible) Draw(child, bmp, new Point(at.X + child.Left, at.Y + child.Top), false);
            }
        }
    }
}
