/*
 * Menu entries with implicit values zero to three; Profile is the default.
 */
namespace IxdeDor.Core.Models;

public enum MenuItemType
{
    Profile,
    PaymentMethods,
    LogOut,
    DeleteAccount
}
