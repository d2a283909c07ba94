/*
 * Backs the event log page by taking its Events list from EventManager.Instance and exposing a
 * filter and a sort descriptor for binding. Commands refresh the list, clear the log, mail error
 * entries, reset the filter and flip the sort direction. Most UI-facing assignments go through
 * DispatchManager, and busy state is set around them. Any new Filter value, whether set directly,
 * passed in through navigation or reset by ClearFilter, reaches OnFilterChanged, which starts a
 * background Refresh. OnAppearing reloads settings and refreshes only once IsStartUp has been
 * cleared, and it clears IsStartUp at its end.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using Syncfusion.Maui.DataSource;

namespace PrintCostCalculator3d.ViewModels
{
  public partial class EventManagerPageViewModel : AppViewModel, IQueryAttributable
  {
    #region Variables

    #endregion

    #region Properties

    /// <summary>
    /// The filter starts scoped to the Events identifier; replacing it triggers a refresh through
    /// OnFilterChanged.
    /// </summary>
    [ObservableProperty]
    FilterEvent filter = new()
    {
      Identifier = FilterIdentifier.Events,
    };

    [ObservableProperty]
    bool isSearching = false;

    /// <summary>
    /// Reassigning this property, though not adding items to the collection, re-evaluates whether
    /// the mail command can run.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SendErrorLogAsMailCommand))]
    ObservableCollection<AppEvent> events = new();


    [ObservableProperty]
    FilterIdentifier filterIdentifier = new();

    /// <summary>
    /// Events start sorted by Level, descending; ExecuteSort flips the direction.
    /// </summary>
    [ObservableProperty]
    SortDescriptor defaultSortDescriptor = new()
    {
      Direction = ListSortDirection.Descending,
      PropertyName = nameof(AppEvent.Level),
    };

    #endregion

    #region Constructor
    public EventManagerPageViewModel(
      IDispatcher dispatcher,
      IServiceProvider provider
      ) : base(dispatcher, provider)
    {
      Dispatcher = dispatcher;
      Provider = provider;
      LoadSettings();
    }

    /// <summary>
    /// Called from the constructor and again from OnAppearing, so settings changed elsewhere are
    /// picked up on later visits.
    /// </summary>
    void LoadSettings()
    {
      base.LoadSettings();
      IsLoading = true;
      IsDemoModeOn = SettingsApp.DemoMode_Enabled;
      ShowWikiUris = SettingsApp.General_ShowWikiUris;
      ShowTitleInBar = SettingsApp.General_ShowTitlesInBar;
      RefreshOnAppearing = SettingsApp.General_RefreshOnPageAppearing;
      Events = EventManager.Instance.Events;
      IsLoading = false;
    }
    #endregion

    #region Commands

    /// <summary>
    /// Refresh is disabled while IsRefreshing is true.
    /// </summary>
    bool RefreshCommand_CanExcecute() => IsRefreshing == false;
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    void Refresh()
    {
      try
      {
        TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
        {
          SetBusy(true);
          Events = EventManager.Instance.Events;
        });
      }
      catch (Exception exc)
      {
        EventManager.Instance.LogError(exc);
      }
      // This runs in its own dispatch even when the first step threw, so the busy flag and the
      // refresh indicator are always reset.
      TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
      {
        SetBusy(false);
        IsRefreshing = false;
      });
    }

    [RelayCommand]
    void ClearErrors()
    {
      try
      {
        // The clear and the re-read of Events run in one dispatched action, so the list is
        // reassigned only after the log is emptied.
        TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
        {
          SetBusy(true);
          EventManager.Instance.Clear();
          Events = EventManager.Instance.Events;
        });
      }
      catch (Exception exc)
      {
        EventManager.Instance.LogError(exc);
      }
      this.SetBusy(false, Dispatcher);
    }

    /// <summary>
    /// When Events is null the comparison yields false, so the command is disabled for both null
    /// and empty lists.
    /// </summary>
    bool SendErrorLogAsMailCommand_CanExcecute() => Events?.Count > 0;
    [RelayCommand(CanExecute = nameof(SendErrorLogAsMailCommand_CanExcecute))]
    async Task SendErrorLogAsMail()
    {
      try
      {
        await SetBusyAsync(true, Dispatcher);
        // On devices that cannot compose mail, the command only toggles the busy state.
        if (Email.Default.IsComposeSupported)
        {
          // The message is built only if the user picks the agree button.
          if (await ShellNavigator.Instance.DisplayAlertAsync(
            Strings.DialogSendErrorReportToDeveloperHeadline,
            string.Format(
              Strings.DialogSendErrorReportToDeveloperFormatedContent,
              "support@printcostcalc.example"),
            Strings.AgreeSendErrorLog,
            Strings.Decline
            )
            )
          {
            StringBuilder sb = new();
            sb.AppendLine("Submitted error log:\n");
            // Only AppErrorEvent entries are written; other events are skipped. Each entry gives
            // its type and level, its message, then its exception and args when they are present,
            // and ends with a blank line.
            foreach (AppEvent ev in Events)
            {
              if (ev is AppErrorEvent errorEvent)
              {
                sb.AppendLine($"{errorEvent.Type} - ('{ev.Level}')");
                sb.AppendLine($"Message: {ev.Message}");
                if (errorEvent.Exception is not null)
                {
                  sb.AppendLine($"Exception: {errorEvent.Exception}");
                }
                if (ev.Args is not null)
                {
                  sb.AppendLine($"Args: {ev.Args}");
                }
                sb.AppendLine();
              }
            }

            EmailMessage message = new()
            {
              To = new List<string>(1) { "support@printcostcalc.example" },
              Subject = AppInfo.Current.Name + " - Error submission",
              Body = sb.ToString(),
              BodyFormat = EmailBodyFormat.PlainText
            };

            // Open the email client with the prepopulated message
            await Email.Default.ComposeAsync(message);

            // Clean Errors
            await DispatchManager.Instance.DispatchAsync(ClearErrors);
          }
        }
      }
      catch (Exception exc)
      {
        EventManager.Instance.LogError(exc);
      }
      await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    void ClearFilter()
    {
      try
      {
        TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
        {
          SetBusy(true);
          // The new filter is inactive but keeps the Events identifier, and assigning it starts a
          // refresh.
          Filter = new()
          {
            IsActive = false,
            Identifier = FilterIdentifier.Events,
          };
        });
      }
      catch (Exception exc)
      {
        EventManager.Instance.LogError(exc);
      }
      SetBusy(false, Dispatcher);
    }

    [RelayCommand]
    void ExecuteSort()
    {
      try
      {
        SetBusy(true, Dispatcher);
        // This flips the direction: Ascending becomes Descending, while Descending or a null
        // descriptor becomes Ascending. For example, the initial Descending becomes Ascending on
        // the first call.
        bool IsAcending = false;
        if (DefaultSortDescriptor is not null)
        {
          IsAcending = DefaultSortDescriptor?.Direction == ListSortDirection.Ascending;
        }
        TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
        {
          DefaultSortDescriptor = new()
          {
            PropertyName = nameof(AppEvent.Level),
            Direction = IsAcending == true ? ListSortDirection.Descending : ListSortDirection.Ascending
          };
        });
      }
      catch (Exception exc)
      {
        EventManager.Instance.LogError(exc);
      }
      SetBusy(false, Dispatcher);
    }
    #endregion

    #region Misc 
    /// <summary>
    /// No filter criteria are applied here; a non-null filter only starts Refresh on the thread
    /// pool.
    /// </summary>
    void FilterListView()
    {
      if (Filter is not null)
      {
        Task.Run(Refresh);
      }
    }

    /// <summary>
    /// Page load starts a refresh without waiting for it.
    /// </summary>
    public void Pages_Loaded(object sender, EventArgs e)
    {
      _ = Task.Run(Refresh);
    }
    #endregion

    #region Overrides
    public void OnAppearing()
    {
      try
      {
        base.OnAppearing();
        SetBusy(true, Dispatcher);
        // While IsStartUp is true, the reload is skipped because the constructor already loaded
        // settings and events.
        if (IsStartUp == false)
        {
          LoadSettings();
          _ = Task.Run(Refresh);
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
      });
    }


    /// <summary>
    /// The toolkit calls this hook when the generated Filter property receives a new value.
    /// </summary>
    partial void OnFilterChanged(FilterEvent value)
    {
      FilterListView();
    }
    #endregion

    #region Interface implementations
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
      // Navigation can pass a FilterEvent under the key "filter-events". A missing key or a value
      // of another type leaves the current filter unchanged.
      if (query.TryGetValue("filter-events", out object obj) && obj is FilterEvent filter)
      {
        Filter = filter;
        OnPropertyChanged(nameof(Filter));
      }
    }
    #endregion
  }
}
