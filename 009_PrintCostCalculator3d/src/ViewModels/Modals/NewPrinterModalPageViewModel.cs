/*
 * Backs a modal form that creates or edits a 3D printer record. Navigation values arrive through
 * ApplyQueryAttributes, and setting Printer runs OnPrinterChanged, which decides edit mode and
 * copies the printer's values into the form's own properties. Refresh loads manufacturers and
 * hourly machine rates from the database and picks the selections; the load handlers run it only
 * when the shared AppData.DataChanged flag is set. Save copies the form back into the existing
 * printer or into a new one, writes it with its children to the SQLite database, sets DataChanged
 * and navigates back with the printer. A picked photo is resized into the Image bytes, which drive
 * HasImage.
 */
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewPrinterModalPageViewModel : AppViewModel, IQueryAttributable
    {

        #region Properties
        [ObservableProperty]
        bool hasChanges;
        [ObservableProperty]
        bool isEdit;
        [ObservableProperty]
        bool askOnLeaving = true;

        [ObservableProperty]
        bool expandTopView;
        /// <summary>
        /// The record passed in by navigation; assigning it runs OnPrinterChanged, and Save
        /// replaces it with a new instance when not editing.
        /// </summary>
        [ObservableProperty]
        Printer3d printer;
        /// <summary>
        /// Manufacturer passed through navigation; Refresh prefers its Id over the current
        /// selection when picking SelectedManufacturer.
        /// </summary>
        [ObservableProperty]
        Manufacturer manufacturer;
        /// <summary>
        /// Hourly machine rate passed through navigation; Refresh prefers its Id over the current
        /// SelectedHourlyMachineRate.
        /// </summary>
        [ObservableProperty]
        HourlyMachineRate machineHourRate;
        [ObservableProperty]
        GridLength firstRowHeight = new(1.5, GridUnitType.Star);
        /// <summary>
        /// When true, the passed printer acts as a template: OnPrinterChanged leaves IsEdit
        /// untouched and LoadItemForEdit gives the form a new Id, so Save creates a new record.
        /// </summary>
        [ObservableProperty]
        bool preset;
        /// <summary>
        /// Part of SaveCommand_CanExcecute, so every change re-evaluates whether Save is enabled.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        Manufacturer selectedManufacturer;
        [ObservableProperty]
        Image previewImage;
        [ObservableProperty]
        bool hasImage;

        /// <summary>
        /// Starts as a fresh Guid; LoadItemForEdit replaces it with the printer's Id only when not
        /// a preset.
        /// </summary>
        [ObservableProperty]
        Guid id = Guid.NewGuid();
        [ObservableProperty]
        Printer3dType type;
        [ObservableProperty]
        Material3dFamily materialFamily;
        /// <summary>
        /// Resized image bytes; an empty array means no image, and OnImageChanged derives HasImage
        /// from the length.
        /// </summary>
        [ObservableProperty]
        byte[] image = Array.Empty<byte>();
        /// <summary>
        /// Save needs a non-empty model; a null or empty value disables it.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        string model = string.Empty;

        /// <summary>
        /// Defaults to 100 so this rule of SaveCommand_CanExcecute holds from the start; Save needs
        /// a value above zero.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        double powerConsumption = 100.0;
        /// <summary>
        /// Defaults to 0, so Save stays disabled until a positive price is entered.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        double price;
        [ObservableProperty]
        double width;
        [ObservableProperty]
        double height;
        [ObservableProperty]
        double depth;
        /// <summary>
        /// Both loading and saving build a new list from the other side, so adding or removing form
        /// entries does not change the printer's list until Save.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Printer3dAttribute> attributes = [];
        #endregion

        #region Constructors
        /// <summary>
        /// Settings are read in the constructor, so ExpandTopView already holds the stored value
        /// when the page is first shown.
        /// </summary>
        public NewPrinterModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }
        #endregion

        #region Methods
        /// <summary>
        /// IsLoading is raised around the assignments so OnExpandTopViewChanged does not write back
        /// the value it just read.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            ExpandTopView = SettingsApp.General_ExpandTopView;
            // Only a new printer on first startup gets its material family reset to the enum's
            // zero value.
            if (!IsEdit && IsStartUp)
            {
                MaterialFamily = 0;
            }
            IsLoading = false;
        }
        /// <summary>
        /// Raises a change for Printers so bindings re-read it after the collection's contents
        /// change.
        /// </summary>
        void Printers_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Printers));
        }
        #endregion

        #region Commands
        /// <summary>
        /// Both lists load in parallel; the selections are then picked on the UI thread. Example:
        /// with MachineHourRate null and the current selection's Id X, the rate with Id X in the
        /// new list is chosen; if none matches, the first entry; if the list is null or empty,
        /// null.
        /// </summary>
        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                // Load hourly machine rates and manufacturers
                await Task.WhenAll(
                    [
                        LoadHourlyMachineRatesFromDatabase(),
                        LoadManufacturersFromDatabase(),
                    ]);


                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Dispatches the UI action to the main/UI-thread of the application

                    // Select the passed machine rate and manufacturer if they exist, else keep the
                    // current (loaded or picked) ones, else take the first
                    SelectedHourlyMachineRate = this.HourlyMachineRates?.FirstOrDefault(m => m?.Id == (this.MachineHourRate?.Id ?? SelectedHourlyMachineRate?.Id))
                        ?? this.HourlyMachineRates?.FirstOrDefault();
                    SelectedManufacturer = this.Manufacturers?.FirstOrDefault(m => m?.Id == (this.Manufacturer?.Id ?? SelectedManufacturer?.Id))
                        ?? this.Manufacturers?.FirstOrDefault();
                });
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            // Sits outside the try, so busy and IsRefreshing are reset even after a logged
            // failure.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                // Dispatches the UI action to the main/UI-thread of the application
                this.SetBusy(false);
                this.IsRefreshing = false;
            });
        }
        /// <summary>
        /// Model?.Length is null for a null model, and null &gt; 0 is false. Example: model "A",
        /// manufacturer set, price 0 gives false.
        /// </summary>
        bool SaveCommand_CanExcecute() => Model?.Length > 0 && SelectedManufacturer is not null && Price > 0 && PowerConsumption > 0;

        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await this.SetBusyAsync(true, Dispatcher);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Dispatches the UI action to the main/UI-thread of the application
                    if (IsEdit && Printer is not null)
                    {
                        Printer.Type = Type;
                        Printer.MaterialType = MaterialFamily;
                        Printer.Model = Model;
                        Printer.Manufacturer = SelectedManufacturer;
                        Printer.HourlyMachineRate = SelectedHourlyMachineRate;
                        Printer.PowerConsumption = PowerConsumption;
                        Printer.Price = Price;
                        Printer.Width = Width;
                        Printer.Height = Height;
                        Printer.Depth = Depth;
                        // A new list from the form's attributes, so later form edits do not reach
                        // the saved printer.
                        Printer.Attributes = [.. Attributes];
                        Printer.Image = Image;
                    }
                    else
                    {
                        // Uses the page's Id, which is a fresh Guid for a new printer, also when
                        // the form was filled from a preset. The same Id is then used for this new record.
                        this.Printer = new()
                        {
                            Id = Id,
                            Type = Type,
                            MaterialType = MaterialFamily,
                            Model = Model,
                            Manufacturer = SelectedManufacturer,
                            HourlyMachineRate = SelectedHourlyMachineRate,
                            PowerConsumption = PowerConsumption,
                            Price = Price,
                            Height = Height,
                            Width = Width,
                            Depth = Depth,
                            Attributes = [.. Attributes],
                            Image = Image
                        };
                    }
                });

                // Add item to the database
                await TelmeNia.Print3d.SQLite.DatabaseHandler.Instance.SetPrinterWithChildrenAsync(this.Printer);

                // Set flag to reload data
                AppData.DataChanged = true;

                // Return somewhere else
                await ShellNavigator.Instance.GoBackAsync(new()
                    {
                        { "printer", Printer },
                    });
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            // Runs after both success and a caught error, so the page never stays busy.
            await this.SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Toggling also persists the choice through OnExpandTopViewChanged.
        /// </summary>
        [RelayCommand]
        void CollapseExpandTopView() => DispatchManager.Instance.Dispatch(() => { ExpandTopView = !ExpandTopView; });
        #endregion

        #region Images

        [RelayCommand]
        async Task SelectImage()
        {
            try
            {
                await this.SetBusyAsync(true, Dispatcher);

                // At most one photo can be picked, and only the first result is used.
                var pickedResults = await MediaPicker.PickPhotosAsync(new()
                {
                    Title = Strings.SelectPrinterImage,
                    SelectionLimit = 1,
                });

                // A cancelled pick yields null or no results and leaves Image unchanged.
                if (pickedResults?.Count > 0)
                {
                    var pickedPhoto = pickedResults.First();
                    string localFilePath = Path.Combine(FileSystem.CacheDirectory, pickedPhoto.FileName);

                    using Stream sourceStream = await pickedPhoto.OpenReadAsync();
                    using MemoryStream memStream = new();
                    // The whole photo is copied into memory because the resizer takes a byte
                    // array.
                    await sourceStream.CopyToAsync(memStream);
                    // The resized bytes are assigned on the UI thread, which also updates HasImage
                    // through OnImageChanged.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // Dispatches the UI action to the main/UI-thread of the application
                        Image = new ImageResizerService().ResizeImage(memStream.ToArray(), -1, 640);
                    });
                }

            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            await this.SetBusyAsync(false, Dispatcher);
        }
        /// <summary>
        /// An empty array makes HasImage false, so the form shows no image; Save then stores the
        /// empty array.
        /// </summary>
        [RelayCommand]
        void ClearImage()
        {
            try
            {
                this.SetBusy(true, Dispatcher);
                Image = [];
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            this.SetBusy(false, Dispatcher);
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Opens the manufacturer modal; the returned task carries the navigator's result.
        /// </summary>
        [RelayCommand]
        Task<bool> NewManufacturer()
          => ShellNavigator.Instance.GoToAsync("NewManufacturerModalPage");
        /// <summary>
        /// Passes the current model and price as "name" and "price" query values to the new rate
        /// page.
        /// </summary>
        [RelayCommand]
        Task<bool> NewMachineHourRate()
           => ShellNavigator.Instance.GoToAsync(
                "NewHourlyMachineRateModalPage", new()
                {
                    { "name", Model },
                    { "price", Price },
                });
        #endregion

        #region QueryHelper
        /// <summary>
        /// Copies the passed printer into the form fields; it runs for editing and for presets, and
        /// with no printer it changes nothing.
        /// </summary>
        void LoadItemForEdit()
        {
            try
            {
                if (Printer is not null)
                {
                    // Remapping for edit
                    Id = Preset ? Guid.NewGuid() : Printer.Id;
                    Type = Printer.Type;
                    MaterialFamily = Printer.MaterialType;
                    Model = Printer.Model;
                    SelectedHourlyMachineRate = Printer.HourlyMachineRate;
                    PowerConsumption = Printer.PowerConsumption;
                    Price = Printer.Price;

                    // A null attribute list becomes empty, so the form always has a collection to
                    // bind to.
                    this.Attributes = Printer.Attributes is not null
                        ? [.. Printer.Attributes]
                        : [];
                    // A null image becomes an empty array, which sets HasImage false.
                    this.Image = Printer.Image ?? [];
                    this.Width = Printer.Width;
                    this.Height = Printer.Height;
                    this.Depth = Printer.Depth;

                    // The stored manufacturer is matched by name, not by Id, against the loaded
                    // list. If no name matches, the printer's own manufacturer is added to the
                    // list, but SelectedManufacturer is still set to the null match, so Save stays
                    // disabled until one is picked. The printer comes with the navigation, before the
                    // page has loaded its lists, so the list is taken from the loaded data here.
                    Manufacturers ??= [.. AppData.Manufacturers ?? []];
                    var selectedManufacturer = Manufacturers.FirstOrDefault(manufacturer => manufacturer?.Name == Printer?.Manufacturer?.Name);
                    if (selectedManufacturer is null && Printer.Manufacturer is not null) Manufacturers?.Add(Printer.Manufacturer);
                    SelectedManufacturer = selectedManufacturer;
                }
                
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
        }
        /// <summary>
        /// Each key is applied only when present and of the expected type. "preset" is handled
        /// before "printer", so OnPrinterChanged already sees the preset flag when the printer is
        /// assigned.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("preset", out object preset) && preset is bool preset2)
            {
                Preset = preset2;
                OnPropertyChanged(nameof(Preset));
            }

            // Assigning Printer runs OnPrinterChanged, which fills the form when editing or using
            // a preset.
            if (query.TryGetValue("printer", out object printer) && printer is Printer3d printer3d)
            {
               Printer = printer3d;
                OnPropertyChanged(nameof(Printer));
            }
            if (query.TryGetValue("manufacturer", out object manufacturer) && manufacturer is Manufacturer manufacturer2)
            {
                Manufacturer = manufacturer2;
                OnPropertyChanged(nameof(Manufacturer));
            }
            if (query.TryGetValue("hourlymachinerate", out object hourlymachinerate) && hourlymachinerate is HourlyMachineRate hourlyMachineRate)
            {
                MachineHourRate = hourlyMachineRate;
                OnPropertyChanged(nameof(MachineHourRate));
            }
        }
        #endregion
        #region Tasks

        /// <summary>
        /// Starts the load on the thread pool without waiting; OnLoadedAsync logs its own errors.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e) => Task.Run(OnLoadedAsync);
        async Task OnLoadedAsync()
        {
            try
            {
                // Refreshes only when another page (or Save here) has set the shared flag, then
                // clears it so the next load skips the database.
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
        /// The first appearance skips this reload because IsStartUp is still true; later
        /// appearances reload settings and start the load again.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                if (!this.IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Queued on the UI thread so the startup flag and busy state change there even after
            // an error.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                this.SetBusy(false);
            });
        }
        #endregion

        #region OnPropertyChanged
        /// <summary>
        /// Changes made while settings load are not saved; user toggles are written to the stored
        /// settings.
        /// </summary>
        partial void OnExpandTopViewChanged(bool value)
        {
            if (IsLoading) return;
            SettingsApp.General_ExpandTopView = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_ExpandTopView);
        }
        /// <summary>
        /// Example: a printer with Preset false sets IsEdit true and loads it; with Preset true
        /// IsEdit keeps its value and the form still loads. Save's new printer in the non-edit
        /// branch also lands here, setting IsEdit (unless a preset) and copying the same values
        /// back.
        /// </summary>
        partial void OnPrinterChanged(Printer3d? value)
        {
            if (!Preset) IsEdit = value is not null;
            if (IsEdit || Preset) LoadItemForEdit();
        }
        /// <summary>
        /// Null or empty bytes both give false.
        /// </summary>
        partial void OnImageChanged(byte[]? value)
        {
            HasImage = value?.Length > 0;
        }
        #endregion
    }
}
