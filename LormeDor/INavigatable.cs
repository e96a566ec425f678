/*
 * Hooks for arriving at and returning to a page; args may be null.
 */
namespace LormeDor
{
    public interface INavigatable
    {
        void OnNavigateBack(NavigationArgs args = null);

        void OnNavigateTo(NavigationArgs args = null);
    }
}
