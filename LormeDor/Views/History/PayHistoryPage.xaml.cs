/*
 * Pay history page, handing its injected view model to BasePage.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.History;

public partial class PayHistoryPage : BasePage
{
    public PayHistoryPage(PayHistoryViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
