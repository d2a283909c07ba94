/*
 * Change hooks that the property setters call after the new value is stored. The symbol hook and
 * the culture-code hook return early while IsLoading is set; otherwise they persist the value
 * through SettingsApp.SaveSetting, and the culture hooks also set RestartRequired.
 */
using TelmeNia.Maui;
using PrintCostCalculator3d.Models.Settings;
using System.Globalization;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCalculatorCurrencyPageViewModel
    {
        void OnOverwriteCurrencySymbolChanged(bool value)
        {
            if (IsLoading) return;

            SettingsApp.Calculator_OverwriteCurrencySymbol = value;
            SettingsApp.SaveSetting(setting => SettingsApp.Calculator_OverwriteCurrencySymbol);
            // With the flag off, the current culture's symbol is shown; with it on, the selected
            // culture's symbol. Either falls back to "€" when the culture is missing.
            CurrencySymbol = !value ? CurrentCulture?.NumberFormat?.CurrencySymbol ?? "€" : SelectedCulture?.NumberFormat?.CurrencySymbol ?? "€";
        }
        void OnOverwriteCultureCodeChanged(string? value)
        {
            if (IsLoading) return;

            SettingsApp.Calculator_OverwriteCurrencyCulture = value;
            SettingsApp.SaveSetting(setting => SettingsApp.Calculator_OverwriteCurrencyCulture);
            RestartRequired = true;
        }
        void OnSelectedCultureChanged(CultureInfo? value)
        {
            if (value is null) return;

            CurrencySymbol = value.NumberFormat.CurrencySymbol;
            // Runs even while loading; the code hook then returns early, so nothing is saved.
            OverwriteCultureCode = value.Name;
            if (!IsLoading)
            {
                RestartRequired = true;
            }
        }
    }
}
