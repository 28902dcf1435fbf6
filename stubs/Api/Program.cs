// Stand-in for PellaTor's remote REST API (c_Config.ApiUrl = http://HOST:PORT/v1/client/) and the
// Google Directions service (c_Config.ApiGoogleDirections = http://HOST:PORT/directions/), with
// placeholder media (/media/), the 360 viewer (/viewer/) and the payment page (/payment/).
// Start: dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080
using System.Globalization;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Api;
using static Api.Store;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

var seedPath = new[] { AppContext.BaseDirectory, app.Environment.ContentRootPath }.Select(d => Path.Combine(d, "seed.json")).First(File.Exists);
var db = Store.Load(seedPath);
var inv = CultureInfo.InvariantCulture;
var jsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
Console.WriteLine($"PellaTor API stand-in: {db.Sites.Count} sites, {db.Places.Count} places, {db.Commerces.Count} commerces, {db.Events.Count} events, {db.Users.Count} users (page size {PageSize})");

// ---- plumbing

Res Ok(JsonNode? data) => new(true, 200, "", data);
Res Fail(int code, string message) => new(false, code, message, null);
JsonArray Arr(IEnumerable<JsonNode> items) => new(items.ToArray());
IResult Send(Res r, string baseUrl)
{
    Absolutize(r.Data, baseUrl);
    var env = new JsonObject
    {
        ["code"] = r.Code, ["success"] = r.Success, ["message"] = r.Message, ["data"] = r.Data,
        ["data_count"] = r.Data is JsonArray a ? a.Count : r.Data is null ? 0 : 1, ["error"] = r.Success ? null : r.Message,
    };
    return Results.Text(env.ToJsonString(jsonOut), "application/json; charset=utf-8");
}
void On(string verbs, string pattern, Func<Req, Res> handler) =>
    app.MapMethods("/v1/client/" + pattern, verbs.Split(','), async (HttpContext c) =>
    {
        var req = await Req.From(c, db);
        Res r;
        try { lock (db) r = handler(req); }
        catch (Exception e) { Console.Error.WriteLine($"{c.Request.Path}: {e}"); r = Fail(500, e.Message); }
        return Send(r, req.Base);
    });

// Answers: a list, the one item of the path's id (as a one-item list), a text search.
Res List(IEnumerable<JsonObject> items, string kind, Req r) => Ok(Arr(items.Select(x => db.Out(x, kind, r.Lang))));
Res One(IEnumerable<JsonObject> items, string kind, Req r, string what) =>
    items.FirstOrDefault(x => Int(x, "Id") == r.I("id")) is { } x ? Ok(Arr(new[] { db.Out(x, kind, r.Lang) })) : Fail(404, "No such " + what);
Res Find(IEnumerable<JsonObject> items, string kind, Req r, Func<JsonObject, string> subtitle) => r.S("Search").Trim() == "" ? Ok(new JsonArray())
    : Ok(Arr(items.Select(x => db.Out(x, kind, r.Lang)).Where(x => Matches(x, r.S("Search"), "Title", "Description")).Select(x => SearchItem(x, subtitle(x)))));
// Items whose field equals the value, in Id order; Of takes a value of 0 (or none) as "any".
IEnumerable<JsonObject> Eq(IEnumerable<JsonObject> items, string key, int value) => items.Where(i => Int(i, key) == value).OrderBy(i => Int(i, "Id"));
IEnumerable<JsonObject> Of(IEnumerable<JsonObject> items, string key, int value) => value <= 0 ? items.OrderBy(i => Int(i, "Id")) : Eq(items, key, value);
DateTime EventDate(JsonObject e) => DateTime.Parse(Str(e, "Date_Start"), inv).Date;
DateTime? Day(string s) => DateTime.TryParseExact(s, new[] { "yyyy-MM-dd", "yyyy/MM/dd", "dd/MM/yyyy" }, inv, DateTimeStyles.None, out var d) ? d
    : DateTime.TryParse(s, inv, DateTimeStyles.None, out d) ? d.Date : null;

// ---- configuration, languages

On("GET", "config", r => List(new[] { db.Config }, "config", r));
On("GET", "language", r => List(db.Languages, "language", r));

// ---- users (passwords are checked as sent, spaces included, and never returned)

