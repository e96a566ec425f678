/*
 * Shift details page that passes its injected view model to the base page's constructor, which
 * runs before the generated markup loads.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Shifts;

public partial class ShiftDetailsPage : BasePage
{
    public ShiftDetailsPage(ShiftDetailsViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
