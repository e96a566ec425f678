/*
 * Named action kinds, numbered from one so the default zero matches none.
 */
namespace IxdeDor.Core.Models;

public enum ActionType
{
    ShiftAcceptRequest = 1,
    ShiftConfirmed = 2,
    ShiftUpdated = 3,
    ShiftCancelled = 4,
    ShiftDeleted = 5
}
