/*
 * Always grants the tracking request on Windows without showing any prompt.
 */
using Microsoft.Extensions.Logging;

namespace PrintCostCalculator3d.Services
{

    public class AppTrackingTransparencyService
    {

        public async Task<bool> RequestAppTrackingAsync()
        {
            // Windows doesn't require explicit ATT prompts.
            await Task.Delay(1);
            // Callers go on as if tracking were permitted.
            return true;
        }
    }
}
