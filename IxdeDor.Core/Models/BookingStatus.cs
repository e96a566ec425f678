/*
 * Six single-letter booking states; the first, A, is the zero default value.
 */
namespace IxdeDor.Core.Models;

public enum BookingStatus
{
    A,
    U,
    C,
    S,
    R,
    F,
}
