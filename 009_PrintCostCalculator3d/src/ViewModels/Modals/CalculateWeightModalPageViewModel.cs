/*
 * Computes a print weight from a volume and a material's density for a modal page, and returns the
 * weight and unit to the previous page. A change to Volume, Material or Unit recomputes Weight,
 * which in turn refreshes whether Save can run. ApplyQueryAttributes seeds Weight from the
 * "weight" parameter, and Save sends "weight" and "unit" back. LoadSettings resets Material to the
 * first available entry and Unit to grams, each change triggering a recalculation.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class CalculateWeightModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region ApplyQueryAttributes

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Accepts only a boxed double; any other value or a missing key leaves Weight unchanged.
        if (query.TryGetValue("weight", out object? value) &&
            value is double weight)
        {
            this.Weight = weight;
            this.OnPropertyChanged(nameof(this.Weight));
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

    [ObservableProperty]
    public partial double Volume { get; set; }

    partial void OnVolumeChanged(double value)
    {
        this.CalculateWeight();
    }

    [ObservableProperty]
    public partial Material3d? Material { get; set; }

    partial void OnMaterialChanged(Material3d? value)
    {
        this.CalculateWeight();
    }

    [ObservableProperty]
    public partial TelmeNia.Print3d.Core.Enums.Unit Unit { get; set; }

    partial void OnUnitChanged(TelmeNia.Print3d.Core.Enums.Unit value)
    {
        this.CalculateWeight();
    }

    /// <summary>
    /// Weight has no change hook, so CalculateWeight setting it cannot recurse.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial double Weight { get; set; }

    #endregion
    #endregion

    #region Constructor

    public CalculateWeightModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        this.Dispatcher = dispatcher;
        this.Provider = provider;
        this.LoadSettings();
    }

    #endregion

    #region Methods

    #region Data

    void LoadSettings()
    {
        base.LoadSettings();
        this.IsLoading = true;

        // The first material from the base class's list, or null when there is none, which blocks
        // calculation until one is chosen.
        this.Material = this.Materials?.FirstOrDefault();
        // Setting Unit after Material recalculates once more, so the stored weight is always
        // expressed in grams after loading.
        this.Unit = TelmeNia.Print3d.Core.Enums.Unit.Gram;

        this.IsLoading = false;

    }

    #endregion

    #endregion

    #region Commands

    [RelayCommand]
    Task GoBack() => base.Back();

    #region Save

    /// <summary>
    /// Save stays disabled until a positive weight exists.
    /// </summary>
    bool SaveCommand_CanExcecute() => this.Weight > 0;

    [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
    Task<bool> Save() => ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
    {
        { "weight", this.Weight },
        { "unit", this.Unit},
    });

    #endregion

    void LoadItem()
    {

    }

    void CalculateWeight()
    {
        try
        {
            // With no material or a volume of zero or less the previous weight is kept rather than
            // overwritten.
            if (this.Material is not null && this.Volume > 0)
            {
                // Weight is volume times density divided by the unit factor; for example Volume
                // 10, Density 1.24 and a factor of 1 give 12.4.
                this.Weight = this.Volume * this.Material.Density / TelmeNia.Print3d.Core.Utilities.UnitFactor.GetUnitFactor(this.Unit);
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
        // Runs the base load routine on a background task without awaiting it.
        _ = Task.Run(this.OnLoadedAsync);
    }

    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            base.SetBusy(true, this.Dispatcher);
            // Skips the reload on first appearance, since the constructor already loaded settings.
            if (!base.IsStartUp)
            {
                this.LoadSettings();
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }

        // Dispatched after the try block so busy is cleared and IsStartUp reset even when loading
        // failed.
        DispatchManager.Instance.Dispatch(delegate
        {
            base.IsStartUp = false;
            base.SetBusy(false);
        });
    }
    #endregion
}
