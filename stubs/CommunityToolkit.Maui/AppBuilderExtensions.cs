// Stand-in for the CommunityToolkit.Maui package: the builder hook and the toolkit's XAML namespace.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

// The app imports these namespaces without using a member of them.
namespace CommunityToolkit.Maui.Alerts { internal static class NamespaceMarker { } }
namespace CommunityToolkit.Maui.Core { internal static class NamespaceMarker { } }
namespace CommunityToolkit.Maui.Core.Extensions { internal static class NamespaceMarker { } }
