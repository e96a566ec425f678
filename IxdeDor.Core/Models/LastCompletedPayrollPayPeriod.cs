/*
 * Records the pay period, tax year and payroll date of the last completed payroll, as observable
 * properties.
 */
namespace IxdeDor.Core.Models;

using System;
using LiteDB;
using CommunityToolkit.Mvvm.ComponentModel;

public partial class LastCompletedPayrollPayPeriod : ObservableObject
{
	[ObservableProperty]
	int payPeriod;
	[ObservableProperty]
	int taxYear;
	[ObservableProperty]
	DateTimeOffset payrollDate;
}
