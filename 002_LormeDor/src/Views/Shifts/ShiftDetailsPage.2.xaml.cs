using The49.Maui.BottomSheet;
using LormeDor.Views.Operation;
using LormeDor;
using CommunityToolkit.Maui.Views;
using LormeDor.Views.Locations;
using LormeDor.Views.Upload;

namespace LormeDor.Views.Shifts
{
public partial class ShiftDetailsPage : BasePage
{
}
}
