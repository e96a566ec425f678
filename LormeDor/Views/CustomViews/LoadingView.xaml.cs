/*
 * Code-behind that only loads the view's XAML content and adds no behavior.
 */
namespace LormeDor.Views.CustomViews;

public partial class LoadingView : ContentView
{
    public LoadingView()
    {
        InitializeComponent();
    }
}
