/*
 * Reusable page header with a title, an optional back button and an optional right-hand button
 * with a count badge, all set through bindable properties. The five image, command and badge
 * properties share one change callback that recomputes which parts are visible. A button appears
 * only once both its image and its command are set.
 */
using System.Windows.Input;

namespace LormeDor.Views.CustomViews;

public partial class NavigationBar : ContentView
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(NavigationBar));

    /// <summary>
    /// Text defaults to black when no color is bound.
    /// </summary>
    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(NavigationBar), Colors.Black);

    public static readonly BindableProperty BackButtonImageProperty =
        BindableProperty.Create(nameof(BackButtonImage), typeof(ImageSource), typeof(NavigationBar), propertyChanged: OnPartChanged);

    public static readonly BindableProperty BackCommandProperty =
        BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(NavigationBar), propertyChanged: OnPartChanged);

    public static readonly BindableProperty RightImageProperty =
        BindableProperty.Create(nameof(RightImage), typeof(ImageSource), typeof(NavigationBar), propertyChanged: OnPartChanged);

    public static readonly BindableProperty RightCommandProperty =
        BindableProperty.Create(nameof(RightCommand), typeof(ICommand), typeof(NavigationBar), propertyChanged: OnPartChanged);

    /// <summary>
    /// Defaults to 0, which keeps the badge hidden; setting 0 again raises no change.
    /// </summary>
    public static readonly BindableProperty RightBadgeNumberProperty =
        BindableProperty.Create(nameof(RightBadgeNumber), typeof(int), typeof(NavigationBar), 0, propertyChanged: OnPartChanged);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public ImageSource BackButtonImage
    {
        get => (ImageSource)GetValue(BackButtonImageProperty);
        set => SetValue(BackButtonImageProperty, value);
    }

    public ICommand BackCommand
    {
        get => (ICommand)GetValue(BackCommandProperty);
        set => SetValue(BackCommandProperty, value);
    }

    public ImageSource RightImage
    {
        get => (ImageSource)GetValue(RightImageProperty);
        set => SetValue(RightImageProperty, value);
    }

    public ICommand RightCommand
    {
        get => (ICommand)GetValue(RightCommandProperty);
        set => SetValue(RightCommandProperty, value);
    }

    public int RightBadgeNumber
    {
        get => (int)GetValue(RightBadgeNumberProperty);
        set => SetValue(RightBadgeNumberProperty, value);
    }

    public NavigationBar()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs only when one of the five values changes, not at construction, so until then the parts
    /// keep the visibility they got from InitializeComponent.
    /// </summary>
    static void OnPartChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var bar = (NavigationBar)bindable;
        // Both values are checked on every call, so clearing either the image or the command hides
        // the button again.
        bar.backButton.IsVisible = bar.BackButtonImage is not null && bar.BackCommand is not null;
        bar.rightPart.IsVisible = bar.RightImage is not null && bar.RightCommand is not null;
        // Any positive count shows the badge, for example 3; 0 or a negative value hides it.
        bar.badge.IsVisible = bar.RightBadgeNumber > 0;
    }
}
