// The institute's web server, a plain stand-in for the back end this project does not rebuild: its web
// API (/Token, /api/...) and its web side (/Files, /Apps/Upload, the PDFs, the gateway page, the help page)
// on one address, answered from JSON tables loaded from a data file. Writes change memory only.
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 --data stubs/Server/data.json
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.WebUtilities;

namespace Solmedex.Server;

public static class Program
{
    public static async Task Main(string[] args)
    {
        string Arg(string name, string dflt) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? dflt;
        var server = await ServerHost.StartAsync(Arg("--urls", "http://127.0.0.1:5080"), Arg("--data", "data.json"));
        Console.WriteLine("Solmedex server stand-in listening on " + server.Url);
        await server.WaitForShutdownAsync();
        await server.StopAsync();
    }
}

public static class ServerHost
{
    /// <summary>Starts the stand-in on url (port 0 picks a free one) with the tables of dataPath.</summary>
    public static async Task<RunningServer> StartAsync(string url, string dataPath)
    {
        var files = Path.Combine(Path.GetTempPath(), "solmedex-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(files);
        var db = new Db(dataPath, files);
        Web.Placeholders(db);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        var routes = Routes.All().ToDictionary(r => r.Verb + " " + r.Path.ToLowerInvariant());
        var tokens = new Dictionary<string, JsonObject>();
        app.Run(http => Dispatch(http, db, routes, tokens));
        await app.StartAsync();
        return new RunningServer(app, db, app.Urls.First());
    }

    static async Task Dispatch(HttpContext http, Db db, Dictionary<string, Route> routes, Dictionary<string, JsonObject> tokens)
    {
        var req = http.Request;
        var path = req.Path.Value ?? "/";
        if (db.Fault?.Invoke(req) is int fault and not 0)
        {
            if (fault < 0) http.Abort();
            else await Results.Text(fault + " " + ReasonPhrases.GetReasonPhrase(fault), statusCode: fault).ExecuteAsync(http);
            return;
        }
        if (await Web.Serve(http, db)) return;
        string text;
        using (var reader = new StreamReader(req.Body, Encoding.UTF8)) text = await reader.ReadToEndAsync();
        object? answer;
        lock (db)
        {
            if (req.Method == "POST" && path.Equals("/Token", StringComparison.OrdinalIgnoreCase))
                answer = Token(db, QueryHelpers.ParseQuery(text), tokens);
            else if (!routes.TryGetValue(req.Method + " " + path.ToLowerInvariant(), out var route))
                answer = Results.Text("No such endpoint: " + req.Method + " " + path, statusCode: 404);
            else
            {
                var bearer = req.Headers.Authorization.ToString();
                tokens.TryGetValue(bearer.StartsWith("Bearer ") ? bearer[7..] : "", out var user);
                JsonNode? body = null;
                try { body = text.TrimStart().StartsWith('{') || text.TrimStart().StartsWith('[') ? JsonNode.Parse(text) : null; } catch { }
                if (user == null && !route.Open) answer = Results.Text("401 Unauthorized", statusCode: 401);
                else
                    try { answer = route.Run(new Ctx { Http = http, Db = db, Body = body, User = user }); }
                    catch (Exception ex) { answer = Results.Text(ex.Message, statusCode: 500); }
            }
        }
        switch (answer)
        {
            case IResult result: await result.ExecuteAsync(http); break;
            case string s: await Results.Text(s, "text/plain", Encoding.UTF8).ExecuteAsync(http); break;
            default: await Results.Text(answer is JsonNode n ? n.ToJsonString(Db.Json) : "null", "application/json", Encoding.UTF8).ExecuteAsync(http); break;
        }
    }

    // POST /Token (form username, password, grant_type): a bearer token for a user of the Users table.
    static object Token(Db db, Dictionary<string, Microsoft.Extensions.Primitives.StringValues> form, Dictionary<string, JsonObject> tokens)
    {
        var user = db.Row("Users", "username", form.GetValueOrDefault("username").ToString());
        if (user == null || Db.Text(user["password"]) != form.GetValueOrDefault("password").ToString())
            return Results.Text("{\"error\":\"invalid_grant\",\"error_description\":\"The user name or password is incorrect.\"}", "application/json", statusCode: 400);
        var token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        tokens[token] = user;
        var now = DateTime.UtcNow;
        return new JsonObject
        {
            ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = 1209599,
            ["userName"] = Db.Text(user["username"]), ["User_ID"] = Db.Text(user["User_ID"]),
            ["Customer_ID"] = Db.Num(user["Customer_ID"]), ["roles"] = user["roles"]?.ToJsonString() ?? "[]",
            [".issued"] = Db.Iso(now) + "Z", [".expires"] = Db.Iso(now.AddDays(14)) + "Z",
        };
    }
}

/// <summary>The stand-in while it runs: its address and its tables, which code among the tests may read and change.</summary>
public sealed class RunningServer(WebApplication app, Db db, string url)
{
    public string Url { get; } = url;
    public Dictionary<string, JsonArray> Tables => db.Tables;
    public JsonObject Values => db.Values;
    /// <summary>Hold this while touching the tables from outside the server.</summary>
    public object Sync => db;
    public string FilesFolder => db.Files;
    /// <summary>Answers each request for which this gives a status (401, 500, ...) with that status alone, as an expired token or a failing back end would; -1 drops the connection, as a lost network does.</summary>
    public Func<HttpRequest, int>? Fault { get => db.Fault; set => db.Fault = value; }

