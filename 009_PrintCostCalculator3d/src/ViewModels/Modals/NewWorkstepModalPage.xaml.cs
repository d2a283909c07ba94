/*
 * Backs a modal page that creates a new workstep or edits an existing one. Passing a "workstep"
 * query value sets Workstep, which turns on edit mode and copies its fields into the bound
 * properties; without one, LoadSettings supplies defaults. Refresh loads the categories and picks
 * a selected category. Save writes the properties back onto Workstep or onto a new instance,
 * stores it through DatabaseHandler, sets AppData.DataChanged and navigates back with the result.
 * Page load and appearing run the loading, and a Refresh happens only while AppData.DataChanged is
 * set.
 */
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class NewWorkstepModalPageViewModel : AppViewModel, IQueryAttributable
{

    [ObservableProperty]
    bool isEdit = false;

    [ObservableProperty]
    Guid id = Guid.NewGuid();

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    string name = string.Empty;

    [ObservableProperty]
    bool hasChanges = false;

    [ObservableProperty]
    double duration;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    double price;

    [ObservableProperty]
    Workstep workstep;
    /// <summary>
    /// Runs on every assignment, including Save's new instance, which switches to edit mode and
    /// copies the same values back. Assigning null turns edit mode off but leaves the fields as
    /// they are.
    /// </summary>
    partial void OnWorkstepChanged(Workstep value)
    {
        IsEdit = value is not null;
        if (IsEdit)
        {
            LoadItemForEdit();
        }
    }

    [ObservableProperty]
    WorkstepCategory category;

    [ObservableProperty]
    WorkstepType workstepType;

    [ObservableProperty]
    CalculationType calculationType;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    WorkstepCategory selectedWorkstepCategory;

    [ObservableProperty]
    IList selectedAttributeList = new ArrayList();


    public NewWorkstepModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;

        LoadSettings();
    }


    /// <summary>
    /// Called from the constructor, where IsEdit is still false, and again on later appearances. In
    /// edit mode the values copied from Workstep are kept rather than reset to defaults.
    /// </summary>
    void LoadSettings()
    {
        base.LoadSettings();
        IsLoading = true;
        if (!IsEdit)
        {
            // Set some defaults
            // Duration is left out, since it can never have a default value
            CalculationType = CalculationType.Price;
            WorkstepType = WorkstepType.Percentage;
        }
        IsLoading = false;
    }

    [RelayCommand]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await LoadWorkstepCategoriesFromDatabase();
            // Falls back to the first loaded category when none matches Category's Id (or, without
            // Category, the current selection's Id), so Save can run without a prior choice; if the
            // list is empty or null the selection stays null and Save stays disabled.
            await DispatchManager.Instance.DispatchAsync(() => { SelectedWorkstepCategory = WorkstepCategories?.FirstOrDefault(m => m?.Id == (Category?.Id ?? SelectedWorkstepCategory?.Id)) ?? WorkstepCategories?.FirstOrDefault(); }, false);
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        }, false);
    }

    /// <summary>
    /// Name null gives a null comparison, which is false. For example, Name "Sand" with Price 0
    /// disables Save until Price is above zero.
    /// </summary>
    bool SaveCommand_CanExcecute() => Name?.Length > 0 && Price > 0 && SelectedWorkstepCategory is not null;
    [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
    async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // The properties are read and Workstep is assigned on the dispatcher, so the database
            // call below gets the updated or newly created instance.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                if (IsEdit && Workstep is not null)
                {
                    Workstep.Name = Name;
                    Workstep.CalculationType = CalculationType;
                    Workstep.Category = SelectedWorkstepCategory;
                    Workstep.Price = Price;
                    Workstep.Type = WorkstepType;
                }
                else
                {
                    Workstep = new()
                    {
                        Id = Id,
                        Name = Name,
                        CalculationType = CalculationType,
                        Category = SelectedWorkstepCategory,
                        Price = Price,
                        Type = WorkstepType,
                    };
                }
            }, false);
            await DatabaseHandler.Instance.SetWorkstepWithChildrenAsync(Workstep);
            // Makes the next OnLoadedAsync that reads this flag run a Refresh.
            AppData.DataChanged = true;
            // Passes the result back under the key "workstep", the same key that
            // ApplyQueryAttributes reads.
            await ShellNavigator.Instance.GoBackAsync(new()
                        {
                             { "workstep", Workstep},
                        });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Runs after the catch as well, so a failed save still clears the busy state.
        await SetBusyAsync(false, Dispatcher);
    }

    void LoadItemForEdit()
    {
        try
        {
            if (Workstep is not null)
            {
                Id = Workstep.Id;
                Name = Workstep.Name;
                SelectedWorkstepCategory = Workstep.Category;
                CalculationType = Workstep.CalculationType;
                WorkstepType = Workstep.Type;
                Price = Workstep.Price;
            }
        }
        catch(Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
    }
    #region overrides

    public void Pages_Loaded(object sender, EventArgs e)
    {
        // Not awaited, because OnLoadedAsync logs its own exceptions.
        _ = Task.Run(OnLoadedAsync);
    }

    async Task OnLoadedAsync()
    {
        try
        {
            // When the flag is set, Refresh replaces the base load, and the flag is cleared so
            // that later loads skip it.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
                return;
            }
            await base.OnLoadedAsync();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, true);
        }
    }
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // On the first appearance, where the constructor has already loaded settings, only the
            // busy state is toggled. Later appearances reload the settings and the data.
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);

        }
        // Clears IsStartUp after the first appearance, whether or not the steps above threw.
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        }, false);
    }
    #endregion
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A value under this key that is not a Workstep is ignored.
        if (query.TryGetValue("workstep", out object workstep))
        {
            if (workstep is Workstep savedWorkstep)
            {
                this.Workstep = savedWorkstep;
                // Raises the change notification again, even when the setter has already done so.
                OnPropertyChanged(nameof(Workstep));
            }
        }
        if (query.TryGetValue("workstepcategory", out object category))
        {
            if (category is WorkstepCategory savedCategory)
            {
                Category = savedCategory;
                OnPropertyChanged(nameof(Category));
            }
        }

    }
}
