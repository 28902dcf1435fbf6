// Stand-in for PellaTor's remote REST API (and the Google Directions service): the in-memory data.
// seed.json is read once at start; from then on every answer is built here from these lists and
// the request (language, paging, filters), and changes (users, tours, panics) stay in memory.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Api;

public sealed class Store
{
    public const int PageSize = 5;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public JsonObject Config = new();
    public List<JsonObject> Languages = new(), Countries = new(), Users = new(), Sites = new(), Places = new(),
        Commerces = new(), Categories = new(), Menus = new(), Rooms = new(), Routes = new(), Events = new(),
        Tours = new(), Panics = new(), PanicLocations = new();

    public static Store Load(string path)
    {
        var seed = JsonNode.Parse(File.ReadAllText(path))!.AsObject();
        var s = new Store { Config = seed["config"]!.AsObject() };
        List<JsonObject> L(string k) => seed[k]?.AsArray().Select(n => n!.AsObject()).ToList() ?? new();
        (s.Languages, s.Countries, s.Users, s.Sites, s.Places) = (L("languages"), L("countries"), L("users"), L("sites"), L("places"));
        (s.Commerces, s.Categories, s.Menus, s.Rooms, s.Routes, s.Events) = (L("commerces"), L("categories"), L("menus"), L("rooms"), L("routes"), L("events"));
        // Items with no state are in the configured one.
        foreach (var o in s.Sites.Concat(s.Places).Concat(s.Commerces).Concat(s.Events))
            o["Id_State"] ??= Int(s.Config, "Id_State");
        // Events keep a day offset and a time in the seed; their dates are fixed here, relative to today.
        foreach (var e in s.Events)
        {
            var day = DateTime.Today.AddDays(Int(e, "Day"));
            var time = TimeSpan.Parse(Str(e, "Time") is { Length: > 0 } t ? t : "00:00", Inv);
            e["Date_Start"] = day.ToString("yyyy-MM-dd'T'HH:mm:ss", Inv);
            e["Time_Start"] = day.Add(time).ToString("yyyy-MM-dd'T'HH:mm:ss", Inv);
            e.Remove("Day"); e.Remove("Time");
        }
        // Route durations are "HH:mm" in the seed and a DateTime on 1900-01-01 for the client;
        // path points are [lat, lon] pairs in the seed and objects with a global Id for the client.
        foreach (var r in s.Routes)
        {
            r["Duration"] = "1900-01-01T" + TimeSpan.Parse(Str(r, "Duration") is { Length: > 0 } d ? d : "00:00", Inv).ToString(@"hh\:mm\:ss", Inv);
            int id = Int(r, "Id"), site = Int(r, "Id_Site"), i = 0;
            r["Path"] = new JsonArray((r["Path"]?.AsArray() ?? new JsonArray()).Select(p => (JsonNode)new JsonObject
            {
                ["Id"] = id * 1000 + ++i, ["LAT"] = p![0]!.GetValue<double>(), ["LON"] = p[1]!.GetValue<double>(), ["Id_Route"] = id, ["Id_Site"] = site
            }).ToArray());
            foreach (var h in r["Highlight"]?.AsArray() ?? new JsonArray()) { h!["Id_Route"] = id; h["Id_Site"] = site; }
        }
        return s;
    }

    // ---- field access

    public static string Str(JsonObject o, string k) => o[k] is JsonValue v && v.TryGetValue<string>(out var s) ? s : o[k]?.ToJsonString() ?? "";
    public static int Int(JsonObject o, string k) => o[k] is JsonValue v && v.TryGetValue<int>(out var i) ? i : int.TryParse(Str(o, k), NumberStyles.Integer, Inv, out i) ? i : 0;

    public static bool Matches(JsonObject o, string text, params string[] keys) =>
        keys.Any(k => Str(o, k).Contains(text.Trim(), StringComparison.OrdinalIgnoreCase));

    public static List<T> Page<T>(IEnumerable<T> items, int page) => items.Skip((Math.Max(page, 1) - 1) * PageSize).Take(PageSize).ToList();

    // ---- shaping: every object leaves with all the fields its client class reads, no nulls

