/*
 * Async navigation by route string: forward, back, and showing popups.
 */
using System.Threading.Tasks;

namespace LormeDor
{
    public interface INavigationService
    {
        Task NavigateTo(string url);

        Task NavigateBack(string url);

        Task ShowPopup(string url);
    }
}
