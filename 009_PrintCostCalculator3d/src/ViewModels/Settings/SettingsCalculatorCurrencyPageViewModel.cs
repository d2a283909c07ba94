/*
 * Backs a settings page where the user can replace the calculator's currency symbol with the
 * symbol of another culture. The constructor takes both cultures from LocalizationManager,
 * subscribes to user-data changes and calls LoadSettings. LoadSettings fills the culture list and
 * reads the stored flag and culture code while IsLoading is set, so the change hooks update fields
 * without saving anything. Each setter stores the value, runs its hook and then raises
 * PropertyChanged, so setting SelectedCulture cascades into CurrencySymbol and
 * OverwriteCultureCode.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;


namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCalculatorCurrencyPageViewModel : AppViewModel
    {
        #region Settings

        /// <summary>
        /// Mirrors the stored Calculator_OverwriteCurrencySymbol setting; its hook runs after the
        /// field is assigned, so the hook sees the new value.
        /// </summary>
        bool overwriteCurrencySymbol = false;
        public bool OverwriteCurrencySymbol
        {
            get => overwriteCurrencySymbol;
            set
            {
                if (overwriteCurrencySymbol == value) return;

                OnPropertyChanging();
                overwriteCurrencySymbol = value;
                OnOverwriteCurrencySymbolChanged(value);
                OnPropertyChanged();
            }
        }

        string currencySymbol = "€";
        public string CurrencySymbol
        {
            get => currencySymbol;
            set
            {
                if (currencySymbol == value) return;

                OnPropertyChanging();
                currencySymbol = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds a culture name that LoadSettings matches against CultureInfo.Name; when it is
        /// empty, LoadSettings selects CurrentCulture instead.
        /// </summary>
        private string overwriteCultureCode = string.Empty;
        /// <summary>
        /// Name of the overwrite culture code
        /// </summary>
        public string OverwriteCultureCode
        {
            get => overwriteCultureCode;
            set
            {
                if (overwriteCultureCode == value) return;

                OnPropertyChanging();
                overwriteCultureCode = value;
                OnOverwriteCultureCodeChanged(value);
                OnPropertyChanged();
            }
        }

        CultureInfo currentCulture = null;
        /// <summary>
        /// The current culture without overwriting them
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                if (Equals(currentCulture, value)) return;

                OnPropertyChanging();
                currentCulture = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Changing this also rewrites CurrencySymbol and OverwriteCultureCode; a null value is
        /// stored but leaves both of them untouched.
        /// </summary>
        CultureInfo selectedCulture;
        /// <summary>
        /// The selected culture in the overwrite drop down
        /// </summary>
        public CultureInfo SelectedCulture
        {
            get => selectedCulture;
            set
            {
                if (Equals(selectedCulture, value)) return;

                OnPropertyChanging();
                selectedCulture = value;
                OnSelectedCultureChanged(value);
                OnPropertyChanged();
            }
        }

        ObservableCollection<CultureInfo> cultures = [];
        public ObservableCollection<CultureInfo> Cultures
        {
            get => cultures;
            set
            {
                if (Equals(cultures, value)) return;

                OnPropertyChanging();
                cultures = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Constructor
        public SettingsCalculatorCurrencyPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Set before the cultures are assigned, so the SelectedCulture hook neither saves nor
            // flags a restart during construction.
            IsLoading = true;
            if (LocalizationManager is not null)
            {
                CurrentCulture = LocalizationManager.CurrentCulture;
                SelectedCulture = LocalizationManager.CurrentCulture;
            }
            // Lets the page reload when user data changes; the finalizer below removes this
            // handler.
            FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();
        }
        ~SettingsCalculatorCurrencyPageViewModel()
        {
            FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion

        #region Methods

        void LoadSettings()
        {
            base.LoadSettings();
            // Set after the base call, so the hooks triggered below update values without
            // persisting them or setting RestartRequired.
            IsLoading = true;

            // Drops neutral cultures and cultures without a display name, so en-US stays in the
            // list but en does not.
            Cultures = new(CultureInfo.GetCultures(CultureTypes.AllCultures).
                Where(c => !c.IsNeutralCulture && !String.IsNullOrEmpty(c.DisplayName)).
                ToList());
            OverwriteCurrencySymbol = SettingsApp.Calculator_OverwriteCurrencySymbol;
            OverwriteCultureCode = SettingsApp.Calculator_OverwriteCurrencyCulture;
            // With a stored code, the first culture whose Name matches is selected, and an unknown
            // code yields null, which the hook ignores. With no code, CurrentCulture is used; it
            // equals the value set in the constructor, so no hook runs.
            SelectedCulture = !string.IsNullOrEmpty(OverwriteCultureCode) ? Cultures.FirstOrDefault(ci => ci.Name == OverwriteCultureCode) : CurrentCulture;
            // Selecting a culture above set the symbol from that culture; without the override
            // flag, the current culture's symbol replaces it, falling back to "$" when no culture
            // is known.
            if (!OverwriteCurrencySymbol)
            {
                CurrencySymbol = CurrentCulture?.NumberFormat?.CurrencySymbol ?? "$";
            }
            IsLoading = false;
        }
        /// <summary>
        /// Only UserDataChangedEventArgs triggers a reload, and that reload is queued through
        /// DispatchManager.Instance.
        /// </summary>
        void Instance_UserDataChanged(object sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);
            DispatchManager.Instance.Dispatch(() =>
            {
                if (e is UserDataChangedEventArgs)
                {
                    LoadSettings();
                }
            });
        }
        #endregion
    }
}
