/*
 * A loading-page contract; the pages call InitLoadingPage, then ShowLoadingPage, and
 * HideLoadingPage on success and on failure.
 */
using Xamarin.Forms;

namespace Solmedex
{
    public interface ILodingPageService
    {
        void InitLoadingPage(ContentPage loadingIndicatorPage = null);

        void ShowLoadingPage();

        void HideLoadingPage();
    }
}
