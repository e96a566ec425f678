/*
 * Holds one holiday-pay deduction record for a pay period and tax year, along with its payslip,
 * timesheet and work-period dates. Each field becomes a generated observable property, so bound
 * views update when a value changes.
 */
namespace IxdeDor.Core.Models;

using System;
using LiteDB;
using CommunityToolkit.Mvvm.ComponentModel;

public partial class HolidayPayItem : ObservableObject
{
	[BsonId]
	[ObservableProperty]
	int payslipId;

	[ObservableProperty]
	string timesheetId;

	[ObservableProperty]
	int payPeriod;
	[ObservableProperty]
	int taxYear;
	[ObservableProperty]
	int deductionId;
	[ObservableProperty]
	string deductionName;
	[ObservableProperty]
	bool beforeTax;
	[ObservableProperty]
	double amount;
	[ObservableProperty]
	DateTimeOffset recordDate;
	[ObservableProperty]
	DateTimeOffset workPeriodStartDate;
	[ObservableProperty]
	DateTimeOffset workPeriodEndDate;
}
