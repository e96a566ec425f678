/*
 * Notifications list page; the injected view model goes to BasePage first.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Notifications;

public partial class NotificationsPage : BasePage
{
    public NotificationsPage(NotificationsViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
