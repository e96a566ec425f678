/*
 * Notification details page; its injected view model goes to BasePage before InitializeComponent.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Notifications;

public partial class NotificationDetailsPage : BasePage
{
    public NotificationDetailsPage(NotificationDetailsViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
