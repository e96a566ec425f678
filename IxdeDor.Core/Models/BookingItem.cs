using System;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;

namespace IxdeDor.Core.Models
{
    /// <summary>
    /// A single work booking returned in the bookings array of the API.
    /// Represents a booking with all its details including dates, status, client info and pay information.
    /// </summary>
    public partial class BookingItem : ObservableObject
    {
        /// <summary>
        /// The back office assigns the booking a code/number, for tracking purposes. Use this BookingCode wherever referring to a specific booking 
        /// e.g. password reset emails, cancelling a booking etc.
        /// </summary>
        [BsonId]
        [ObservableProperty]
        private int bookingId;

        /// <summary>
        /// Longitude of the booking location address (if available)
        /// </summary>
        [ObservableProperty]
        private double? addressLon;

        /// <summary>
        /// Latitude of the booking location address (if available)
        /// </summary>
        [ObservableProperty]
        private double? addressLat;

        /// <summary>
        /// Key determining if a booking can be cancelled for any of its dates. True when any data can be cancelled.
        /// </summary>
        [ObservableProperty]
        private bool canCancelBookingDates;

        /// <summary>
        /// Key determining if all dates can be cancelled for this booking, true when all dates cannot be cancelled.
        /// </summary>
        [ObservableProperty]
        private bool canCancelBooking;

        /// <summary>
        /// Code for the booking, provied by the back office, used for tracking and operational reasons
        /// </summary>
        [ObservableProperty]
        private string bookingCode;

        /// <summary>
        /// Concatenated display string for the booking start/finish dates e.g. "12/3/2026 9:00AM - 12/3/2026 1:00PM"
        /// </summary>
        [ObservableProperty]
        private string bookingDisplayDate;

        /// <summary>
        /// The start date of the booking in UTC
        /// </summary>
        [ObservableProperty]
        private DateTime bookingStartDate;

        /// <summary>
        /// The start time of the booking in HH:mm format
        /// </summary>
        [ObservableProperty]
        private string bookingStartTime;

        /// <summary>
        /// The finish date of the booking in UTC
        /// </summary>
        [ObservableProperty]
        private DateTime bookingFinishDate;

        /// <summary>
        /// The finish time of the booking in HH:mm format
        /// </summary>
        [ObservableProperty]
        private string bookingFinishTime;

        /// <summary>
        /// Current status of the booking using shared BookingStatus enum
        /// </summary>
        [ObservableProperty]
        private BookingStatus bookingStatus;

        /// <summary>
        /// Code provided by the back office for the client, used for tracking and operational reasons
        /// </summary>
        [ObservableProperty]
        private string clientCode;

        /// <summary>
        /// Name of the client for this booking
        /// </summary>
        [ObservableProperty]
        private string clientName;

        /// <summary>
        /// Address of the client for this booking
        /// </summary>
        [ObservableProperty]
        private string clientAddress;

        /// <summary>
        /// Post code of the client for this booking
        /// </summary>
        [ObservableProperty]
        private string clientPostCode;

        /// <summary>
        /// Name of the consultant assigned to this booking
        /// </summary>
        [ObservableProperty]
        private string consultant;

        /// <summary>
        /// Phone number of the consultant assigned to this booking
        /// </summary>
        [ObservableProperty]
        private string consultantPhone;

        /// <summary>
        /// Email of the consultant assigned to this booking
        /// </summary>
        [ObservableProperty]
        private string consultantEmail;

        /// <summary>
        /// The branch this booking is assigned to
        /// </summary>
        [ObservableProperty]
        private string branch;

        /// <summary>
        /// The pay code name for this booking (may differ from pay rate type name for some users)
        /// </summary>
        [ObservableProperty]
        private string payCodeName;

        /// <summary>
        /// The definition of the pay code (should usually align with the named pay rate type)
        /// </summary>
        [ObservableProperty]
        private string payCodeDefinition;

        /// <summary>
        /// The date this booking was confirmed, null if not confirmed yet
        /// </summary>
        [ObservableProperty]
        private DateTime? confirmedDate;

        /// <summary>
        /// The date this booking was rejected, null if not rejected
        /// </summary>
        [ObservableProperty]
        private DateTime? rejectedDate;

        /// <summary>
        /// The reason for rejection (may be blank for operational preferences)
        /// </summary>
        [ObservableProperty]
        private string rejectedReason;

        /// <summary>
        /// The location in which the booking is occuring
        /// </summary>
        [ObservableProperty]
        private string location;

        /// <summary>
        /// The general duties of this booking
        /// </summary>
        [ObservableProperty]
        private string duties;

        /// <summary>
        /// Any specific items relating to the dress code if relevant
        /// </summary>
        [ObservableProperty]
        private string dressCode;

        /// <summary>
        /// Specific safety risks to be aware of (may have been provided by the client)
        /// </summary>
        [ObservableProperty]
        private string safetyRisks;

        /// <summary>
        /// The ID of the client uniform template assigned to this booking, null if none assigned
        /// </summary>
        [ObservableProperty]
        private int? clientUniformTemplateId;

        /// <summary>
        /// The name of the client uniform template assigned to this booking
        /// </summary>
        [ObservableProperty]
        private string clientUniformTemplateName;

        /// <summary>
        /// The description of the client uniform template assigned to this booking
        /// </summary>
        [ObservableProperty]
        private string clientUniformTemplateDescription;

        /// <summary>
        /// The image URL of the client uniform template assigned to this booking
        /// </summary>
        [ObservableProperty]
        private string clientUniformTemplateImageUrl;

        /// <summary>
        /// The person at the site / relating to the booking that the attendee should report to
        /// </summary>
        [ObservableProperty]
        private string personReportingTo;

        /// <summary>
        /// The email of the person at the site that the attendee should report to
        /// </summary>
        [ObservableProperty]
        private string personReportingToEmail;

        /// <summary>
        /// The collection of work dates belonging to this booking
        /// </summary>
        [ObservableProperty]
        private System.Collections.ObjectModel.ObservableCollection<BookingWorkDate> workDates;

        /// <summary>
        /// The pay rate for attendee operational information for this booking
        /// </summary>
        [ObservableProperty]
        private decimal payRate;

        /// <summary>
        /// The total pay for attendee payroll or operational information for this booking
        /// </summary>
        [ObservableProperty]
        private decimal totalPay;

        /// <summary>
        /// Whether or not the booking can be currently accepted (true if booking pending and not already confirmed / rejected)
        /// </summary>
        [ObservableProperty]
        private bool canAcceptBooking;

        /// <summary>
        /// Whether or not the booking can be currently rejected (true if booking pending and not already confirmed / rejected)
        /// </summary>
        [ObservableProperty]
        private bool canRejectBooking;
    }
}
