/*
 * Bottom sheet that loads its XAML and sets no binding context.
 */
using The49.Maui.BottomSheet;

namespace LormeDor.Views.Popups.Sheets;

public partial class TimesheetEditDatesSheet : BottomSheet
{
    public TimesheetEditDatesSheet()
    {
        InitializeComponent();
    }
}
