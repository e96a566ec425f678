/*
 * Describes one menu entry by its icon, display text and menu item type.
 */
namespace IxdeDor.Core.Models;

public class ListMenuItem
{
    public string Icon { get; set; }

    public string Text { get; set; }

    public MenuItemType Type { get; set; }
}
