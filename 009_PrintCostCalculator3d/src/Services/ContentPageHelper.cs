using Microsoft.Maui.Graphics;
#if WINDOWS
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;
#endif

namespace PrintCostCalculator3d.Services;

public static class ContentPageHelper
{
    #region Methods
    public static void ApplyWindowsTranslucentGlassEffect(this ContentPage? p_oContentPage)
    {
        // Windows system backdrop
    #if WINDOWS
        p_oContentPage?.Handler?.PlatformView.SetSystemBackdrop();
        if(p_oContentPage is not null)
        {
            if(p_oContentPage.Shell is not null)
            {
                p_oContentPage.Shell.BackgroundColor = Colors.Transparent;
                p_oContentPage.BackgroundColor = Colors.Transparent;
            }
            else
            {
                p_oContentPage.BackgroundColor = Colors.Transparent;
            }
        }
    #endif
    }
    #endregion
}
