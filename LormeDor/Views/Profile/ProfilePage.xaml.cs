/*
 * Profile page, handing its injected view model to BasePage.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Profile;

public partial class ProfilePage : BasePage
{
    public ProfilePage(ProfileViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
