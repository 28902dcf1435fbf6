// Stand-in for the Rg.Plugins.Popup package: a popup page and the old static
// PopupNavigation API (1.0.x form) that keeps popups on a plain in-memory stack.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public static class PopupNavigation
    {
        private static readonly List<PopupPage> stack = new List<PopupPage>();

        // Host member: the popups currently shown, bottom first.
        public static IReadOnlyList<PopupPage> PopupStack
        {
            get { return stack.AsReadOnly(); }
        }

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            stack.Add(page);
            if (page.Parent == null && Application.Current != null)
                page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        // Popping with nothing shown does nothing.
        public static Task PopAsync(bool animate = true)
        {
            if (stack.Count > 0)
                Remove(stack[stack.Count - 1]);
            return Task.CompletedTask;
        }

        public static Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
                Remove(stack[stack.Count - 1]);
            return Task.CompletedTask;
        }

        private static void Remove(PopupPage page)
        {
            stack.RemoveAt(stack.Count - 1);
            page.SendDisappearing();
            if (page.Parent == Application.Current)
                page.Parent = null;
        }
    }
}
