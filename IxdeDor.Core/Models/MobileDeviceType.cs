namespace IxdeDor.Core.Models;

/// <summary>
/// Device platforms numbered from one, so zero matches no named platform.
/// </summary>
public enum MobileDeviceType
{
    Ios = 1,
    Android = 2,
    Windows = 3,
}
