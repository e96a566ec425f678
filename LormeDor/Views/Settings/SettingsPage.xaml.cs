/*
 * Settings page that passes its constructor's view model to BasePage.
 */
using LormeDor.ViewModels;
using LormeDor.Views.Settings;

namespace LormeDor.Views.Settings;

public partial class SettingsPage : BasePage
{
	public SettingsPage(SettingsViewModel viewModel) : base(viewModel)
	{
		// Builds the controls declared in the page's XAML.
		InitializeComponent();
	}
}
