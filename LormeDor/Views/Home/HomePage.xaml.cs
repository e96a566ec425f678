/*
 * Home page, handing its injected view model to BasePage.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Home;

public partial class HomePage : BasePage
{
    public HomePage(HomeViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
