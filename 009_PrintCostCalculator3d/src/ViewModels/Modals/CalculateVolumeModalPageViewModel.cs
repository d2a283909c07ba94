/*
 * Turns either box dimensions or a weight and material into a volume for a modal page, and returns
 * that volume to the previous page. Changing Width, Height or Depth sets Volume to their product.
 * Changing Weight, Material or Unit sets Volume from weight, material density and unit factor, so
 * the last input changed decides the shown value. Any change to Volume refreshes whether Save can
 * run. Save passes the volume back under the same "volume" key that ApplyQueryAttributes reads
 * when the page opens.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class CalculateVolumeModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region ApplyQueryAttributes

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Only a boxed double under "volume" is taken; a missing key or any other type leaves
        // Volume as it is.
        if (query.TryGetValue("volume", out object? value) &&
            value is double volume)
        {
            this.Volume = volume;
            // Raises the notification again even when the value equals the old one, so bindings
            // refresh on every navigation.
            this.OnPropertyChanged("Volume");
        }
    }

    #endregion

    #region Properties

    #region Observables

    [ObservableProperty]
    public partial bool HasChanges { get; set; } = false;

    [ObservableProperty]
    public partial bool IsEdit { get; set; } = false;

    [ObservableProperty]
    public partial bool AskOnLeaving { get; set; } = true;

    /// <summary>
    /// Volume has no change hook of its own, so the handlers below can set it without calling each
    /// other in a loop.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial double Volume { get; set; }

    [ObservableProperty]
    public partial double Width { get; set; }

    partial void OnWidthChanged(double value)
    {
        // Example: Width 2, Height 3, Depth 4 gives Volume 24.
        this.Volume = this.CalculateVolume();
    }

    [ObservableProperty]
    public partial double Height { get; set; }

    partial void OnHeightChanged(double value)
    {
        this.Volume = this.CalculateVolume();
    }

    [ObservableProperty]
    public partial double Depth { get; set; }

    partial void OnDepthChanged(double value)
    {
        this.Volume = this.CalculateVolume();
    }

    [ObservableProperty]
    public partial Material3d? Material { get; set; }

    partial void OnMaterialChanged(Material3d? value)
    {
        this.CalculateVolumeFromMaterial();
    }

    [ObservableProperty]
    public partial TelmeNia.Print3d.Core.Enums.Unit Unit { get; set; }

    partial void OnUnitChanged(TelmeNia.Print3d.Core.Enums.Unit value)
    {
        this.CalculateVolumeFromMaterial();
    }

    [ObservableProperty]
    public partial double Weight { get; set; }

    partial void OnWeightChanged(double value)
    {
        this.CalculateVolumeFromMaterial();
    }

    #endregion
    #endregion

    #region Constructor

    public CalculateVolumeModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        this.Dispatcher = dispatcher;
        this.Provider = provider;
        // Setting Material inside LoadSettings already fires OnMaterialChanged and so computes a
        // first volume from the current weight.
        this.LoadSettings();
    }

    #endregion

    #region Methods

    #region Data

    void LoadSettings()
    {
        base.LoadSettings();
        this.IsLoading = true;
        // Takes the first entry of the base class's material list, or null if the list is null or
        // empty, which leaves Volume untouched by material changes.
        this.Material = this.Materials?.FirstOrDefault();

        this.IsLoading = false;

    }

    #endregion

    #endregion

    #region Commands

    [RelayCommand]
    Task GoBack() => base.Back();

    #region Save

    /// <summary>
    /// Save is enabled only for a strictly positive volume, so zero or negative results cannot be
    /// sent back.
    /// </summary>
    bool SaveCommand_CanExcecute() => this.Volume > 0;

    [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
    Task<bool> Save() => ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() { { "volume", this.Volume } });

    #endregion

    void LoadItem()
    {

    }

    /// <summary>
    /// Returns the plain product of the three dimensions; if an exception is raised it is logged
    /// and 0 is returned, which also disables Save.
    /// </summary>
    double CalculateVolume()
    {
        try
        {
            return this.Width * this.Height * this.Depth;
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
            return 0;
        }

    }

    void CalculateVolumeFromMaterial()
    {
        try
        {
            if (this.Material is not null)
            {
                // Volume is weight divided by density, scaled by the factor for the chosen unit;
                // for example Weight 12.4, Density 1.24 and a factor of 1 give 10.
                this.Volume = (this.Weight / this.Material.Density) * TelmeNia.Print3d.Core.Utilities.UnitFactor.GetUnitFactor(this.Unit);
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }

    }

    #endregion

    #region Helpers

    public void Pages_Loaded(object sender, EventArgs e)
    {
        // Starts the base load routine on the thread pool and discards the task, so the event
        // handler returns without waiting.
        _ = Task.Run(this.OnLoadedAsync);
    }

    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            base.SetBusy(true, this.Dispatcher);
            // On the first appearance the constructor has already loaded settings, so a reload
            // only happens on later appearances.
            if (!base.IsStartUp)
            {
                this.LoadSettings();
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }

        // Runs even when the block above failed, so the busy state is always cleared and IsStartUp
        // reset after the first appearance.
        DispatchManager.Instance.Dispatch(delegate
        {
            base.IsStartUp = false;
            base.SetBusy(false);
        });
    }
    #endregion
}
