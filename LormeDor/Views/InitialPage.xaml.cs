/*
 * Passes its view model to BasePage, then builds the page's XAML layout.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views;

public partial class InitialPage : BasePage
{
    public InitialPage(InitialViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