On("POST", "user/login", r =>
{
    var u = db.User(r.S("Email"));
    if (u == null) return Fail(462, "No account with this e-mail");
    if (Str(u, "Password") == "" || Str(u, "Password") != r.S("Password")) return Fail(463, "Wrong password");
    return Ok(db.Out(u, "user", r.Lang));
});
On("POST", "user/register", r =>
{
    string email = r.S("Email").Trim(), password = r.S("Password");
    if (!email.Contains('@') || password.Trim() == "") return Fail(400, "E-mail and password are required");
    if (db.User(email) != null) return Fail(460, "This e-mail is already registered");
    var u = new JsonObject
    {
        ["Id"] = NextId(db.Users), ["Email"] = email, ["Password"] = password, ["Name"] = r.S("Name").Trim(), ["LastName"] = r.S("LastName").Trim(),
        ["Type"] = r.I("Type"), ["Img"] = r.S("Img"), ["Token"] = Guid.NewGuid().ToString("N"),
    };
    db.Users.Add(u);
    Console.WriteLine($"user {u["Id"]} registered: {email}");
    return Ok(db.Out(u, "user", r.Lang));
});
On("GET", "user/{id:int}", r => db.Users.FirstOrDefault(u => Int(u, "Id") == r.I("id")) is { } u ? Ok(db.Out(u, "user", r.Lang)) : Fail(404, "No such user"));
On("POST,PUT", "user/update", r =>
{
    var u = db.Users.FirstOrDefault(x => Int(x, "Id") == r.I("Id"));
    if (u == null) return Fail(404, "No such user");
    foreach (var k in new[] { "Name", "LastName", "Phone", "Address", "City", "Zip" })
        if (r.Has(k)) u[k] = r.S(k).Trim();
    if (r.Has("Gender")) u["Gender"] = r.I("Gender");
    if (Day(r.S("DOB")) is { } dob) u["DOB"] = dob.ToString("yyyy-MM-dd'T'HH:mm:ss", inv);
    if (db.Countries.FirstOrDefault(c => Int(c, "Id") == r.I("Id_UserCountry")) is { } c)
        (u["Id_Country"], u["Country_Name"], u["Country_Code"]) = (Int(c, "Id"), Str(c, "Name"), Str(c, "Code"));
    if (r.Files > 0) (u["Img"], u["Img_Thumb"]) = ($"media/user_{Int(u, "Id")}_large.jpg", $"media/user_{Int(u, "Id")}_thumb.jpg");
    return Ok(db.Out(u, "user", r.Lang));
});
On("POST,PUT", "user/password", r =>
{
    var u = db.User(r.S("Email"));
    if (u == null) return Fail(404, "No account with this e-mail");
    if (Str(u, "Password") != r.S("Password")) return Fail(400, "The current password is wrong");
    if (r.S("Password_New").Trim() == "") return Fail(400, "The new password is empty");
    u["Password"] = r.S("Password_New");
    return Ok(null);
});
On("POST", "user/reset", r =>
{
    if (db.User(r.S("Email")) is not { } u) return Fail(404, "No account with this e-mail");
    Console.WriteLine($"password reset mail to {Str(u, "Email")}");
    return Ok(null);
});
On("DELETE", "user/{id:int}", r => r.I("id") == 1 ? Fail(400, "The guest account cannot be deleted")
    : db.Users.RemoveAll(u => Int(u, "Id") == r.I("id")) > 0 ? Ok(null) : Fail(404, "No such user"));

// ---- map caches

On("GET", "site/map", r => Ok(Arr(Of(db.Sites, "Id_State", r.I("State")).Select(s => db.MapItem(db.Out(s, "site", r.Lang))))));
On("GET", "place/map", r => List(Of(db.Places, "Id_State", r.I("State")), "map", r));
On("GET", "commerce/map", r => Ok(Arr(Of(db.Commerces, "Id_State", r.I("State")).Select(c => db.MapItem(db.Out(c, "commerce", r.Lang))))));

// ---- sites, trails (site Type: 1 attraction, 2 site)