    static readonly Dictionary<string, JsonObject> Templates = new()
    {
        ["site"] = T("""{"Id":0,"LAT":0.0,"LON":0.0,"Img":"","Img_Thumb":"","Img_Large":"","Radius":0.0,"Score":0.0,"Relevance":10,"Title":"","Address":"","Description":"","Audio":"","Audio_URL":"","Video":"","Video_URL":"","Type":0,"Type_Title":"","Category":0,"Category_Title":"","Danger":1,"Danger_Title":"","Gallery":[],"Lock":0,"Id_State":1}"""),
        ["map"] = T("""{"Id":0,"Img":"","Img_Thumb":"","Img_Large":"","LAT":0.0,"LON":0.0,"Score":0.0,"Title":"","Category":0,"Category_Title":"","Danger":1,"Danger_Title":"","Description":"","Distance":0.0,"Audio":"","Audio_Url":"","Relevance":10,"Type":0,"Type_Title":"","Lock":0,"Id_State":1}"""),
        ["commerce"] = T("""{"Id":0,"LAT":0.0,"LON":0.0,"Img":"","Img_Thumb":"","Img_Large":"","Score":0.0,"Relevance":10,"Title":"","Address":"","Description":"","Video":"","Video_URL":"","Type":0,"Type_Title":"","Category":0,"Category_Title":"","Category_Img":"","Category_Img_Thumb":"","Language":"","Danger":1,"Danger_Title":"","Gallery":[],"Service":[],"Lock":0,"Id_State":1}"""),
        ["gallery"] = T("""{"Id_Gallery":0,"Gallery_Img":"","Gallery_Img_Thumb":"","Gallery_Img_Large":"","Gallery_Type":1,"Id_Site":0}"""),
        ["service"] = T("""{"Name":"","UrlImage":""}"""),
        ["category"] = T("""{"Id":0,"Img":"","Img_Thumb":"","Title":"","Type":0}"""),
        ["menu"] = T("""{"Id":0,"Img":"","Img_Thumb":"","Img_Large":"","Title":"","MenuDish":[],"Id_Commerce":0}"""),
        ["dish"] = T("""{"Id":0,"Title":"","Description":"","Img":"","Img_Thumb":"","Img_Large":"","Price":0.0}"""),
        ["room"] = T("""{"ImagePreviewUrl":"","Tittle":"","Description":"","Ranking":"","BedCount":1,"CalificationCount":0,"lServices":[],"lGallery":[],"Id":0,"Code":"","Img":"","Img_Thumb":"","Img_Large":"","Price":0.0,"Title":"","TypeRoom":0,"TypeRoom_Title":"","TypeBed":0,"TypeBed_Title":"","Id_Commerce":0}"""),
        ["route"] = T("""{"Id":0,"Duration":"1900-01-01T00:00:00","Title":"","Description":"","Level":1,"Level_Title":"","Highlight":[],"Path":[],"Id_Site":0}"""),
        ["highlight"] = T("""{"Id":0,"LAT":0.0,"LON":0.0,"Title":"","Description":"","Audio":"","Audio_URL":"","Img":0,"Id_Route":0,"Id_Site":0}"""),
        ["event"] = T("""{"Id":0,"Title":"","Img":"","Img_Thumb":"","Img_Large":"","Address":"","Type_Title":"","Description":"","Date_Start":"1900-01-01T00:00:00","Time_Start":"1900-01-01T00:00:00","Gallery":[],"LAT":0.0,"LON":0.0,"Id_State":1}"""),
        ["user"] = T("""{"Id":0,"Email":"","Name":"","LastName":"","Password":"","FacebookID":"","Img":"","Img_Thumb":"","Token":"","Type":0,"DOB":"1900-01-01T00:00:00","Gender":0,"Phone":"","Address":"","City":"","Zip":"","Id_Country":0,"Country_Name":"","Country_Code":""}"""),
        ["language"] = T("""{"Id":0,"Title":"","Code":""}"""),
        ["config"] = T("""{"StartPoint_Id":0,"StartPoint_Type":0,"StartPoint_Title":"","StartPoint_LAT":0.0,"StartPoint_LON":0.0,"StartPoint_Radius":1.0,"Id_Language":1,"Id_Country":0,"Id_State":0,"Id_City":0,"Phone_Police":"","Phone_Fireman":"","Phone_Medical":"","Phone_Legal":"","Phone_Panic":"","Phone_Ambulance":"","Phone_Medical_Assistance":"","AudioGuideStatus":false,"Version":"","Update":false}"""),
    };
    static readonly Dictionary<string, string> ChildKinds = new()
    { ["Gallery"] = "gallery", ["lGallery"] = "gallery", ["Service"] = "service", ["lServices"] = "service", ["MenuDish"] = "dish", ["Highlight"] = "highlight" };
    static readonly string[] DangerTitles = { "", "Very safe", "Safe", "Moderate", "Caution", "Dangerous" };
    static readonly string[] LevelTitles = { "", "Very easy", "Easy", "Moderate", "Hard", "Very hard" };

    static JsonObject T(string json) => JsonNode.Parse(json)!.AsObject();

    /// <summary>A copy of a stored object as the client gets it: template fields filled in, "has
    /// media" flags derived from the URLs, texts in the asked language, the password dropped.</summary>
    public JsonObject Out(JsonObject src, string kind, string lang)
    {
        var o = (JsonObject)src.DeepClone();
        Localize(o, lang);
        Fill(o, kind);
        if (kind == "user") o["Password"] = "";
        return o;
    }

