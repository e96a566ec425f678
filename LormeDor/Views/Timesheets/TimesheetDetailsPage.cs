/*
 * Timesheet details page that takes its view model through the constructor, passes it to BasePage,
 * then builds its layout.
 */
using LormeDor.ViewModels;

namespace LormeDor.Views.Timesheets;
public partial class TimesheetDetailsPage : BasePage
{
    #region Constructors
    /// <summary>
    /// The base constructor runs first, so BasePage gets the view model before the layout is built.
    /// </summary>
    public TimesheetDetailsPage(TimesheetDetailsViewModel viewModel)
        : base(viewModel)
    {
        // Builds the page in code (TimesheetDetailsPage.Layout.cs).
        InitializeComponent();
    }
    #endregion
}   // TimesheetDetailsPage