On("GET", "site/{id:int}", r => One(db.Sites, "site", r, "site"));
On("GET", "site/all", r => List(Page(Of(Of(db.Sites, "Type", r.I("Type")), "Id_State", r.I("Id_State")), r.I("Page", 1)), "site", r));
// The app's site search sends Type 2 from both lists, so only Type 1 narrows it (to attractions).
On("GET", "site/search", r => Find(Of(Of(db.Sites, "Type", r.I("Type") == 1 ? 1 : 0), "Id_State", r.I("Id_State")), "site", r, s => Str(s, "Category_Title")));
On("GET", "trail", r => List(Eq(db.Routes, "Id_Site", r.I("Id")), "route", r));
On("GET", "trail/{id:int}", r => One(db.Routes, "route", r, "route"));

// ---- commerces (Type: 1 hotel, 2 restaurant, 6 bar), menus, rooms

On("GET", "commerce/{id:int}", r => One(db.Commerces, "commerce", r, "business"));
On("GET", "commerce/all", r => List(Page(Of(Of(Of(db.Commerces, "Type", r.I("Type")), "Category", r.I("Category")), "Id_State", r.I("Id_State")), r.I("Page", 1)), "commerce", r));
On("GET", "commerce/search", r => Find(Of(Of(db.Commerces, "Type", r.I("Type")), "Id_State", r.I("Id_State")), "commerce", r, c => Str(c, "Category_Title")));
On("GET", "commerceCategory/{type:int}", r => List(Eq(db.Categories, "Type", r.I("type")), "category", r));
On("GET", "menu/all", r => List(Eq(db.Menus, "Id_Commerce", r.I("Commerce")), "menu", r));
// The dish page always sends Commerce=0, so only a non-zero Commerce narrows it.
On("GET", "menu/{id:int}", r => One(Of(db.Menus, "Id_Commerce", r.I("Commerce")), "menu", r, "menu"));
On("GET", "room/all", r => List(Eq(db.Rooms, "Id_Commerce", r.I("Commerce")), "room", r));

// ---- events (Date_Start..Date_End inclusive, by date and time; the search finds today's and later ones)

On("GET", "event/all", r =>
{
    DateTime from = Day(r.S("Date_Start")) ?? DateTime.MinValue, to = Day(r.S("Date_End")) ?? DateTime.MaxValue;
    var list = Of(db.Events, "Id_State", r.I("Id_State")).Where(e => EventDate(e) >= from.Date && EventDate(e) <= to.Date).OrderBy(e => Str(e, "Time_Start"));
    return List(Page(list, r.I("Page", 1)), "event", r);
});
On("GET", "event/{id:int}", r => One(db.Events, "event", r, "event"));
On("GET", "event/search", r => Find(db.Events.Where(e => EventDate(e) >= DateTime.Today).OrderBy(e => Str(e, "Time_Start")), "event", r,
    e => DateTime.Parse(Str(e, "Time_Start"), inv).ToString("yyyy-MM-dd HH:mm", inv) + " · " + Str(e, "Address")));

// ---- requests that are kept and printed