    void Fill(JsonObject o, string kind)
    {
        foreach (var (k, v) in Templates[kind])
            if (o[k] is null) o[k] = v!.DeepClone();
        foreach (var (k, child) in ChildKinds)
            if (o[k] is JsonArray a)
                foreach (var item in a.OfType<JsonObject>())
                {
                    Fill(item, child);
                    if (child == "gallery" && Int(item, "Id_Site") == 0) item["Id_Site"] = Int(o, "Id");
                }
        Derive(o, "Img_Large", "Img_Thumb", "Img");
        Derive(o, "Gallery_Img_Large", "Gallery_Img_Thumb", "Gallery_Img");
        Derive(o, "Audio_URL", null, "Audio");
        Derive(o, "Video_URL", null, "Video");
        if (o.ContainsKey("Danger_Title") && Str(o, "Danger_Title") == "") o["Danger_Title"] = DangerTitles[Math.Clamp(Int(o, "Danger"), 0, 5)];
        if (o.ContainsKey("Level_Title") && Str(o, "Level_Title") == "") o["Level_Title"] = LevelTitles[Math.Clamp(Int(o, "Level"), 0, 5)];
    }

    // A large image gives its thumb (same name with _thumb) and its "has media" flag (the URL
    // itself); an audio or video URL gives its flag the same way. No URL leaves the flag "".
    static void Derive(JsonObject o, string url, string? thumb, string flag)
    {
        var u = Str(o, url);
        if (!o.ContainsKey(url) || u == "") return;
        if (thumb != null && Str(o, thumb) == "") o[thumb] = u.Replace("_large", "_thumb");
        if (o.ContainsKey(flag) && Str(o, flag) == "") o[flag] = u;
    }

    /// <summary>Fields named Key_xx hold the text in language xx; the one asked for replaces Key,
    /// and all of them are removed.</summary>
    void Localize(JsonNode? n, string lang)
    {
        if (n is JsonArray a) foreach (var x in a) Localize(x, lang);
        if (n is not JsonObject o) return;
        var codes = Languages.Select(l => "_" + Str(l, "Code")).ToArray();
        foreach (var k in o.Select(p => p.Key).ToList())
        {
            var c = codes.FirstOrDefault(c => k.EndsWith(c, StringComparison.Ordinal) && k.Length > c.Length);
            if (c == null) { Localize(o[k], lang); continue; }
            if (c == "_" + lang) o[k[..^c.Length]] = o[k]!.DeepClone();
            o.Remove(k);
        }
    }

    /// <summary>Seed media are relative ("media/x.jpg"); the client gets absolute URLs on the
    /// host it called, whatever the port.</summary>
    public static void Absolutize(JsonNode? n, string baseUrl)
    {
        if (n is JsonArray a) foreach (var x in a) Absolutize(x, baseUrl);
        if (n is not JsonObject o) return;
        foreach (var k in o.Select(p => p.Key).ToList())
            if (o[k] is JsonValue v && v.TryGetValue<string>(out var s) && s.StartsWith("media/")) o[k] = baseUrl + s;
            else Absolutize(o[k], baseUrl);
    }

    public JsonObject MapItem(JsonObject shaped)
    {
        var m = new JsonObject();
        foreach (var (k, v) in Templates["map"]) m[k] = (shaped[k] ?? v)!.DeepClone();
        if (shaped["Audio_URL"] != null) m["Audio_Url"] = shaped["Audio_URL"]!.DeepClone();
        return m;
    }

    public static JsonObject SearchItem(JsonObject shaped, string subtitle) => new()
    {
        ["Id"] = Int(shaped, "Id"), ["Img"] = Str(shaped, "Img"), ["Img_Thumb"] = Str(shaped, "Img_Thumb"), ["Img_Large"] = Str(shaped, "Img_Large"),
        ["Title"] = Str(shaped, "Title"), ["Subtitle"] = subtitle, ["Type"] = 2, ["Lock"] = Int(shaped, "Lock"),
    };

    /// <summary>Language of a request: Lang is a language Id ("1") for most calls and a two-letter
    /// code for config; anything unknown falls back to the configured language.</summary>
    public string LangCode(string lang)
    {
        var l = Languages.FirstOrDefault(x => Str(x, "Code").Equals(lang.Trim(), StringComparison.OrdinalIgnoreCase) || Int(x, "Id").ToString(Inv) == lang.Trim())
             ?? Languages.FirstOrDefault(x => Int(x, "Id") == Int(Config, "Id_Language"));
        return l == null ? "en" : Str(l, "Code");
    }

    public JsonObject? User(string email) => Users.FirstOrDefault(u => Str(u, "Email").Equals(email.Trim(), StringComparison.OrdinalIgnoreCase));
    public static int NextId(IEnumerable<JsonObject> items) => items.Select(i => Int(i, "Id")).DefaultIfEmpty(0).Max() + 1;
}
