/*
 * Gives the store or shop link for the paid version that fits the running device, and the list of
 * its selling points. The link is chosen per read from the MAUI device platform. The feature list
 * takes its texts from the localized Strings resources.
 */
using TelmeNia.Shared.Core.Documentation;
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;
using System.Collections.Generic;

namespace PrintCostCalculator3d.Models.Documentation
{
    public static class ProVersionManager
    {
        static string _proVersionIos = "https://apps.apple.com/us/app/3d-print-cost-calculator-pro/id0000000000";
        static string _proVersionAndroid = "https://play.google.com/store/apps/details?id=com.example.printcalc";
        static string _proVersionDesktop = "https://printcalc.example/produkt/3d-druckkosten-kalkulator-3-0-nextgen-multiplattform/";

        /// <summary>
        /// iOS and Android get their app store pages. Every other platform, such as Windows or
        /// macOS, falls through to the web shop page.
        /// </summary>
        public static string ProVersionLink
        {
            get
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    return _proVersionIos;
                if (DeviceInfo.Platform == DevicePlatform.Android)
                    return _proVersionAndroid;
                return _proVersionDesktop;
            }
        }

        /// <summary>
        /// A new list is built on each read, with each feature text taken from Strings at that
        /// moment. Callers therefore receive their own list to bind or change.
        /// </summary>
        public static List<ProVersionFeature> List
        {
            get
            {
                return new()
                {
                    new(){ Feature = Strings.ProVersionFeatureNoAds},
                    new(){ Feature = Strings.ProVersionFeatureExportToPdf},
                    new(){ Feature = Strings.ProVersionFeatureManageCustomers},
                    new(){ Feature = Strings.ProVersionFeatureApplyMachineHourRates},
                    new(){ Feature = Strings.ProVersionFeatureApplyTaxes},
                    new(){ Feature = Strings.ProVersionFeatureTrackServiceCosts},
                    new(){ Feature = Strings.ProVersionFeatureAndManyMoreDots},
                };
            }
        }
    }
}