On("POST", "more-info/tour", r =>
{
    if (r.S("Visitor_Name").Trim() == "") return Fail(400, "Visitor_Name is required");
    if (!System.Text.RegularExpressions.Regex.IsMatch(r.S("Visitor_Email").Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return Fail(400, "Visitor_Email is not an e-mail");
    if (r.I("Visitor_Adult") < 1) return Fail(400, "At least one adult");
    var t = new JsonObject { ["Id"] = NextId(db.Tours), ["Received"] = DateTime.Now.ToString("s", inv) };
    foreach (var k in new[] { "Site_Id", "Site_Name", "Site_Type", "Site_Category", "Visitor_Name", "Visitor_Email", "Visitor_Date", "Visitor_Adult", "Visitor_Child" }) t[k] = r.S(k);
    db.Tours.Add(t);
    Console.WriteLine($"tour {t["Id"]} for site {r.S("Site_Id")} ({r.S("Site_Name")}) by {r.S("Visitor_Name")} <{r.S("Visitor_Email")}> on {r.S("Visitor_Date")}: {r.I("Visitor_Adult")} adults, {r.I("Visitor_Child")} children");
    return Ok(new JsonObject { ["Id"] = Int(t, "Id") });
});
On("POST", "panic", r =>
{
    var p = new JsonObject { ["Id"] = NextId(db.Panics), ["User"] = r.I("User"), ["Phone"] = r.S("Phone"), ["Received"] = DateTime.Now.ToString("s", inv) };
    db.Panics.Add(p);
    Console.WriteLine($"panic {p["Id"]} from user {r.I("User")}");
    return Ok(new JsonObject { ["Id"] = Int(p, "Id") });
});
On("POST", "panicLocation", r =>
{
    if (!db.Panics.Any(p => Int(p, "Id") == r.I("Panic"))) return Fail(404, "No such panic alert");
    var l = new JsonObject { ["Id"] = NextId(db.PanicLocations), ["Panic"] = r.I("Panic"), ["Date"] = r.S("Date"), ["Lat"] = r.D("Lat"), ["Lon"] = r.D("Lon") };
    db.PanicLocations.Add(l);
    Console.WriteLine($"panicLocation panic={r.I("Panic")} lat={r.D("Lat").ToString(inv)} lon={r.D("Lon").ToString(inv)} date={r.S("Date")}");
    return Ok(new JsonObject { ["Id"] = Int(l, "Id") });
});

app.MapMethods("/v1/client/{**rest}", new[] { "GET", "POST", "PUT", "DELETE" }, (string? rest) => Send(Fail(404, $"Unknown method {rest}"), ""));

// ---- directions, media, web pages

app.MapGet("/directions/json", (HttpContext c) => Results.Text(Geo.Directions(c.Request.Query["origin"].ToString(), c.Request.Query["destination"].ToString(),
    c.Request.Query["mode"].ToString(), c.Request.Query["language"].ToString()).ToJsonString(jsonOut), "application/json; charset=utf-8"));
app.MapMethods("/media/{name}", new[] { "GET", "HEAD" }, (string name) => Geo.Media(name) is var (bytes, type) ? Results.File(bytes, type, enableRangeProcessing: true) : Results.NotFound());
foreach (var (path, title) in new[] { ("viewer", "360° viewer"), ("payment", "Payment") })
    app.MapGet($"/{path}/{{**rest}}", (HttpContext c) => Results.Content(
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>{title}</title></head><body><h1>{title}</h1><p>Stand-in page.</p><ul>"
        + string.Concat(c.Request.Query.Select(q => $"<li><b>{WebUtility.HtmlEncode(q.Key)}</b> = {WebUtility.HtmlEncode(q.Value.ToString())}</li>"))
        + (c.Request.Query.TryGetValue("URL", out var u) && u.ToString().StartsWith("http") ? $"</ul><img src=\"{WebUtility.HtmlEncode(u.ToString())}\" style=\"width:100%\">" : "</ul>")
        + "</body></html>", "text/html; charset=utf-8"));
app.MapGet("/", () => "PellaTor API stand-in: /v1/client/..., /directions/json, /media/{name}, /viewer/, /payment/");

app.Run();

record Res(bool Success, int Code, string Message, JsonNode? Data);

/// <summary>One request's parameters, from the route, the query string, a form (urlencoded or
/// multipart) or a JSON body, matched case-insensitively; plus the base URL and language.</summary>
sealed class Req
{
    public Dictionary<string, string> P = new(StringComparer.OrdinalIgnoreCase);
    public string Base = "", Lang = "en";
    public int Files;

    public bool Has(string k) => P.ContainsKey(k);
    public string S(string k) => P.TryGetValue(k, out var v) ? v : "";
    public int I(string k, int d = 0) => int.TryParse(S(k).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : d;
    public double D(string k) => double.TryParse(S(k).Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;

    public static async Task<Req> From(HttpContext c, Store db)
    {
        var r = new Req { Base = $"{c.Request.Scheme}://{c.Request.Host}/" };
        foreach (var q in c.Request.Query) r.P[q.Key] = q.Value.ToString();
        if (c.Request.HasFormContentType)
        {
            var form = await c.Request.ReadFormAsync();
            foreach (var f in form) r.P[f.Key] = f.Value.ToString();
            r.Files = form.Files.Count;
        }
        else if (c.Request.ContentType?.Contains("json") == true)
        {
            try
            {
                if (await JsonNode.ParseAsync(c.Request.Body) is JsonObject o)
                    foreach (var (k, v) in o) r.P[k] = v is JsonValue jv && jv.TryGetValue<string>(out var s) ? s : v?.ToJsonString() ?? "";
            }
            catch (JsonException) { }
        }
        foreach (var (k, v) in c.Request.RouteValues) if (k != "rest" && v != null) r.P[k] = v.ToString()!;
        r.Lang = db.LangCode(r.S("Lang"));
        return r;
    }
}
