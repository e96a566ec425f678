/*
 * Holds one booking's timesheet data as bindable state. For each private field marked
 * ObservableProperty, the CommunityToolkit source generator emits a matching public property,
 * named with an upper-case first letter, that raises change notifications when set. The class is
 * partial so the generated half can be merged in, and it inherits ObservableObject for the
 * notification plumbing. No logic runs here; other code sets and reads the values.
 */
using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;

namespace IxdeDor.Core.Models
{
    public partial class TimesheetItem : ObservableObject
    {
        /// <summary>
        /// Code should set the generated BookingId property rather than this field, because writing
        /// the field directly skips the change notification.
        /// </summary>
        [BsonId]
        [ObservableProperty]
        private int bookingId;

        [ObservableProperty]
        private string bookingCode;

        [ObservableProperty]
        private int bookingStatusId;

        [ObservableProperty]
        private string bookingStatus;

        [ObservableProperty]
        private string candidateCode;

        [ObservableProperty]
        private DateTime bookingStartDate;

        [ObservableProperty]
        private string bookingStartTime;

        [ObservableProperty]
        private DateTime bookingComputedStartDate;

        [ObservableProperty]
        private DateTime bookingFinishDate;

        [ObservableProperty]
        private string bookingFinishTime;
        [ObservableProperty]
        private DateTime bookingComputedFinishDate;

        [ObservableProperty]
        private string bookingDisplayDate;
        [ObservableProperty]
        private int candidateBookingStatusId;

        [ObservableProperty]
        private string candidateBookingStatus;

        [ObservableProperty]
        private TimesheetStatus timesheetStatus;

        [ObservableProperty]
        private string clientCode;

        [ObservableProperty]
        private string clientName;

        [ObservableProperty]
        private string consultant;

        [ObservableProperty]
        private string consultantEmail;

        [ObservableProperty]
        private string consultantPhone;

        [ObservableProperty]
        private string branch;

        [ObservableProperty]
        private string branchPhone;

        [ObservableProperty]
        private int payCodeId;

        [ObservableProperty]
        private string payCodeName;

        [ObservableProperty]
        private string payCodeDefinition;

        [ObservableProperty]
        private string personReportingTo;

        [ObservableProperty]
        private string personReportingToEmail;

        /// <summary>
        /// Hours, rate and pay use decimal, which stores base-10 fractions such as 7.5 exactly.
        /// </summary>
        [ObservableProperty]
        private decimal totalHours;

        [ObservableProperty]
        private decimal payRate;

        [ObservableProperty]
        private decimal totalPay;

        /// <summary>
        /// Both approval fields are nullable, so an item can carry no approval date or approver at
        /// all.
        /// </summary>
        [ObservableProperty]
        private DateTime? workHoursApprovedDate;

        [ObservableProperty]
        private int? workHoursApprovedBy;

        [ObservableProperty]
        private bool workHoursApprovedByClient;

        [ObservableProperty]
        private bool canUpdateTimesheetHours;

        /// <summary>
        /// Adding or removing work dates raises collection events on this collection itself, while
        /// assigning a whole new collection raises the WorkDates property change instead.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<TimesheetWorkDate> workDates;
    }
}
