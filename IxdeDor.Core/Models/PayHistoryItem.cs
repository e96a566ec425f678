/*
 * One payslip row, stored in LiteDB with PayslipId as its key, holding pay period, tax year,
 * payroll date, hours worked, and gross and net pay.
 */
namespace IxdeDor.Core.Models;

using System;
using LiteDB;
using CommunityToolkit.Mvvm.ComponentModel;

public partial class PayHistoryItem : ObservableObject
{
	[BsonId]
	[ObservableProperty]
	int payslipId;
	[ObservableProperty]
	int payPeriod;
	[ObservableProperty]
	int taxYear;
	[ObservableProperty]
	DateTimeOffset payrollDate;
	[ObservableProperty]
	double hoursWorked;
	[ObservableProperty]
	double grossPay;
	[ObservableProperty]
	double netPay;
}
