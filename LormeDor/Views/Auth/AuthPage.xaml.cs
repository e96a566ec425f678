/*
 * Passes the received AuthViewModel to BasePage first, then builds the page's XAML-defined
 * controls.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Auth
{
	public partial class AuthPage : BasePage
	{
		public AuthPage(AuthViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
		}
	}
}
