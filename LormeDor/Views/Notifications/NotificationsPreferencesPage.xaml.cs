/*
 * Notification preferences page that hands its view model to the base page, then loads its XAML
 * layout.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Notifications;

public partial class NotificationsPreferencesPage : BasePage
{
    public NotificationsPreferencesPage(NotificationsPreferencesViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
