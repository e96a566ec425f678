/*
 * Builds the page from its XAML after passing the supplied view model to BasePage's constructor.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Profile;

public partial class BankDetailsPage : BasePage
{
    public BankDetailsPage(BankDetailsViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
