/*
 * Builds the sign-up view tree in code: three step panels whose visibility binds to view-model
 * state flags, with validation behaviors driving error labels and the Set Password button.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using LormeDor.ViewModels;
using LormeDor.Validators;
using LormeDor.Views.CustomViews;

namespace LormeDor.Views.Auth.SignUp;

public partial class SignUpPage : BasePage
{
	private ScrollView scroll;
	private VerticalStackLayout verificationForm;
	private EmailValidationBehavior email_validation;
	private CustomDatePicker datePicker;
	private VerticalStackLayout passwordForm;
	private Entry passwordInput;
	private PasswordValidationBehavior password_validation;
	private Label errorLabel;
	/// <summary>
	/// Bound to the password entry's text with ExactMatch, so IsValid means both passwords match.
	/// </summary>
	private RequiredStringValidationBehavior confirm_validation;
	private Grid successForm;

	private static T FindResource<T>(string key)
	{
		object value = null;
		// Yields default with no current application or absent key; a differently typed value
		// throws on the cast.
		return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? (T)value : default;
	}

	private void InitializeComponent()
	{
		Shell.SetNavBarIsVisible(this, false);

		var background = new LinearGradientBrush { EndPoint = new Point(0, 1) };
		background.GradientStops.Add(new GradientStop(Colors.White, 0.5f));
		background.GradientStops.Add(new GradientStop(FindResource<Color>("Primary"), 0.5f));
		Background = background;

		var content = new Grid
		{
			RowSpacing = 0,
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }
		};

		var header = new Grid
		{
			RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
			BackgroundColor = Colors.White
		};
		var banner = new Image
		{
			Source = ImageSource.FromFile("banner"),
			BackgroundColor = Colors.Transparent,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			HeightRequest = 200,
			Aspect = Aspect.AspectFit
		};
		Grid.SetRow(banner, 0);
		header.Add(banner);
		var wave = new Image
		{
			Source = ImageSource.FromFile("ic_wave.png"),
			BackgroundColor = Colors.Transparent,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			HeightRequest = 100,
			Aspect = Aspect.Fill
		};
		Grid.SetRow(wave, 1);
		header.Add(wave);
		content.Add(header);

		var forms = new VerticalStackLayout
		{
			BackgroundColor = FindResource<Color>("Primary"),
			Padding = new Thickness(0, 30, 0, 0)
		};
		Grid.SetRow(forms, 1);

		// Verification step
		verificationForm = new VerticalStackLayout
		{
			Margin = new Thickness(0),
			Spacing = 7,
			Padding = new Thickness(20, 0),
			VerticalOptions = LayoutOptions.Start,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor = FindResource<Color>("Primary")
		};
		Grid.SetRow(verificationForm, 1);
		verificationForm.SetBinding(IsVisibleProperty, "IsVerificationState");

		verificationForm.Add(new Label
		{
			Text = "Verify your details",
			Style = FindResource<Style>("heading2"),
			TextColor = FindResource<Color>("White"),
			HorizontalOptions = LayoutOptions.Center
		});
		verificationForm.Add(new Label
		{
			Margin = new Thickness(0, 3, 13, 0),
			Text = "We need to verify your details before we can progress with registration, please fill in the form below using the unique code we sent you via e-mail",
			Style = FindResource<Style>("body"),
			TextColor = FindResource<Color>("Gray300"),
			HorizontalTextAlignment = TextAlignment.Center,
			HorizontalOptions = LayoutOptions.Center
		});
		verificationForm.Add(new Label
		{
			Text = "E-Mail Address",
			Style = FindResource<Style>("body"),
			TextColor = FindResource<Color>("White"),
			HorizontalOptions = LayoutOptions.Start
		});

		var emailEntry = new Entry
		{
			Keyboard = Keyboard.Email,
			BackgroundColor = FindResource<Color>("White")
		};
		emailEntry.SetBinding(Entry.TextProperty, "Email");
		email_validation = new EmailValidationBehavior();
		emailEntry.Behaviors.Add(email_validation);
		verificationForm.Add(emailEntry);

		var emailError = new Label
		{
			Margin = new Thickness(0, 0, 0, 13),
			Style = FindResource<Style>("body"),
			TextColor = FindResource<Color>("Gray100"),
			Text = "Please enter a valid email"
		};
		emailError.SetBinding(IsVisibleProperty, new Binding("IsValid", converter: new InvertedBoolConverter(), source: email_validation));
		verificationForm.Add(emailError);

		verificationForm.Add(new Label
		{
			Text = "Candidate Code",
			Style = FindResource<Style>("body"),
			TextColor = FindResource<Color>("White"),
			HorizontalOptions = LayoutOptions.Start
		});

		var codeEntry = new Entry { BackgroundColor = FindResource<Color>("White") };
		codeEntry.SetBinding(Entry.TextProperty, "Code");
		verificationForm.Add(codeEntry);

		verificationForm.Add(new Label
		{
			Text = "Birth Date (optional)",
			Style = FindResource<Style>("body"),
			TextColor = FindResource<Color>("White"),
			HorizontalOptions = LayoutOptions.Start
		});

		datePicker = new CustomDatePicker
		{
			HeightRequest = 44,
			BackgroundColor = FindResource<Color>("White")
		};
		datePicker.SetBinding(CustomDatePicker.CustomDateProperty, "DateOfBirth");
		verificationForm.Add(datePicker);

		var verifyButton = new Button
		{
			Style = FindResource<Style>("BaseButton"),
			BackgroundColor = FindResource<Color>("Tertiary"),
			Text = "Verify My Details",
			Margin = new Thickness(0, 13)
		};
		verifyButton.SetBinding(Button.CommandProperty, "VerifyCommand");
		verificationForm.Add(verifyButton);
		forms.Add(verificationForm);

		// Password step
		passwordForm = new VerticalStackLayout
		{
			Spacing = 7,
			Padding = new Thickness(20, 0),
			Opacity = 0,
			BackgroundColor = FindResource<Color>("Primary"),
			VerticalOptions = LayoutOptions.Start,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(passwordForm, 1);
		passwordForm.SetBinding(IsVisibleProperty, "IsPasswordCreationState");

		passwordForm.Add(new Label
		{
			Margin = new Thickness(0, 0, 13, 0),
			Text = "Please create a password to complete your registration",
			Style = FindResource<Style>("heading1"),
			TextColor = FindResource<Color>("White"),
			HorizontalOptions = LayoutOptions.Center
		});
		passwordForm.Add(new Label
		{
			Text = "Password",
			Style = FindResource<Style>("heading2"),
			TextColor = FindResource<Color>("White"),
			HorizontalOptions = LayoutOptions.Start
		});

		passwordInput = new Entry
		{
			BackgroundColor = FindResource<Color>("White"),
			IsPassword = true
		};
		passwordInput.SetBinding(Entry.TextProperty, "Password");
		password_validation = new PasswordValidationBehavior();
		password_validation.PropertyChanged += password_validation_PropertyChanged;
		passwordInput.Behaviors.Add(password_validation);
		passwordForm.Add(passwordInput);

		errorLabel = new Label
		{
			Margin = new Thickness(0, 0, 13, 0),
			Style = FindResource<Style>("body"),
			TextColor = FindResource<Color>("Gray100"),
			Text = "Password should be at least 8 characters long"
		};
		errorLabel.SetBinding(IsVisibleProperty, new Binding("IsValid", converter: new InvertedBoolConverter(), source: password_validation));
		passwordForm.Add(errorLabel);

		passwordForm.Add(new Label
		{
			Text = "Confirm Password",
			Style = FindResource<Style>("heading2"),
			TextColor = FindResource<Color>("White"),
			HorizontalOptions = LayoutOptions.Start
		});

		var confirmEntry = new Entry
		{
			BackgroundColor = FindResource<Color>("White"),
			IsPassword = true
		};
		confirmEntry.SetBinding(Entry.TextProperty, "ConfirmPassword");
		confirm_validation = new RequiredStringValidationBehavior
		{
			ExactMatch = true,
			Flags = ValidationFlags.ValidateOnValueChanged
		};
		confirm_validation.SetBinding(RequiredStringValidationBehavior.RequiredStringProperty, new Binding("Text", source: passwordInput));
		confirmEntry.Behaviors.Add(confirm_validation);
		passwordForm.Add(confirmEntry);

		var confirmError = new Label
		{
			Margin = new Thickness(0, 0, 0, 13),
			Style = FindResource<Style>("body"),
			TextColor = FindResource<Color>("Gray100"),
			Text = "Passwords should match"
		};
		confirmError.SetBinding(IsVisibleProperty, new Binding("IsValid", converter: new InvertedBoolConverter(), source: confirm_validation));
		passwordForm.Add(confirmError);

		var setPasswordButton = new Button
		{
			Style = FindResource<Style>("BaseButton"),
			BackgroundColor = FindResource<Color>("Tertiary"),
			Text = "Set Password",
			Margin = new Thickness(0, 13)
		};
		setPasswordButton.SetBinding(IsEnabledProperty, new Binding("IsValid", source: confirm_validation));
		setPasswordButton.SetBinding(Button.CommandProperty, "RegisterCommand");
		passwordForm.Add(setPasswordButton);
		forms.Add(passwordForm);

		// Completed step
		successForm = new Grid
		{
			Opacity = 0,
			VerticalOptions = LayoutOptions.Start,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(successForm, 1);
		successForm.SetBinding(IsVisibleProperty, "IsCompletedState");

		var successContent = new VerticalStackLayout
		{
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.Center
		};
		successContent.Add(new Label
		{
			Text = "Registration is now completed, please log in",
			Margin = new Thickness(20),
			TextColor = FindResource<Color>("White"),
			Style = FindResource<Style>("heading2")
		});

		var loginButton = new Button
		{
			Style = FindResource<Style>("BaseButton"),
			BackgroundColor = FindResource<Color>("Tertiary"),
			Text = "Log In",
			Margin = new Thickness(15)
		};
		loginButton.SetBinding(Button.CommandProperty, "LoginCommand");
		successContent.Add(loginButton);
		successForm.Add(successContent);
		forms.Add(successForm);

		content.Add(forms);

		scroll = new ScrollView { Content = content };

		var backButton = new ImageButton
		{
			Margin = new Thickness(25, 16, 25, 0),
			HeightRequest = 40,
			WidthRequest = 40,
			CornerRadius = 20,
			VerticalOptions = LayoutOptions.Start,
			HorizontalOptions = LayoutOptions.Start,
			BackgroundColor = Colors.Transparent,
			BorderColor = Colors.Black,
			Source = ImageSource.FromFile("back")
		};
		Grid.SetRow(backButton, 0);
		backButton.SetBinding(ImageButton.CommandProperty, "NavigateBackCommand");

		var loading = new LoadingView();
		Grid.SetRow(loading, 0);
		loading.SetBinding(IsVisibleProperty, "IsBusy");

		var root = new Grid();
		root.Add(scroll);
		root.Add(backButton);
		root.Add(loading);
		Content = root;
	}
}
