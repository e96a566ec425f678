/*
 * Builds the timesheets page, handing its view model to the base page and binding it.
 */
using LormeDor.ViewModels;
using Microsoft.Maui.Controls;

namespace LormeDor.Views.Timesheets;

public partial class TimesheetsPage : BasePage
{
	public TimesheetsPage(TimesheetsViewModel timesheetsVm) : base(timesheetsVm)
	{
		InitializeComponent();

		// Set after InitializeComponent so the XAML-declared bindings resolve against this view
		// model.
		BindingContext = timesheetsVm;
	}
}
