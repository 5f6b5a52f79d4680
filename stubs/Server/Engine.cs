// The institute's web server, a plain stand-in: the tables in memory and the small engine that answers a
// route-table line (Routes.cs) by reading or changing them. Rows are JSON objects named as the app's models
// name their fields; nothing here is the institute's own code.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Solmedex.Server;

public enum Form { List, One, Count, Exists, Sum, Cell, Value, Insert, Update, Save, Delete, Set, Batch }

/// <summary>The tables (name → rows) and the values, loaded from the data file.</summary>
public sealed class Db
{
    public Dictionary<string, JsonArray> Tables { get; } = new(StringComparer.OrdinalIgnoreCase);
    public JsonObject Values { get; private set; } = new();
    public string Files { get; }
    /// <summary>Set by code among the tests: the status a request is answered with instead of its route (0: none, -1: the connection drops).</summary>
    public Func<HttpRequest, int>? Fault { get; set; }

    // Key columns that do not follow "<table without prefix>_ID".
    static readonly Dictionary<string, string> Keys = new(StringComparer.OrdinalIgnoreCase)
    {
        ["FreeExamDetails"] = "FreeExamDtl_ID", ["Credits"] = "Credit_ID", ["CashPaymentCredit"] = "Payment_ID",
    };

    public Db(string dataPath, string files)
    {
        Files = files;
        var root = Resolve(JsonNode.Parse(File.ReadAllText(dataPath)))!.AsObject();
        foreach (var (name, node) in root)
            if (name == "Values") Values = node!.AsObject();
            else Tables[name] = node!.AsArray();
        foreach (var rows in Tables.Values)
            foreach (var row in rows) Prepare(row!.AsObject());
    }

    public JsonArray T(string name) => Tables.TryGetValue(name, out var t) ? t : Tables[name] = new JsonArray();

    public static string Key(string table) =>
        Keys.TryGetValue(table, out var k) ? k : Regex.Replace(table, "^(Edu|Pub|Req|Csh|App|Por|Adv)_", "") + "_ID";

    public long NextId(string table) => T(table).Select(r => (long)Num(r?[Key(table)])).DefaultIfEmpty(0).Max() + 1;

    public JsonObject? Row(string table, string column, string value) =>
        T(table).FirstOrDefault(r => Eq(r?[column], value))?.AsObject();

    public JsonObject Add(string table, JsonObject row)
    {
        row[Key(table)] = NextId(table);
        Prepare(row);
        T(table).Add(row);
        return row;
    }

    // Columns the back end fills in itself: Persian dates beside dates (unset dates, year 1, have none), a file's MIME type beside its path.
    public static void Prepare(JsonObject row)
    {
        foreach (var (name, value) in row.ToList())
        {
            var d = Regex.Match(name, @"^(\w+?_)(\w*Date)$");
            if (d.Success && !name.Contains("_Fa") && Date(value) is DateTime date && date >= new PersianCalendar().MinSupportedDateTime)
                row[d.Groups[1].Value + "Fa" + d.Groups[2].Value] = PersianDate(date);
            if (name.EndsWith("Path") && Text(value) != "")
            {
                var mime = name[..(name.IndexOf('_') + 1)] + "MimeType";
                if (Text(row[mime]) == "") row[mime] = Web.MimeOf(Text(value));
            }
        }
    }

    // "$today", "$today+7", "$today-1 08:30", "$now" in the data file stand for dates relative to the day the server starts.
    static JsonNode? Resolve(JsonNode? node)
    {
        if (node is JsonObject o)
            foreach (var (k, v) in o.ToList()) { if (Tokened(v)) o[k] = Token(Text(v)); else Resolve(v); }
        else if (node is JsonArray a)
            for (int i = 0; i < a.Count; i++) { if (Tokened(a[i])) a[i] = Token(Text(a[i])); else Resolve(a[i]); }
        return node;
    }

    static bool Tokened(JsonNode? n) => n?.GetValueKind() == JsonValueKind.String && Text(n).StartsWith("$");

