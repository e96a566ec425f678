/*
 * Builds the preload page from its XAML markup and hands the injected view model to the base page
 * constructor.
 */
using CommunityToolkit.Maui.Behaviors;
using Plugin.Firebase.CloudMessaging;
using LormeDor.ViewModels;

namespace LormeDor.Views;

public partial class PreloadPage : BasePage
{
	public PreloadPage(PreloadViewModel viewModel) : base(viewModel)
	{
		InitializeComponent();
	}
}
