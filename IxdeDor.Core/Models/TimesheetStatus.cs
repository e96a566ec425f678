/*
 * Three single-letter timesheet states; P, the first, is the default value.
 */
namespace IxdeDor.Core.Models;

public enum TimesheetStatus
{
    P,
    A,
    S
}
