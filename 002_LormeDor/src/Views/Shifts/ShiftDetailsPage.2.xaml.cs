using The49.Maui.BottomSheet;
using LormeDor;
using CommunityToolkit.Maui.Views;

namespace LormeDor.Views.Shifts
{
public partial class ShiftDetailsPage : BasePage
{
}
}