    /// <summary>Ends when the process is told to stop (Ctrl+C, SIGTERM).</summary>
    public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

    public async Task StopAsync()
    {
        await app.StopAsync();
        await app.DisposeAsync();
        try { Directory.Delete(db.Files, true); } catch (IOException) { }
    }
}

/// <summary>The web side: stored files, uploads, the registration PDF, the bank gateway page, the help page.</summary>
public static class Web
{
    static readonly FileExtensionContentTypeProvider Types = new();
    static readonly System.Text.RegularExpressions.Regex FileName = new(@"^[\w\-. ]+\.(pdf|jpg|jpeg|png|gif|mp3|mp4|txt|docx?|zip|apk)$",
        System.Text.RegularExpressions.RegexOptions.IgnoreCase);

    public static string MimeOf(string name) => Types.TryGetContentType(name, out var t) ? t : "application/octet-stream";

    /// <summary>The files the rows name: small placeholders, so that every link the app opens answers.</summary>
    public static void Placeholders(Db db)
    {
        void Walk(JsonNode? n)
        {
            if (n is JsonObject o) foreach (var (_, v) in o) Walk(v);
            else if (n is JsonArray a) foreach (var v in a) Walk(v);
            else if (Db.Text(n) is var s && FileName.IsMatch(s) && !File.Exists(Path.Combine(db.Files, s)))
                File.WriteAllBytes(Path.Combine(db.Files, s), s.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? Pdf(s) : Encoding.UTF8.GetBytes(s));
        }
        foreach (var t in db.Tables.Values) Walk(t);
        Walk(db.Values);
    }

    public static async Task<bool> Serve(HttpContext http, Db db)
    {
        var req = http.Request;
        var path = req.Path.Value ?? "";
        if (req.Method == "GET" && path.StartsWith("/Files/", StringComparison.OrdinalIgnoreCase))
        {
            var file = Path.Combine(db.Files, Path.GetFileName(Uri.UnescapeDataString(path[7..])));
            await (File.Exists(file) ? Results.File(file, MimeOf(file)) : Results.NotFound()).ExecuteAsync(http);
        }
        else if (req.Method == "POST" && path.Equals("/Apps/Upload", StringComparison.OrdinalIgnoreCase))
        {
            var form = await req.ReadFormAsync();
            var upload = form.Files.GetFile("file") ?? form.Files.FirstOrDefault();
            if (upload == null) { await Results.Text("", statusCode: 400).ExecuteAsync(http); return true; }
            var name = Guid.NewGuid().ToString("N") + Path.GetExtension(upload.FileName.Trim('"'));
            await using (var stream = File.Create(Path.Combine(db.Files, name))) await upload.CopyToAsync(stream);
            await Results.Text(name).ExecuteAsync(http);
        }
        else if (req.Method == "GET" && path.StartsWith("/SStimul/RegistrationPDF/", StringComparison.OrdinalIgnoreCase))
        {
            var id = path[25..];
            JsonObject? reg;
            lock (db) reg = db.Row("Registration", "Registration_ID", id);
            await (reg == null ? Results.NotFound()
                : Results.File(Pdf("Registration " + id + " - class " + Db.Text(reg["Registration_Class_Ref"])), "application/pdf", "Registration" + id + ".pdf")).ExecuteAsync(http);
        }
        else if (req.Method == "GET" && path.Equals("/Apps/Gateway", StringComparison.OrdinalIgnoreCase))
            // The bank gateway is a billing service: its stand-in never takes a payment.
            await Html("درگاه پرداخت", "پرداخت انجام نشد. شماره سفارش: " + System.Net.WebUtility.HtmlEncode(req.Query["OrderID"].ToString())).ExecuteAsync(http);
        else if (req.Method == "GET" && path.Equals("/Help/App/index.html", StringComparison.OrdinalIgnoreCase))
            await Html("راهنمای نرم افزار", "برای ورود، کد ملی و رمز خود را وارد نمایید. کلاس ها، تکالیف، پرداخت ها و پیام ها از منوی کناری در دسترس هستند.").ExecuteAsync(http);
        else return false;
        return true;
    }

    static IResult Html(string title, string text) => Results.Content(
        $"<!DOCTYPE html><html dir=\"rtl\" lang=\"fa\"><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1><p>{text}</p></body></html>",
        "text/html", Encoding.UTF8);

    /// <summary>A one-page PDF showing one line of ASCII text.</summary>
    public static byte[] Pdf(string line)
    {
        var text = new string(line.Select(ch => ch < 128 && ch != '(' && ch != ')' && ch != '\\' ? ch : '?').ToArray());
        var stream = $"BT /F1 14 Tf 50 780 Td ({text}) Tj ET";
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {stream.Length} >>\nstream\n{stream}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        ];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++) { offsets.Add(pdf.Length); pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n"); }
        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:0000000000} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
