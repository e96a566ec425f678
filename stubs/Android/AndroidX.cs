// Stands in for AndroidX.Core (ContextCompat, ActivityCompat): runtime permission checks and requests.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            context is Activity activity && activity.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        // True after the user has refused the permission once; the phone's user grants every request.
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            activity.GrantedPermissions.UnionWith(permissions);
    }
}
