/*
 * Carries an optional tax year for holiday pay; null leaves it unset.
 */
namespace IxdeDor.Core.Models;

using CommunityToolkit.Mvvm.ComponentModel;

public partial class HolidayPayParams : ObservableObject
{
	[ObservableProperty]
	int? taxYear;
}
