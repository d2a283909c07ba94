/*
 * Backs a modal page that creates or edits one procedure calculation parameter. Navigation
 * supplies an optional "preset" flag and a parameter object, and assigning that object fires
 * OnCalculationParameterChanged. The handler decides whether the page is in edit mode and copies
 * the object's fields into the bound properties. Each price-related property change recomputes
 * CalculatedPrice. Save copies the bound values onto the existing object or a new one, stores it
 * through DatabaseHandler, sets AppData.DataChanged and navigates back with the item.
 */
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.ViewModels;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewProcedureCalculationParameterModalPageViewModel : AppViewModel, Microsoft.Maui.Controls.IQueryAttributable
    {
        #region Bindings
        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial bool HasChanges { get; set; }

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial bool IsEdit { get; set; } = false;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial bool ShowAdditionalAttributes { get; set; } = true;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial ProcedureCalculationParameter? CalculationParameter { get; set; } = default;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial bool Preset { get; set; } = false;

        /// <summary>
        /// A fresh Guid per view model instance. It becomes the key of a newly created record, and
        /// LoadItemForEdit replaces it with the loaded item's Id only when not in preset mode.
        /// </summary>
        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Name, Description and the numeric fields below re-query SaveCommand_CanExcecute on every
        /// change, so the save button enables and disables as the user types.
        /// </summary>
        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        [CommunityToolkit.Mvvm.ComponentModel.NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Name { get; set; } = string.Empty;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        [CommunityToolkit.Mvvm.ComponentModel.NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Description { get; set; } = string.Empty;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial ProcedureCalculationType Type { get; set; } = ProcedureCalculationType.Piece;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        [CommunityToolkit.Mvvm.ComponentModel.NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double QuantityInPackage { get; set; } = 1;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        [CommunityToolkit.Mvvm.ComponentModel.NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double AmountTakenForCalculation { get; set; } = 1;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        [CommunityToolkit.Mvvm.ComponentModel.NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double WearFactor { get; set; } = 1;

        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        [CommunityToolkit.Mvvm.ComponentModel.NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double Price { get; set; } = 1;

        /// <summary>
        /// Derived only by GetCalculatedPrice from the change handlers at the bottom. Until one of
        /// them runs it keeps its initial value of 1.
        /// </summary>
        [CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute]
        public partial double CalculatedPrice { get; set; } = 1;
        #endregion

        #region Constructors
        /// <summary>
        /// LoadSettings runs here so ShowAdditionalAttributes reflects the stored setting before
        /// the page binds to it.
        /// </summary>
        public NewProcedureCalculationParameterModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider)
            : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// IsLoading is true while the setting is copied in, so OnShowAdditionalAttributesChanged
        /// does not write the same value straight back to settings.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            // Load the settings
            ShowAdditionalAttributes = SettingsApp.Material_ShowAdditionalAttributes;


            IsLoading = false;
        }

        [RelayCommand]
        Task GoBack() => Back();


        /// <summary>
        /// Busy is cleared and IsRefreshing reset on the dispatcher after the try block, so the
        /// indicator stops even when the awaited work throws.
        /// </summary>
        [RelayCommand]
        private async Task Refresh()
        {
            try
            {
                // Set busy state
                await SetBusyAsync(true, Dispatcher);

                await Task.Delay(10);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await DispatchManager.Instance.DispatchAsync(
                () =>
                {
                    // Toggle off the busy indicator on the MainThread
                    SetBusy(false);

                    IsRefreshing = false;
                }, false);
        }

        #endregion

        #region Commands
        /// <summary>
        /// Saving needs a non-empty Name and Description, positive QuantityInPackage and Price, and
        /// at least one of WearFactor or AmountTakenForCalculation above zero. Example: Name "A",
        /// Description "B", quantity 1, price 5, wear 0, amount 1 gives true, while the same values
        /// with price 0 give false.
        /// </summary>
        bool SaveCommand_CanExcecute()
        {
            if (Name?.Length > 0)
            {
                if (Description?.Length > 0 && QuantityInPackage > 0 && Price > 0 && ((WearFactor > 0) || (AmountTakenForCalculation > 0)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The property writes run on the dispatcher because the object and these properties are
        /// bound to the UI. In edit mode the instance received through navigation is changed in
        /// place, so holders of that reference see the new values.
        /// </summary>
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                await DispatchManager.Instance.DispatchAsync(
                    () =>
                    {
                        if (IsEdit && CalculationParameter != null)
                        {
                            CalculationParameter.Name = Name;
                            CalculationParameter.Description = Description;
                            CalculationParameter.Type = Type;
                            CalculationParameter.QuantityInPackage = QuantityInPackage;
                            CalculationParameter.AmountTakenForCalculation = AmountTakenForCalculation;
                            CalculationParameter.Price = Price;
                            CalculationParameter.WearFactor = WearFactor;
                        }
                        else
                        {
                            // Assigning a new object fires OnCalculationParameterChanged. Outside
                            // preset mode that sets IsEdit to true and reloads the same values, so
                            // a second save on this page updates this record rather than creating
                            // another.
                            CalculationParameter = new()
                            {
                                Id = this.Id,
                                Name = Name,
                                Description = Description,
                                Type = Type,
                                QuantityInPackage = QuantityInPackage,
                                AmountTakenForCalculation = AmountTakenForCalculation,
                                Price = Price,
                                WearFactor = WearFactor
                            };
                        }
                    }
                    , false);
                //Save the item
                await DatabaseHandler.Instance.SetCalculationProcedureParameterWithChildrenAsync(CalculationParameter);
                // Marks data as changed so pages that check this flag on load refresh their lists.
                AppData.DataChanged = true;

                // The saved item goes back under the same "calculationparameter" key that
                // ApplyQueryAttributes reads, so the previous page can pick it up.
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>
                {
                    {"calculationparameter", CalculationParameter}
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Outside the try block, so busy is cleared whether saving succeeded or logged an
            // error.
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Weight: Price 30 with WearFactor 250 gives 30 / 100 * 250 = 75. Piece: Price 20,
        /// QuantityInPackage 4 and AmountTakenForCalculation 2 give 20 / 4 * 2 = 10. Any other type
        /// yields 0.
        /// </summary>
        double GetCalculatedPrice() => Type switch
        {
            ProcedureCalculationType.Weight => (Price / 100) * WearFactor,
            ProcedureCalculationType.Piece => (Price / QuantityInPackage) * AmountTakenForCalculation,
            _ => 0,
        };
        #endregion

        #region Data handling
        /// <summary>
        /// In preset mode the fresh Id is kept, so saving produces a new record seeded from the
        /// preset. Each assignment fires its own change handler, so CalculatedPrice is recomputed
        /// several times from partly loaded values and is consistent only after the last field is
        /// set.
        /// </summary>
        void LoadItemForEdit()
        {
            try
            {
                if (CalculationParameter != null)
                {
                    if (!Preset)
                        Id = CalculationParameter.Id;
                    Name = CalculationParameter.Name;
                    Description = CalculationParameter.Description;
                    Type = CalculationParameter.Type;
                    Price = CalculationParameter.Price;
                    WearFactor = CalculationParameter.WearFactor;
                    AmountTakenForCalculation = CalculationParameter.AmountTakenForCalculation;
                    QuantityInPackage = CalculationParameter.QuantityInPackage;
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs OnLoadedAsync on the thread pool without awaiting it. Errors are logged inside
        /// OnLoadedAsync rather than surfacing here.
        /// </summary>
        public void Pages_Loaded(object? sender, EventArgs e) => _ = Task.Run(OnLoadedAsync);

        /// <summary>
        /// Refresh runs only when some save has set AppData.DataChanged. The flag is then cleared
        /// and the time recorded, so later loads skip the refresh until data changes again.
        /// </summary>
        async Task OnLoadedAsync()
        {
            try
            {
                // Only refresh data if data flag is set
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, true);
            }
        }

        /// <summary>
        /// On the first appearance, IsStartUp skips reloading because the constructor has already
        /// loaded settings. Later appearances reload settings and start the load logic.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                if (!IsStartUp)
                {
                    LoadSettings();

                    _ = Task.Run(OnLoadedAsync);
                }

            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Queued on the dispatcher so IsStartUp and the busy state change on the UI thread
            // after the work above.
            _ = DispatchManager.Instance.Dispatch(
                () =>
                {
                    IsStartUp = false;
                    SetBusy(false);
                }, false);
        }
        #endregion

        #region Query para
        /// <summary>
        /// "preset" is read before "calculationparameter" on purpose: OnCalculationParameterChanged
        /// checks Preset, so it must already hold the new value when the parameter is assigned.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("preset", out object? pre) && pre is bool isPre)
            {
                Preset = isPre;

                // The generated setter notifies only when the value differs, so this raises the
                // notification even when the same value arrives again.
                OnPropertyChanged(nameof(Preset));
            }
            if (query.TryGetValue("calculationparameter", out object? item) && item is ProcedureCalculationParameter cal)
            {
                CalculationParameter = cal;

                OnPropertyChanged(nameof(CalculationParameter));
            }
        }
        #endregion

        #region Changed
        /// <summary>
        /// Persists the toggle only for user changes, not while LoadSettings is copying the stored
        /// value in.
        /// </summary>
        partial void OnShowAdditionalAttributesChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Material_ShowAdditionalAttributes = value;
                SettingsApp.SaveSetting(setting => SettingsApp.Material_ShowAdditionalAttributes);
            }
        }

        /// <summary>
        /// Outside preset mode a non-null item means edit mode and null means create. In preset
        /// mode IsEdit is left alone, so the values are loaded but Save takes the create branch
        /// with this page's own Id.
        /// </summary>
        partial void OnCalculationParameterChanged(ProcedureCalculationParameter? value)
        {
            if (!Preset)
                IsEdit = value != null;
            if (IsEdit || Preset)
            {
                LoadItemForEdit();
            }
        }

        /// <summary>
        /// Type and the four numeric handlers below each recompute CalculatedPrice, so it follows
        /// any input the formula uses.
        /// </summary>
        partial void OnTypeChanged(ProcedureCalculationType value)
        {
            CalculatedPrice = GetCalculatedPrice();
        }

        partial void OnQuantityInPackageChanged(double value)
        {
            CalculatedPrice = GetCalculatedPrice();
        }

        partial void OnAmountTakenForCalculationChanged(double value)
        {
            CalculatedPrice = GetCalculatedPrice();
        }

        partial void OnWearFactorChanged(double value)
        {
            CalculatedPrice = GetCalculatedPrice();
        }

        partial void OnPriceChanged(double value)
        {
            CalculatedPrice = GetCalculatedPrice();
        }
        #endregion
    }
}