    public static JsonNode? Token(string s)
    {
        if (s == "$now") return Iso(DateTime.Now);
        var m = Regex.Match(s, @"^\$today([+-]\d+)?(?: (\d\d):(\d\d))?$");
        if (!m.Success) return s;
        var day = DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0);
        return Iso(m.Groups[2].Success ? day.AddHours(int.Parse(m.Groups[2].Value)).AddMinutes(int.Parse(m.Groups[3].Value)) : day);
    }

    // ----- values -----
    public static JsonSerializerOptions Json { get; } = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static string Iso(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

    public static string PersianDate(DateTime d)
    {
        var pc = new PersianCalendar();
        return $"{pc.GetYear(d):0000}/{pc.GetMonth(d):00}/{pc.GetDayOfMonth(d):00}";
    }

    public static string Text(JsonNode? n) => n?.GetValueKind() switch
    {
        null => "", JsonValueKind.String => n.GetValue<string>(), JsonValueKind.True => "true", JsonValueKind.False => "false",
        _ => n.ToJsonString(Json),
    };

    public static decimal Num(JsonNode? n) =>
        decimal.TryParse(Text(n), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

    public static bool Bool(JsonNode? n) => n?.GetValueKind() == JsonValueKind.True || Text(n) == "1";

    public static DateTime? Date(JsonNode? n) =>
        n?.GetValueKind() == JsonValueKind.String && Regex.IsMatch(Text(n), @"^\d{4}-\d\d-\d\d") &&
        DateTime.TryParse(Text(n), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    public static string Day(DateTime d) => d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

    /// <summary>Whether a cell equals a query value (numbers by value, "1"/"true" for true, text ignoring case).</summary>
    public static bool Eq(JsonNode? n, string v)
    {
        if (n == null) return v == "" || v.Equals("null", StringComparison.OrdinalIgnoreCase);
        switch (n.GetValueKind())
        {
            case JsonValueKind.True: case JsonValueKind.False:
                bool t = v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
                return (t || v == "0" || v.Equals("false", StringComparison.OrdinalIgnoreCase)) && t == Bool(n);
            case JsonValueKind.Number:
                return decimal.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && d == Num(n);
            default:
                return v == "$today" ? Date(n) is DateTime day && day.Date == DateTime.Today
                    : string.Equals(Text(n), v, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A query text as a cell, typed like the sample cell of the same column (bool, number or text).</summary>
    public static JsonNode? FromText(string v, JsonNode? sample)
    {
        var kind = sample?.GetValueKind();
        bool isNum = decimal.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d);
        if (v.StartsWith("$")) return Token(v);
        if (kind is JsonValueKind.True or JsonValueKind.False || (sample == null && v is "true" or "false"))
            return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
        if (isNum && (kind == JsonValueKind.Number || sample == null)) return d;
        return v;
    }
}

/// <summary>One request: its query, its JSON body and the user its bearer token belongs to.</summary>
public sealed class Ctx
{
    public required HttpContext Http { get; init; }
    public required Db Db { get; init; }
    public JsonNode? Body { get; init; }
    public JsonObject? User { get; init; }

    /// <summary>A query parameter, else a field of the JSON body, else "".</summary>
    public string Q(string name)
    {
        if (Http.Request.Query.TryGetValue(name, out var v)) return v.ToString();
        if (Body is JsonObject o)
            foreach (var (k, n) in o)
                if (k.Equals(name, StringComparison.OrdinalIgnoreCase)) return Db.Text(n);
        return "";
    }

    public decimal N(string name) => decimal.TryParse(Q(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
}

/// <summary>
/// A route-table line. Specs: "q>Col" filters Col by query q ("", "0", "-1", "null", "false" mean all);
/// "q=Col" filters strictly ("/v" adds a value meaning all); "q>Col@T.K.V" filters Col by the V of the
/// rows of T whose K is q; "q>=Col" / "q<=Col" bound a date; "q~A,B" searches text; "Col:=v" is a fixed
/// filter on reads and a fixed value on writes; "q->Col" writes q (query or body field) into Col;
/// "+T.Ref.Key" adds the columns of T's row whose Key is Ref; "*T.Col" deletes T's rows pointing at a
/// deleted row; "^Col" sorts newest first; "=>x" is the answer of a write (id, 1, a message) or the
/// column of a Cell or Sum.
/// </summary>
public sealed class Route
{
    static readonly Regex Spec = new(@"^(\w*)(>=|<=|->|:=|>|=|~)(.*)$");

    public required string Verb { get; init; }
    public required string Path { get; init; }
    public string Table { get; init; } = "";
    public Form Form { get; init; }
    public string[] Specs { get; init; } = [];
    public bool Open { get; init; }
    public Func<Ctx, object?>? Special { get; init; }
    public Action<Ctx, JsonObject>? Fill { get; private set; }

    /// <summary>Fills computed columns into each row read, or follows each row written.</summary>
    public Route Then(Action<Ctx, JsonObject> fill) { Fill = fill; return this; }

    string Answer(string dflt) => Specs.FirstOrDefault(s => s.StartsWith("=>"))?[2..] ?? dflt;

    IEnumerable<(string Q, string Op, string Col)> Parts() =>
        from s in Specs where !s.StartsWith("=>") && !"+*^".Contains(s[0])
        let m = Spec.Match(s) select (m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);

    /// <summary>The rows the filters select; applied tells whether any filter took part.</summary>
    public List<JsonObject> Select(Ctx c, out bool applied)
    {
        IEnumerable<JsonObject> rows = c.Db.T(Table).Select(r => r!.AsObject());
        applied = false;
        foreach (var (q, op, spec) in Parts())
        {
            if (op == "->" || (op == ":=" && Form is Form.Insert or Form.Set or Form.Update or Form.Save)) continue;
            var v = op == ":=" ? spec : c.Q(q);
            var col = op == ":=" ? q : spec.Split('@', '/')[0];
            var all = op == "=" ? new[] { "", "null" }.Concat(spec.Contains('/') ? [spec.Split('/')[1]] : Array.Empty<string>())
                : ["", "0", "-1", "null", "false", "undefined"];
            if (op != ":=" && all.Contains(v, StringComparer.OrdinalIgnoreCase)) continue;
            applied = true;
            Func<JsonObject, bool> match;
            if (op == "~")
                match = r => spec.Split(',').Any(k => Db.Text(r[k]).Contains(v, StringComparison.OrdinalIgnoreCase));
            else if (op is ">=" or "<=")
            {
                var day = v.Length >= 8 ? v[..8] : v;
                match = r => Db.Date(r[col]) is not DateTime d || (op == ">=" ? string.CompareOrdinal(Db.Day(d), day) >= 0 : string.CompareOrdinal(Db.Day(d), day) <= 0);
            }
            else if (spec.Contains('@'))
            {
                var l = spec.Split('@')[1].Split('.');
                var set = c.Db.T(l[0]).Where(r => Db.Eq(r?[l[1]], v)).Select(r => Db.Text(r?[l[2]])).ToList();
                match = r => !r.ContainsKey(col) || set.Any(x => Db.Eq(r[col], x));
            }
            else match = r => !r.ContainsKey(col) || Db.Eq(r[col], v);
            rows = rows.Where(match).ToList();
        }
        var sort = Specs.FirstOrDefault(s => s.StartsWith("^"))?[1..];
        if (sort != null) rows = rows.OrderByDescending(r => Db.Num(r[sort]));
        return rows.ToList();
    }

    /// <summary>Writes the "q->Col" and "Col:=v" specs into a row.</summary>
    public void Assign(Ctx c, JsonObject row)
    {
        foreach (var (q, op, col) in Parts())
        {
            if (op == "->" && (c.Http.Request.Query.ContainsKey(q) || c.Body is JsonObject b && b.Any(p => p.Key.Equals(q, StringComparison.OrdinalIgnoreCase))))
                row[col] = Db.FromText(c.Q(q), row[col] ?? Sample(c, col));
            if (op == ":=") row[q] = Db.FromText(col, row[q] ?? Sample(c, q));
        }
    }

    JsonNode? Sample(Ctx c, string col) => c.Db.T(Table).Select(r => r?[col]).FirstOrDefault(n => n != null);

    JsonObject Joined(Ctx c, JsonObject row)
    {
        var o = row.DeepClone().AsObject();
        foreach (var j in Specs.Where(s => s.StartsWith("+")).Select(s => s[1..].Split('.')))
            if (Db.Text(o[j[1]]) is var id && id != "" && c.Db.Row(j[0], j[2], id) is JsonObject other)
                foreach (var (k, v) in other) o[k] = v?.DeepClone();
        Fill?.Invoke(c, o);
        return o;
    }

    /// <summary>Answers the request: JSON (a node), plain text (a string) or an IResult.</summary>
    public object? Run(Ctx c)
    {
        if (Special != null) return Special(c);
        var db = c.Db;
        var key = Db.Key(Table);
        switch (Form)
        {
            case Form.Value:
                var value = db.Values[Table];
                return value is JsonObject ? value.DeepClone() : (object)Db.Text(value);
            case Form.List:
                var rows = Select(c, out _).Select(r => Joined(c, r));
                int page = (int)c.N("pageNo"), size = (int)c.N("rowCount");
                if (page > 0 && size > 0) rows = rows.Skip((page - 1) * size).Take(size);
                return new JsonArray(rows.ToArray<JsonNode?>());
            case Form.One:
                var one = Select(c, out _).FirstOrDefault();
                return one == null ? new JsonObject() : Joined(c, one);
            case Form.Count: return Select(c, out _).Count.ToString();
            case Form.Exists: return Select(c, out _).Count > 0 ? "1" : "0";
            case Form.Sum: return Select(c, out _).Sum(r => Db.Num(r[Answer("")])).ToString(CultureInfo.InvariantCulture);
            case Form.Cell: return Db.Text(Select(c, out _).FirstOrDefault()?[Answer("")]);
            case Form.Insert:
                var added = db.Add(Table, Body(c));
                Fill?.Invoke(c, added);
                return Answer("id") == "id" ? Db.Text(added[key]) : Answer("id");
            case Form.Update:
            case Form.Save:
                var body = Body(c);
                var found = Parts().Any(p => p.Op is ">" or "=") ? Select(c, out _).FirstOrDefault() : db.Row(Table, key, Db.Text(body[key]));
                if (found == null && Form == Form.Update) return Results.Text("موردی یافت نشد", statusCode: 404);
                var row = found == null ? db.Add(Table, body) : Merge(found, body, key);
                Fill?.Invoke(c, row);
                return Answer("1");
            case Form.Batch:
                foreach (var item in (c.Body as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    if (db.Row(Table, key, Db.Text(item[key])) is JsonObject old && Db.Num(item[key]) > 0) Merge(old, item, key);
                    else db.Add(Table, item.DeepClone().AsObject());
                return Answer("1");
            case Form.Delete:
            case Form.Set:
                var targets = Select(c, out bool applied);
                if (!applied || targets.Count == 0) return Results.Text("موردی یافت نشد", statusCode: 404);
                foreach (var t in targets)
                    if (Form == Form.Set) { Assign(c, t); Db.Prepare(t); Fill?.Invoke(c, t); }
                    else
                    {
                        db.T(Table).Remove(t);
                        foreach (var x in Specs.Where(s => s.StartsWith("*")).Select(s => s[1..].Split('.')))
                            foreach (var child in db.T(x[0]).Where(r => Db.Eq(r?[x[1]], Db.Text(t[key]))).ToList()) db.T(x[0]).Remove(child);
                    }
                return Answer("1");
        }
        return null;
    }

    JsonObject Body(Ctx c)
    {
        var row = c.Body is JsonObject o ? o.DeepClone().AsObject() : new JsonObject();
        Assign(c, row);
        return row;
    }

    static JsonObject Merge(JsonObject row, JsonObject body, string key)
    {
        foreach (var (k, v) in body) if (k != key) row[k] = v?.DeepClone();
        Db.Prepare(row);
        return row;
    }
}
