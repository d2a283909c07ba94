using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Interfaces;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.Maui.Controls.Internals;
#if WINDOWS
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml;
#endif


#if WINDOWS
using Microsoft.UI.Xaml.Controls;
using Windows.Graphics;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using WinRT.Interop;
#endif

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class SettingsCalculatorPrintFileModalPageViewModel : BaseViewModel
{
    #region Properties

    #region Wpf

    #endregion

    [ObservableProperty]
    bool showInputSelection = true;

    partial void OnShowInputSelectionChanged(bool value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_PrintFile_ShowInputSelection = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting((info) => SettingsApp.Calculator_PrintFile_ShowInputSelection);
        }
    }

    [ObservableProperty]
    string preferredInputMethod = nameof(PrintFileInputMethod.All);
    partial void OnPreferredInputMethodChanged(string value)
    {
        if (!IsLoading)
        {
            SettingsApp.Calculator_PrintFile_PreferredInputMethod = value;
            MauiSettingsGeneric<SettingsApp>.SaveSetting((info) => SettingsApp.Calculator_PrintFile_PreferredInputMethod);
        }
    }
    [ObservableProperty]
    ObservableCollection<string> inputMethods = new(Enum.GetValues(typeof(PrintFileInputMethod)).Cast<PrintFileInputMethod>().ToList().Select(item => item.ToString()));
    #endregion

    #region Constructors

    public SettingsCalculatorPrintFileModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        LoadSettings();
    }
    #endregion

    #region Commands

    [RelayCommand]
    Task Save() => Back();
    #endregion

    #region Methods
    new void LoadSettings()
    {
        base.LoadSettings();
        IsLoading = true;
        PreferredInputMethod = SettingsApp.Calculator_PrintFile_PreferredInputMethod;
        ShowInputSelection = SettingsApp.Calculator_PrintFile_ShowInputSelection;

        IsLoading = false;
    }
    #endregion

    #region Private method

    #region Public void
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            if (!IsStartUp)
            {
                LoadSettings();
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        }, false);
    }

    #endregion
    #endregion
}
