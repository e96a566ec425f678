// Stands in for Android.OS, Android.Runtime, Android.Manifest and Android.Graphics (Mono.Android) as the app names them.
namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> values = new();

        public ICollection<string> KeySet() => values.Keys;

        public string GetString(string key) => values.GetValueOrDefault(key) as string;

        public void PutString(string key, string value) => values[key] = value;
    }

    public enum BuildVersionCodes { O = 26, UpsideDownCake = 34 }

    public static class Build
    {
        public static class VERSION
        {
            // The phone runs Android 14.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Graphics
{
    // MainActivity imports its static members; it uses none.
    public static class ImageDecoder
    {
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    // The Android build's generated resource ids; the app holds no resources that need ids here.
    public class ResourceConstant
    {
    }
}
