// Stand-in for the phone/platform (host) part: the "display". Prints what a user would see on
// top (alert, popup or page) as text and numbers everything that can be tapped or typed into.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace Host
{
    public sealed class Screen
    {
        public const string EndMarker = "--- end of screen ---";

        /// <summary>A numbered element of the last printed screen and the texts its subtree shows.</summary>
        public sealed class Item { public int N; public Element View; public string Line, Name, Own; internal Line Shown; public List<string> Texts = new List<string>(); }

        public readonly List<Item> Items = new List<Item>();
        public object Dialog;          // the alert / action sheet on top, if any
        public Map LastMap;            // the first map of the last printed page
        readonly ConditionalWeakTable<CarouselView, Tuple<object, View>> carouselItems = new ConditionalWeakTable<CarouselView, Tuple<object, View>>();

        internal sealed class Line { public int Depth; public string Text; public bool IsItem; }

        public string Render(Navigator nav, IReadOnlyList<Page> popups)
        {
            Items.Clear();
            LastMap = null;
            Dialog = nav.Dialogs.LastOrDefault();
            var sb = new StringBuilder();
            var chain = nav.Chain();
            var under = chain.Count > 0 ? chain[^1].GetType().Name : "nothing";
            if (Dialog is AlertArguments a)
            {
                sb.AppendLine($"=== alert: {Short(a.Title)} (over {under}) ===");
                if (!string.IsNullOrEmpty(a.Message)) sb.AppendLine(Short(a.Message, 400));
                if (a.Accept != null) sb.AppendLine($"[ok] {a.Accept}");
                if (a.Cancel != null) sb.AppendLine($"[cancel] {a.Cancel}");
            }
            else if (Dialog is ActionSheetArguments s)
            {
                sb.AppendLine($"=== action sheet: {Short(s.Title)} (over {under}) ===");
                int i = 0;
                foreach (var b in s.Buttons ?? Enumerable.Empty<string>()) sb.AppendLine($"[{++i}] {b}");
                if (s.Destruction != null) sb.AppendLine($"[destruction] {s.Destruction}");
                if (s.Cancel != null) sb.AppendLine($"[cancel] {s.Cancel}");
            }
            else
            {
                page = popups.Count > 0 ? popups[^1] : chain.LastOrDefault();
                if (page == null) sb.AppendLine("=== no page ===");
                else
                {
                    var title = string.IsNullOrEmpty(page.Title) ? "" : $" \"{Short(page.Title)}\"";
                    sb.AppendLine(popups.Count > 0 ? $"=== popup: {page.GetType().Name}{title} (over {under}) ===" : $"=== page: {page.GetType().Name}{title} ===");
                    var lines = new List<Line>();
                    Walk(page, 0, lines, new List<Item>());
                    // a name shared by several items (one control, many taps) gets the inner name too
                    var shared = Items.GroupBy(i => i.Name).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                    foreach (var it in Items)
                    {
                        it.N = Items.IndexOf(it) + 1;
                        it.Shown.Text = $"[{it.N}] {it.Shown.Text}";
                        if (it.Own != null && it.Own != it.Name && shared.Contains(it.Name)) it.Name += "." + it.Own;
                        if (it.Name != null) it.Shown.Text += "  #" + it.Name;
                    }
                    foreach (var l in lines) sb.Append(' ', 2 * l.Depth).AppendLine(l.Text);
                }
            }
            sb.Append(EndMarker);
            return sb.ToString();
        }

        Page page;      // the page being printed (its x:Name scope names the items)
        static readonly MethodInfo nameOf = typeof(NameScope).GetMethod("NameOf", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>x:Names to tap by: the name the page gives e or the app control holding it, and e's own.</summary>
        void Names(Item item)
        {
            var e = item.View;
            item.Own = string.IsNullOrEmpty(e.StyleId) || e.StyleId == "this" ? null : e.StyleId;
            var scope = page == null ? null : NameScope.GetNameScope(page) as NameScope;
            for (var x = e; x != null && x != page && scope != null && nameOf != null; x = x.Parent)
                if ((x == e || x.GetType().Assembly != typeof(View).Assembly) && nameOf.Invoke(scope, new object[] { x }) is string n)
                { item.Name = n; return; }
            item.Name = item.Own;
        }

        static string Short(string s, int max = 100)
        {
            s = (s ?? "").Replace("\r", "").Replace("\n", " / ").Trim();
            return s.Length > max ? s.Substring(0, max - 3) + "..." : s;
        }

        public static string TextOf(Label l) =>
            l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(sp => sp.Text)) : l.Text;

        static string Source(ImageSource s) => s switch
        {
            null => null,
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            FontImageSource g => "glyph " + g.Glyph,
            _ => s.GetType().Name,
        };

        static bool Tappable(View v) => v.GestureRecognizers.Any(g => g is TapGestureRecognizer || g is ClickGestureRecognizer);

        /// <summary>Adds the lines of e and its visible subtree; open are the numbered ancestors (they collect texts).</summary>
        void Walk(Element e, int depth, List<Line> lines, List<Item> open)
        {
            // A view at opacity 0.01 or below is left out and cannot be tapped, although on
            // Android a fully transparent view still takes touches.
            if (e is VisualElement ve && (!ve.IsVisible || ve.Opacity <= 0.01)) return;
            Item item = null;
            // InputTransparent and IsEnabled are not checked, so such views are still numbered and
            // tappable here, unlike on a phone.
            if (e is View v && (Tappable(v) || v is Button || v is ImageButton || v is CheckBox || v is Switch || v is InputView
                || v is Map || v is CarouselView || v is SfCalendar))
            {
                item = new Item { View = v };
                Items.Add(item);
                open = new List<Item>(open) { item };
            }
            string own = Describe(e, out var shown);
            if (shown != null) foreach (var it in open) it.Texts.Add(shown);
            var start = lines.Count;
            if (own != null) lines.Add(new Line { Depth = depth, Text = own });
            foreach (var child in Children(e)) Walk(child, own != null || item != null ? depth + 1 : depth, lines, open);
            if (e is Map map)
            {
                LastMap ??= map;
                int i = 0;
                foreach (var p in map.Pins) lines.Add(new Line { Depth = depth + 1, Text = $"pin {++i}: {Short(p.Label, 60)}{(string.IsNullOrEmpty(p.Address) ? "" : " - " + Short(p.Address, 60))} ({p.Position.Latitude:0.#####}, {p.Position.Longitude:0.#####})" });
                i = 0;   // the lines drawn on the map (route paths, directions)
                foreach (var l in map.Polylines) lines.Add(new Line { Depth = depth + 1, Text = $"line {++i}: {l.Positions.Count} points" });
            }
            if (item == null) return;
            if (own == null && lines.Count == start) { Items.Remove(item); return; }   // nothing to see, so nothing to tap
            var kind = e.GetType().Name;
            item.Line = own ?? kind;
            Names(item);
            if (own != null) item.Shown = lines[start];
            else if (lines.Count == start + 1 && !lines[start].IsItem)
            { item.Shown = lines[start]; item.Shown.Text = $"{kind}: {item.Shown.Text}"; item.Shown.Depth = depth; }
            else lines.Insert(start, item.Shown = new Line { Depth = depth, Text = kind + ":" });
            item.Shown.IsItem = true;
        }

        /// <summary>One line for what e itself shows (null if nothing); shown is the text a user reads.</summary>
        string Describe(Element e, out string shown)
        {
            shown = null;
            switch (e)
            {
                case Label l:
                    shown = TextOf(l);
                    if (string.IsNullOrWhiteSpace(shown)) return null;
                    // icon fonts use the private use area: print the code, not the glyph
                    if (shown.Trim().All(ch => ch >= '\uE000' && ch <= '\uF8FF')) return "icon " + string.Join(" ", shown.Trim().Select(ch => ((int)ch).ToString("X4")));
                    return $"\"{Short(shown)}\"";
                case Button b: shown = b.Text; return $"button \"{Short(b.Text)}\"" + (b.ImageSource != null ? $" ({Source(b.ImageSource)})" : "");
                case ImageButton ib: shown = Source(ib.Source); return $"image button {shown}";
                case Entry en:
                    shown = en.Text;
                    return $"entry \"{Short(en.Placeholder)}\": \"{(en.IsPassword && !string.IsNullOrEmpty(en.Text) ? new string('*', en.Text.Length) : Short(en.Text))}\""
                        + (en.StyleClass?.Any(c => c.EndsWith("_Error")) == true ? " (marked)" : "");   // the error style (red) a phone shows
                case Editor ed: shown = ed.Text; return $"editor \"{Short(ed.Placeholder)}\": \"{Short(ed.Text)}\"";
                case CheckBox cb: return $"checkbox [{(cb.IsChecked ? "x" : " ")}]";
                case Switch sw: return $"switch {(sw.IsToggled ? "on" : "off")}";
                case Image im: var src = Source(im.Source); return string.IsNullOrWhiteSpace(src) ? null : $"image {src}";
                case WebView w:
                    shown = w.Source is UrlWebViewSource u ? u.Url : w.Source is HtmlWebViewSource h ? "html: " + Short(h.Html, 60) : null;
                    return $"web {shown}";
                case Map m: return $"map ({m.Pins.Count} pins, at {m.CameraPosition.Target.Latitude:0.####}, {m.CameraPosition.Target.Longitude:0.####})";
                case SfCalendar c:
                    return c.SelectedRange is SelectionRange r ? $"calendar {r.StartDate:yyyy-MM-dd} .. {r.EndDate:yyyy-MM-dd}" : "calendar (no range)";
                case CarouselView cv:
                    var n = (cv.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
                    return $"carousel {(n == 0 ? 0 : cv.Position + 1)}/{n}";
                case SearchBar sb: shown = sb.Text; return $"search \"{Short(sb.Placeholder)}\": \"{Short(sb.Text)}\"";
            }
            return null;
        }

        IEnumerable<Element> Children(Element e)
        {
            if (e is Label || e is Map) return Enumerable.Empty<Element>();
            if (e is CarouselView cv) { var c = CarouselContent(cv); return c == null ? Enumerable.Empty<Element>() : new[] { c }; }
            return ((IElementController)e).LogicalChildren.Where(c => c is View);
        }

        /// <summary>Headless, a carousel realises nothing: build its current item from the template.</summary>
        View CarouselContent(CarouselView cv)
        {
            var items = (cv.ItemsSource as IEnumerable)?.Cast<object>().ToList();
            // With no items or no template the carousel shows nothing here, whereas Xamarin.Forms
            // would show its EmptyView.
            if (items == null || items.Count == 0 || cv.ItemTemplate == null) return null;
            var item = items[Math.Max(0, Math.Min(cv.Position, items.Count - 1))];
            if (carouselItems.TryGetValue(cv, out var t) && ReferenceEquals(t.Item1, item)) return t.Item2;
            if (t != null) { cv.RemoveLogicalChild(t.Item2); carouselItems.Remove(cv); }
            var template = cv.ItemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(item, cv) : cv.ItemTemplate;
            var content = template.CreateContent() as View;
            if (content == null) return null;
            content.BindingContext = item;
            cv.AddLogicalChild(content);
            carouselItems.Add(cv, Tuple.Create(item, content));
            return content;
        }

        public static bool TryDate(string s, out DateTime d) =>
            DateTime.TryParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
    }
}
