/*
 * Holds the API base address and a flag for the local cache setting.
 */
namespace IxdeDor.Core.Models;

public class ApiSettings
{
    public string BaseUrl { get; set; }

    public bool LocalCacheEnabled { get; set; }
}
