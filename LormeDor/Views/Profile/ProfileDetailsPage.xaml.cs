/*
 * Page whose constructor passes the given view model to BasePage, then loads its XAML layout.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Profile;

public partial class ProfileDetailsPage : BasePage
{
	public ProfileDetailsPage(ProfileDetailsViewModel viewModel) 
		: base(viewModel)
	{
		InitializeComponent();
	}
}
