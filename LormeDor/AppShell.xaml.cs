/*
 * Whenever the tab bar raises a property change, every tab other than the selected one that has
 * pages pushed above its root has those pages popped without animation. Returning to such a tab
 * then shows its first page.
 */
using LormeDor.Views;
using LormeDor.Views.Auth;
using LormeDor.Views.History;
using LormeDor.Views.Home;
using LormeDor.Views.Shifts;
using System.ComponentModel;
using static System.Net.Mime.MediaTypeNames;
using Application = Microsoft.Maui.Controls.Application;

namespace LormeDor;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }

    void mainTab_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (sender is TabBar tabBar)
        {
            foreach (var tab in tabBar.Items)
            {
                if(tab.Navigation.NavigationStack.Count > 1)
                {
                    // The selected tab keeps its stack, so only tabs the user has left are reset.
                    if (tab != tabBar.CurrentItem)
                    {
                        // The pops are queued on the dispatcher instead of running inside the
                        // property-change handler itself.
                        Dispatcher.Dispatch(() =>
                        {
                            // The count is taken once, as each pop shortens the stack.
                            for (int i = 0, pushed = tab.CurrentItem.Navigation.NavigationStack.Count - 1; i < pushed; i++)
                            {
                                tab.CurrentItem.Navigation.PopAsync(false);
                            }
                        });
                    }
                }
            }
        }
    }
}
