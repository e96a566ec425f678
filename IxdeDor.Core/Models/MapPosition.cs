/*
 * Pairs a MAUI device Location with a text label to form a labelled map position.
 */
using Microsoft.Maui.Devices.Sensors;

namespace IxdeDor.Core.Models;

public class MapPosition
{
    public Location Location { get; set; }

    public string Label { get; set; }
}
