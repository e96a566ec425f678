/*
 * Bottom sheet whose BindingContext is the AcceptShiftConfirmationViewModel given to its
 * constructor.
 */
using LormeDor.ViewModels;
using The49.Maui.BottomSheet;

namespace LormeDor.Views.Popups.Sheets;

public partial class AcceptShiftSheet : BottomSheet
{
    public AcceptShiftSheet(AcceptShiftConfirmationViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
