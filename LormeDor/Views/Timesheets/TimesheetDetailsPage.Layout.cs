/*
 * Builds the timesheet details page in code. It first registers converters and three work-date
 * templates as page resources, then lays out a two-row grid. Row one holds the navigation bar. Row
 * two stacks a refreshable scroll view, a no-data label and a loading view on top of each other,
 * and bindings on IsBusy and Shift decide which one shows. Resources are added before any
 * GetResource lookup reads them.
 */
using System.Diagnostics;
using IxdeDor.Core.Models;
using LormeDor.Converters;
using LormeDor.ViewModels;
using LormeDor.Views.CustomViews;
using LormeDor.Views.TemplateSelectors;
using The49.Maui.BottomSheet;
using ToolkitConverters = CommunityToolkit.Maui.Converters;

namespace LormeDor.Views.Timesheets;

public partial class TimesheetDetailsPage : BasePage
{
	TimesheetDetailsViewModel _viewModel;

	void InitializeComponent()
	{
		Title = "ShiftDetailsPage";
		Shell.SetNavBarIsVisible(this, false);
		Shell.SetTabBarIsVisible(this, false);
		BackgroundColor = Colors.White;

		Resources.Add("AllTrueConverter", new ToolkitConverters.VariableMultiValueConverter { ConditionType = ToolkitConverters.MultiBindingCondition.All });
		Resources.Add("AnyTrueConverter", new ToolkitConverters.VariableMultiValueConverter { ConditionType = ToolkitConverters.MultiBindingCondition.Any });
		Resources.Add("StatusToBoolConverter", new ToolkitConverters.EnumToBoolConverter());

		var defaultTemplate = new DataTemplate(CreateDefaultWorkDateView);
		Resources.Add("default", defaultTemplate);
		var pastTemplate = new DataTemplate(CreatePastWorkDateView);
		Resources.Add("past", pastTemplate);
		var cancelledTemplate = new DataTemplate(CreateCancelledWorkDateView);
		Resources.Add("cancelled", cancelledTemplate);

		Resources.Add("workdateSelector", new WorkDateTemplateSelector
		{
			Default = defaultTemplate,
			Past = pastTemplate,
			Cancelled = cancelledTemplate
		});
		Resources.Add(new ResourceDictionary
		{
			{ "TimesheetStatusToStringConverter", new ToolkitConverters.EnumToBoolConverter() }
		});

		var rootGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star)
			}
		};

		var navigationBar = new NavigationBar();
		navigationBar.SetValue(NavigationBar.TitleProperty, "Timesheet Details");
		navigationBar.SetValue(NavigationBar.BackButtonImageProperty, ImageSource.FromFile("back"));
		navigationBar.SetBinding(NavigationBar.BackCommandProperty, "NavigateBackCommand");
		rootGrid.Add(navigationBar, 0, 0);

		var refreshView = new RefreshView();
		refreshView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: new ToolkitConverters.InvertedBoolConverter()));
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
		refreshView.SetBinding(RefreshView.CommandProperty, "RefreshDataCommand");

		var contentGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};

		var detailsLayout = new VerticalStackLayout { Margin = new Thickness(24, 12) };

		var summaryGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)
			}
		};

		var payRateLayout = new VerticalStackLayout { Spacing = 5, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
		payRateLayout.Add(new Label { Text = "Pay Rate", Style = (Style)GetResource("profileFieldName"), HorizontalOptions = LayoutOptions.Center });
		var payRateLabel = new Label { Style = (Style)GetResource("profileFieldValue"), HorizontalOptions = LayoutOptions.Center };
		payRateLabel.SetBinding(Label.TextProperty, new Binding("Shift.PayRate", converter: new CurrencyConverter()));
		payRateLayout.Add(payRateLabel);
		summaryGrid.Add(payRateLayout, 0, 0);

		var totalPayLayout = new VerticalStackLayout { Spacing = 5, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
		totalPayLayout.Add(new Label { Text = "Estimated Total Pay", Style = (Style)GetResource("profileFieldName"), HorizontalOptions = LayoutOptions.Center });
		var totalPayLabel = new Label { Style = (Style)GetResource("profileFieldValue"), HorizontalOptions = LayoutOptions.Center };
		totalPayLabel.SetBinding(Label.TextProperty, new Binding("Shift.TotalPay", converter: new CurrencyConverter()));
		totalPayLayout.Add(totalPayLabel);
		summaryGrid.Add(totalPayLayout, 1, 0);

		var statusLayout = new VerticalStackLayout { Spacing = 5, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
		statusLayout.Add(new Label { Text = "Status", Style = (Style)GetResource("profileFieldName"), HorizontalOptions = LayoutOptions.Center });
		var statusLabel = new Label { Style = (Style)GetResource("profileFieldValue"), HorizontalOptions = LayoutOptions.Center };
		statusLabel.SetBinding(Label.TextProperty, new Binding("Shift.TimesheetStatus", converter: new TimesheetStatusToStringConverter()));
		statusLayout.Add(statusLabel);
		summaryGrid.Add(statusLayout, 2, 0);

		detailsLayout.Add(summaryGrid);
		detailsLayout.Add(CreateSeparator());

		var infoGrid = new Grid
		{
			Margin = new Thickness(0, 0, 0, 30),
			RowSpacing = 16,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)
			},
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star)
			}
		};

		infoGrid.Add(new Label { Text = "Ref", Style = (Style)GetResource("profileFieldName") }, 0, 0);
		var bookingCodeLabel = new Label { Style = (Style)GetResource("profileFieldValue") };
		bookingCodeLabel.SetBinding(Label.TextProperty, "Shift.BookingCode");
		infoGrid.Add(bookingCodeLabel, 1, 0);

		infoGrid.Add(new Label { Text = "Client", Style = (Style)GetResource("profileFieldName") }, 0, 1);
		var clientLabel = new Label { Style = (Style)GetResource("profileFieldValue") };
		clientLabel.SetBinding(Label.TextProperty, "Shift.ClientName");
		infoGrid.Add(clientLabel, 1, 1);

		infoGrid.Add(new Label { Text = "Work as", Style = (Style)GetResource("profileFieldName") }, 0, 2);
		var payCodeDefinitionSpan = new Span();
		payCodeDefinitionSpan.SetBinding(Span.TextProperty, "Shift.PayCodeDefinition");
		var payCodeNameSpan = new Span();
		payCodeNameSpan.SetBinding(Span.TextProperty, new Binding("Shift.PayCodeName", stringFormat: " ({0})"));
		var workAsLabel = new Label
		{
			Style = (Style)GetResource("profileFieldValue"),
			FormattedText = new FormattedString { Spans = { payCodeDefinitionSpan, payCodeNameSpan } }
		};
		infoGrid.Add(workAsLabel, 1, 2);

		var approvedCaptionLabel = new Label { Text = "Work Hours Approved", Style = (Style)GetResource("profileFieldName") };
		approvedCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Shift.TimesheetStatus", converter: (IValueConverter)GetResource("StatusToBoolConverter"), converterParameter: TimesheetStatus.A));
		infoGrid.Add(approvedCaptionLabel, 0, 3);

		var approvedDateLabel = new Label { Style = (Style)GetResource("profileFieldValue") };
		approvedDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Shift.TimesheetStatus", converter: (IValueConverter)GetResource("StatusToBoolConverter"), converterParameter: TimesheetStatus.A));
		approvedDateLabel.SetBinding(Label.TextProperty, new Binding("Shift.WorkHoursApprovedDate", stringFormat: "{0:ddd dd MMM a\\t h:mm tt}"));
		infoGrid.Add(approvedDateLabel, 1, 3);

		detailsLayout.Add(infoGrid);

		detailsLayout.Add(new Label
		{
			Text = "Timesheet Date(s)",
			FontSize = 16,
			FontFamily = "OpenSansSemibold",
			TextColor = Colors.Black,
			HorizontalOptions = LayoutOptions.Start
		});
		detailsLayout.Add(CreateSeparator());

		var workDatesLayout = new StackLayout();
		workDatesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Shift.WorkDates");
		workDatesLayout.SetValue(BindableLayout.ItemTemplateSelectorProperty, GetResource("workdateSelector"));
		detailsLayout.Add(workDatesLayout);

		contentGrid.Add(detailsLayout, 0, 0);

		var changeHoursButton = new Button
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.EndAndExpand,
			WidthRequest = 300,
			HeightRequest = 48,
			FontFamily = "OpenSansSemibold",
			BackgroundColor = (Color)GetResource("Main"),
			BorderColor = (Color)GetResource("Main"),
			FontSize = 16,
			Margin = new Thickness(0, 30, 0, 15),
			TextColor = Colors.White,
			CornerRadius = 25,
			Text = "Change Hours"
		};
		changeHoursButton.SetBinding(VisualElement.IsVisibleProperty, "Shift.CanUpdateTimesheetHours");
		changeHoursButton.SetBinding(Button.CommandProperty, "EditDatesCommand");
		contentGrid.Add(changeHoursButton, 0, 1);

		refreshView.Content = new ScrollView { Content = contentGrid };
		rootGrid.Add(refreshView, 0, 1);

		var noDataLabel = new Label
		{
			Text = "No Shift data returned",
			Style = (Style)GetResource("heading2"),
			TextColor = (Color)GetResource("Gray500"),
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.Center
		};
		noDataLabel.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
		{
			Converter = (IMultiValueConverter)GetResource("AllTrueConverter"),
			Bindings =
			{
				new Binding("IsBusy", converter: new ToolkitConverters.InvertedBoolConverter()),
				new Binding("Shift", converter: new ToolkitConverters.IsNullConverter())
			}
		});
		rootGrid.Add(noDataLabel, 0, 1);

		var loadingView = new LoadingView();
		loadingView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
		rootGrid.Add(loadingView, 0, 1);

		Content = rootGrid;
	}

	static BoxView CreateSeparator()
	{
		// A one-unit-high light-gray rule placed between sections.
		return new BoxView
		{
			Margin = new Thickness(0, 10, 0, 12),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			HeightRequest = 1,
			Background = Brush.LightGray
		};
	}

	View CreateDefaultWorkDateView() => CreateWorkDateView(Colors.Black);

	View CreatePastWorkDateView() => CreateWorkDateView((Color)GetResource("Gray500"));

	/// <summary>
	/// Shows the date struck through. When CancelledReason is null, TargetNullValue shows plain
	/// "Cancelled" in place of "Cancelled: …".
	/// </summary>
	View CreateCancelledWorkDateView()
	{
		var layout = new VerticalStackLayout { Spacing = 4, Margin = new Thickness(0, 0, 0, 12) };
		var dateLabel = new Label { Style = (Style)GetResource("profileFieldName"), TextDecorations = TextDecorations.Strikethrough };
		dateLabel.SetBinding(Label.TextProperty, new Binding("BookingDate", stringFormat: "{0:ddd dd MMM yyyy}"));
		layout.Add(dateLabel);
		var reasonLabel = new Label { Style = (Style)GetResource("profileFieldValue"), TextColor = Colors.Red };
		reasonLabel.SetBinding(Label.TextProperty, new Binding("CancelledReason", stringFormat: "Cancelled: {0}") { TargetNullValue = "Cancelled" });
		layout.Add(reasonLabel);
		return layout;
	}

	View CreateWorkDateView(Color textColor)
	{
		var layout = new VerticalStackLayout { Spacing = 4, Margin = new Thickness(0, 0, 0, 12) };
		var dateLabel = new Label { Style = (Style)GetResource("profileFieldName"), TextColor = textColor };
		dateLabel.SetBinding(Label.TextProperty, new Binding("BookingDate", stringFormat: "{0:ddd dd MMM yyyy}"));
		layout.Add(dateLabel);
		var timesLabel = new Label { Style = (Style)GetResource("profileFieldValue"), TextColor = textColor };
		// Zero-pads each part, so 7, 5, 15, 30 shows as "07:05 - 15:30".
		timesLabel.SetBinding(Label.TextProperty, new MultiBinding
		{
			StringFormat = "{0:00}:{1:00} - {2:00}:{3:00}",
			Bindings = { new Binding("StartTimeHours"), new Binding("StartTimeMinutes"), new Binding("FinishTimeHours"), new Binding("FinishTimeMinutes") }
		});
		layout.Add(timesLabel);
		var breakLabel = new Label { Style = (Style)GetResource("profileFieldValue"), TextColor = textColor };
		// Break hours are not padded and trailing zeros in the total are dropped, so 0, 30, 7.5
		// shows as "Break 0:30, Total 7.5 h".
		breakLabel.SetBinding(Label.TextProperty, new MultiBinding
		{
			StringFormat = "Break {0}:{1:00}, Total {2:0.##} h",
			Bindings = { new Binding("BreakHours"), new Binding("BreakMinutes"), new Binding("TotalHours") }
		});
		layout.Add(breakLabel);
		return layout;
	}

	object GetResource(string key)
	{
		// Page resources win over application resources. Null comes back when neither has the key.
		if (Resources.TryGetValue(key, out var value))
			return value;

		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;

		return null;
	}
}
