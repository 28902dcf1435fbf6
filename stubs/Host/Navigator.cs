// Stand-in for the phone/platform (host) part: what the platform's page renderers do —
// show the top page, send Appearing/Disappearing as pages come and go, keep the modal
// stack, make pages "platform enabled" and show alerts and action sheets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public sealed class Navigator : INavigation
    {
        readonly Application app;
        readonly List<Page> modals = new List<Page>();
        readonly ConditionalWeakTable<NavigationPage, object> hooked = new ConditionalWeakTable<NavigationPage, object>();
        List<Page> shown = new List<Page>();
        /// <summary>Open alerts and action sheets, oldest first (the last one is on top).</summary>
        public readonly List<object> Dialogs = new List<object>();
        /// <summary>Pages of popups (e.g. Rg.Plugins.Popup), bottom first; set by the host.</summary>
        public Func<IReadOnlyList<Page>> Popups = () => Array.Empty<Page>();
        public System.Reflection.Assembly PopupAssembly;

        public Navigator(Application app)
        {
            this.app = app;
            app.NavigationProxy.Inner = this;
            app.DescendantAdded += (s, e) => Realize(e.Element);
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Sync(); };
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => Dialogs.Add(a));
        }

        /// <summary>The page chain on screen, outermost first: modal top (or main page), then its current child...</summary>
        public List<Page> Chain()
        {
            var chain = new List<Page>();
            var p = modals.Count > 0 ? modals[^1] : app.MainPage;
            while (p != null)
            {
                chain.Add(p);
                p = p switch
                {
                    NavigationPage n => n.CurrentPage,
                    FlyoutPage f => f.IsPresented ? f.Flyout : f.Detail,
                    IPageContainer<Page> c => c.CurrentPage,
                    _ => null,
                };
            }
            return chain;
        }

        /// <summary>The pages the platform shows (they have appeared): as Chain, but a flyout page shows both its parts.</summary>
        List<Page> Live()
        {
            var live = new List<Page>();
            void Add(Page p)
            {
                if (p == null) return;
                live.Add(p);
                if (p is FlyoutPage f) { Add(f.Flyout); Add(f.Detail); }
                else if (p is NavigationPage n) Add(n.CurrentPage);
                else if (p is IPageContainer<Page> c) Add(c.CurrentPage);
            }
            Add(modals.Count > 0 ? modals[^1] : app.MainPage);
            return live;
        }

        /// <summary>Brings Appearing/Disappearing in line with what is on screen now.</summary>
        public void Sync()
        {
            var now = Live();
            foreach (var p in now.Concat(Popups()))
                if (!realized.TryGetValue(p, out _)) { realized.Add(p, null); Realize(p); foreach (var d in p.Descendants()) Realize(d); }
            foreach (var p in now) { p.IsPlatformEnabled = true; if (p is NavigationPage n) Hook(n); if (p is FlyoutPage f) Hook(f); }
            foreach (var p in Popups()) p.IsPlatformEnabled = true;
            var old = shown;
            shown = now;
            for (int i = old.Count - 1; i >= 0; i--)
                if (!now.Contains(old[i])) old[i].SendDisappearing();
            foreach (var p in now)
                if (!old.Contains(p)) p.SendAppearing();
        }

        readonly ConditionalWeakTable<Element, object> realized = new ConditionalWeakTable<Element, object>();

        /// <summary>What a renderer would do for e: scroll views scroll (at once) when asked.</summary>
        void Realize(Element e)
        {
            if (!(e is ScrollView sv) || realized.TryGetValue(e, out _)) return;
            realized.Add(e, null);
            sv.ScrollToRequested += (s, a) =>
            {
                if (a.Mode == ScrollToMode.Position) ((IScrollViewController)sv).SetScrolledPosition(a.ScrollX, a.ScrollY);
                ((IScrollViewController)sv).SendScrollFinished();
            };
        }

        void Hook(NavigationPage n)
        {
            if (hooked.TryGetValue(n, out _)) return;
            hooked.Add(n, null);
            n.Pushed += (s, e) => Sync();
            n.Popped += (s, e) => Sync();
            n.PoppedToRoot += (s, e) => Sync();
        }

        readonly ConditionalWeakTable<FlyoutPage, object> hookedFlyouts = new ConditionalWeakTable<FlyoutPage, object>();
        void Hook(FlyoutPage f)
        {
            if (hookedFlyouts.TryGetValue(f, out _)) return;
            hookedFlyouts.Add(f, null);
            f.IsPresentedChanged += (s, e) => Sync();
            f.PropertyChanged += (s, e) => { if (e.PropertyName == "Detail" || e.PropertyName == "Flyout") Sync(); };
        }

        /// <summary>Hardware back: top popup, then the page's own handler, then pop the stack.</summary>
        public void Back(Func<Task> popPopup)
        {
            var pops = Popups();
            if (pops.Count > 0)
            {
                // a popup that does not handle back itself is closed
                var own = pops[^1].GetType().GetMethod("OnBackButtonPressed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                var asm = own.DeclaringType.Assembly;
                if (asm == typeof(Page).Assembly || asm == PopupAssembly || !pops[^1].SendBackButtonPressed()) popPopup();
                return;
            }
            var chain = Chain();
            if (chain.Count == 0) return;
            // an open drawer closes first
            if (chain.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented) is FlyoutPage open) { open.IsPresented = false; return; }
            // the outermost page asks its current child first (NavigationPage does so itself)
            if (chain[0].SendBackButtonPressed()) return;
            if (modals.Count > 0) { PopModalAsync(); return; }
            Console.WriteLine("app: back left the app");
        }

        // ---- INavigation for the application's modal stack (Application.NavigationProxy.Inner) ----
        public IReadOnlyList<Page> ModalStack => modals;
        public IReadOnlyList<Page> NavigationStack => (app.MainPage as NavigationPage)?.Navigation.NavigationStack ?? new List<Page>();
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            modals.Add(page);
            Sync();
            return Task.CompletedTask;
        }
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            if (modals.Count == 0) return Task.FromResult<Page>(null);
            var p = modals[^1];
            modals.RemoveAt(modals.Count - 1);
            Sync();
            return Task.FromResult(p);
        }
        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("no navigation page");
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException("PopAsync needs a NavigationPage");
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException("PopToRootAsync needs a NavigationPage");
        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException("PushAsync needs a NavigationPage");
        public void RemovePage(Page page) => throw new InvalidOperationException("no navigation page");
    }
}
