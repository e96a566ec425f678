/*
 * Shifts page that receives its view model by constructor and passes it to BasePage.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Shifts;

public partial class ShiftsPage : BasePage
{
	public ShiftsPage(ShiftsViewModel viewModel):base(viewModel)
	{
		InitializeComponent();
	}
}
