// Stand-in for the planning server: the HTTP listener and the dispatch of SOAP actions.
// Usage: mono Server.exe [--port 8080] [--mail DIR] [--seed seed.xml] [--basic]
// --basic challenges for HTTP Basic credentials (any password is accepted; the user name is the
// identity). Without it requests are anonymous and the identity comes from the "UserId" header,
// else from the seed's first user.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;

namespace PlanningStandIn
{
    static class Program
    {
        static Store store;
        static string mailDir;
        static readonly Dictionary<string, MethodInfo> actions = typeof(Actions).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(m => m.ReturnType == typeof(string) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Req))
            .ToDictionary(m => m.Name, StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            int port = 8080;
            string seed = Path.Combine(exeDir, "seed.xml");
            bool basic = false;
            mailDir = Path.Combine(exeDir, "mail");
            for (int i = 0; i < args.Length; i++)
            {
                string next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value after " + args[i]);
                switch (args[i])
                {
                    case "--port": port = int.Parse(next()); break;
                    case "--mail": mailDir = Path.GetFullPath(next()); break;
                    case "--seed": seed = Path.GetFullPath(next()); break;
                    case "--basic": basic = true; break;
                    default: Console.Error.WriteLine("usage: Server.exe [--port N] [--mail DIR] [--seed FILE] [--basic]"); return 2;
                }
            }
            store = Store.Load(seed);
            Directory.CreateDirectory(mailDir);

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add($"http://localhost:{port}/");
            if (basic) listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
            listener.Start();
            Console.WriteLine($"Stand-in planning server on http://127.0.0.1:{port}/dFService/dFService.asmx (seed {seed}, mail {mailDir}, {actions.Count} actions)");
            while (true)
            {
                var ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            var sw = Stopwatch.StartNew();
            string action = "-", result;
            int status = 200;
            try
            {
                if (ctx.Request.HttpMethod != "POST" || !ctx.Request.Url.AbsolutePath.EndsWith("/dFService/dFService.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    status = 404;
                    result = "Stand-in planning server: POST SOAP 1.1 requests to /dFService/dFService.asmx";
                }
                else if (!(store.Identify(Identity(ctx)) is User user))
                {
                    status = 401;
                    result = "Unknown user " + Identity(ctx);
                }
                else
                {
                    string body;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    result = Run(user, body, out action);
                    result = Soap.Envelope(action == "-" ? "Unknown" : action, result);
                }
            }
            catch (Exception e) { status = 500; result = e.Message; }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(result);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = status == 200 ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e) { Console.WriteLine("  reply failed: " + e.Message); }
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {action} {status} {sw.ElapsedMilliseconds} ms");
        }

        static string Identity(HttpListenerContext ctx)
        {
            if (ctx.User?.Identity?.Name is string n && n != "") return n;
            return ctx.Request.Headers["UserId"] ?? "";
        }

        /// <summary>Parses one SOAP body and runs its action; every failure becomes an &lt;error&gt; result.</summary>
        static string Run(User user, string body, out string action)
        {
            action = "-";
            try
            {
                var req = Soap.Parse(body);
                action = req.Action;
                req.User = user;
                if (!actions.TryGetValue(req.Action, out var m)) return Soap.Error("Unknown action " + req.Action);
                lock (store)
                    return (string)m.Invoke(new Actions(store, mailDir), new object[] { req });
            }
            catch (TargetInvocationException e) when (e.InnerException is Fail f) { return Soap.Error(f.Message); }
            catch (TargetInvocationException e) { return Soap.Error("Stand-in server error in " + action + ": " + e.InnerException?.Message); }
            catch (Fail f) { return Soap.Error(f.Message); }
            catch (Exception e) { return Soap.Error("Stand-in server error: " + e.Message); }
        }
    }
}
