/*
 * Bottom sheet whose BindingContext is the PartialShiftCancellationViewModel given to its
 * constructor, set after InitializeComponent.
 */
using LormeDor.ViewModels;
using The49.Maui.BottomSheet;

namespace LormeDor.Views.Popups.Sheets;

public partial class CancelShiftSheet : BottomSheet
{
    public CancelShiftSheet(PartialShiftCancellationViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
