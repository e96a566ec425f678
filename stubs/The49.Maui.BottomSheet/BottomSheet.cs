// Stand-in for The49.Maui.BottomSheet: a sheet shown as a modal page over the current page until dismissed.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("https://schemas.the49.com/dotnet/2023/maui", "The49.Maui.BottomSheet")]

namespace The49.Maui.BottomSheet
{
    public class BottomSheet : ContentView
    {
        ContentPage page;

        public async Task ShowAsync(bool animated = true)
        {
            var navigation = Application.Current?.Windows.FirstOrDefault()?.Page?.Navigation
                ?? throw new InvalidOperationException("There is no window to show the sheet in.");
            page = new SheetPage(this) { Content = this };
            await navigation.PushModalAsync(page, animated);
        }

        public async Task DismissAsync(bool animated = true)
        {
            var shown = page;
            if (shown == null)
                return;
            page = null;
            if (shown.Navigation.ModalStack.LastOrDefault() == shown)
                await shown.Navigation.PopModalAsync(animated);
            shown.Content = null;
        }

        sealed class SheetPage(BottomSheet sheet) : ContentPage
        {
            protected override bool OnBackButtonPressed()
            {
                _ = sheet.DismissAsync();
                return true;
            }
        }
    }
}
