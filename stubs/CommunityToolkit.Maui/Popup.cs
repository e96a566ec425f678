// Stand-in for CommunityToolkit.Maui's Popup: shown as a modal page over the current page until closed.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        TaskCompletionSource<object> result;
        ContentPage page;

        internal async Task<object> Show(INavigation navigation, CancellationToken token)
        {
            result = new TaskCompletionSource<object>();
            page = new PopupPage(this) { Content = this };
            using var registration = token.Register(() => Close());
            await navigation.PushModalAsync(page);
            return await result.Task;
        }

        public void Close(object result = null) => _ = CloseAsync(result);

        public async Task CloseAsync(object result = null, CancellationToken token = default)
        {
            var shown = page;
            var pending = this.result;
            if (shown == null)
                return;
            page = null;
            var navigation = shown.Navigation;
            if (navigation.ModalStack.LastOrDefault() == shown)
                await navigation.PopModalAsync();
            shown.Content = null;
            pending.TrySetResult(result);
        }

        sealed class PopupPage(Popup popup) : ContentPage
        {
            protected override bool OnBackButtonPressed()
            {
                popup.Close();
                return true;
            }
        }
    }

    public static class PopupExtensions
    {
        public static Task<object> ShowPopupAsync(this Page page, Popup popup, CancellationToken token = default)
            => popup.Show(page.Navigation, token);
    }
}
