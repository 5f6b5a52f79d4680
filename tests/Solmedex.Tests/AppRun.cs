using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Solmedex.Droid;
using Solmedex.Server;

namespace Solmedex.Tests
{
    // One run of the app as a user has it: the server stand-in on a free loopback port with the tests'
    // data, and the phone stand-in with fresh settings pointed at it.
    public sealed class AppRun : IDisposable
    {
        public RunningServer Server { get; }
        public Phone Phone { get; }
        readonly string folder;

        public AppRun(Action<AppRun> arrange = null, Action<string> settings = null)
        {
            Server = ServerHost.StartAsync("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json")).GetAwaiter().GetResult();
            arrange?.Invoke(this);
            folder = Path.Combine(Path.GetTempPath(), "solmedex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var settingsFile = Path.Combine(folder, "settings.json");
            settings?.Invoke(settingsFile);
            Phone = Phone.Start(Server.Url, settingsFile);
        }

        public string Do(string command) => Phone.Do(command);

        public string Login(string user, string password = "123")
        {
            Do("menu ورود");
            Do("type EntryNCode " + user);
            Do("type EntryPassword " + password);
            return Do("tap ورود");
        }

        // The phone as the README starts it, in a process of its own, given these commands: what it
        // printed, if the app ended it within a minute while its standard input stayed open, else null.
        public string EndsAfter(params string[] commands)
        {
            var output = new StringBuilder();
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, StandardInputEncoding = new UTF8Encoding(false) };
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Phone.dll"), "--server", Server.Url, "--settings", Path.Combine(folder, "process", "settings.json") })
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            foreach (var command in commands)
                process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            if (!process.WaitForExit(60000))
            {
                process.Kill(true);
                return null;
            }
            process.WaitForExit();
            lock (output)
                return output.ToString();
        }

        // Each request whose path ends with endpoint fails with status (-1: the connection drops) until Server.Fault is cleared.
        public void Fail(string endpoint, int status) =>
            Server.Fault = request => request.Path.Value.EndsWith(endpoint) ? status : 0;

        public JsonArray Table(string name) => Server.Tables[name];

        public JsonObject Row(string table, Func<JsonObject, bool> where) =>
            Table(table).OfType<JsonObject>().First(where);

        public void Add(string table, string json)
        {
            lock (Server.Sync)
                Table(table).Add(JsonNode.Parse(json));
        }

        public void Dispose()
        {
            Phone.Dispose();
            Server.StopAsync().GetAwaiter().GetResult();
            Directory.Delete(folder, true);
        }
    }
}
