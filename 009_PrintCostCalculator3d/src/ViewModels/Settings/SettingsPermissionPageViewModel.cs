/*
 * Mirrors three runtime permissions (storage write, camera, network state) into bindable switches
 * for the permissions settings page. Turning a switch on asks the OS for that permission. Each
 * check writes the real granted state back to its switch on the dispatcher, so a denied request
 * flips it off again. Page appearance and any SettingsChangedMessage re-check the storage and
 * network permissions without prompting.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Localization;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Maui.Biometric;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Settings;

public partial class SettingsPermissionPageViewModel : BaseViewModel
{
    #region Properties
    [ObservableProperty]
    bool writeStorage;
    /// <summary>
    /// Only a change to true prompts; turning the switch off does nothing to the OS permission. The
    /// toolkit calls this hook only when the value actually changes, so writing back the same
    /// granted state does not prompt again.
    /// </summary>
    partial void OnWriteStorageChanged(bool value)
    {
        if(value)
        {
            DispatchManager.Instance.Dispatch(async () =>
            {
                await CheckAndRequestWriteStoragePermission(true);
            });
        }
    }

    [ObservableProperty]
    bool camera;
    partial void OnCameraChanged(bool value)
    {
        if (value)
        {
            DispatchManager.Instance.Dispatch(async () =>
            {
                await CheckAndRequestCameraPermission(true);
            });
        }
    }

    /// <summary>
    /// Starts as true. The initial field value does not invoke the change hook, so no prompt
    /// happens until the first check runs.
    /// </summary>
    [ObservableProperty]
    bool networkState = true;
    partial void OnNetworkStateChanged(bool value)
    {
        if (value)
        {
            DispatchManager.Instance.Dispatch(async () =>
            {
                await CheckAndRequestNetworkStatePermission(true);
            });
        }
    }
    #endregion

    #region Constructor
    public SettingsPermissionPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        RegisterMessages();
    }
    #endregion

    #region Commands
    #endregion

    #region Messages
    /// <summary>
    /// The IsRegistered check prevents a second handler for this recipient if registration runs
    /// again. The messenger holds the recipient weakly, so registration alone does not keep the
    /// view model alive.
    /// </summary>
    void RegisterMessages()
    {
        if (!WeakReferenceMessenger.Default.IsRegistered<SettingsChangedMessage>(this))
        {
            WeakReferenceMessenger.Default.Register<SettingsChangedMessage>(this, async (r, m) => {
                try
                {
                    EventManager.Instance.LogEvent(new()
                    {
                        Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                        SourceName = nameof(SettingsChangedMessage),
                    });
                    // Only the settings object is passed on. Exceptions are logged here, so a
                    // failing handler cannot escape into the messenger.
                    await OnSettingsChangedMessageReceived(m.Value);
                }
                catch (Exception ex)
                {
                    EventManager.Instance.LogError(ex);
                }
            });
        }
    }

    /// <summary>
    /// Passes false, so these checks never show a prompt. The camera is not checked here, so its
    /// switch changes only through its own toggle.
    /// </summary>
    async Task LoadPermissions()
    {
        await CheckAndRequestWriteStoragePermission(false);
        await CheckAndRequestNetworkStatePermission(false);
    }

    /// <summary>
    /// The callback method for when a <see cref="SettingsChangedMessage" /> is received
    /// </summary>
    /// <param name="settings">The settings carried by the received <see cref="SettingsChangedMessage" /></param>
    public async Task OnSettingsChangedMessageReceived(Models.Settings.SettingsApp settings)
    {
        try
        {
            await LoadPermissions();
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Checks and requests permission to write to the devices storage
    /// </summary>
    /// <returns>Async Task</returns>
    public async Task<PermissionStatus> CheckAndRequestWriteStoragePermission(bool request)
    {
        try
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            // Prompts only when asked and not already granted. For example, a Denied status with
            // request=false stays Denied and just turns the switch off.
            if(request && status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }
            // The switch is updated on the dispatcher because this can run after an await. Setting
            // it to true can invoke the change hook, which re-checks but does not prompt, since
            // the status is already Granted.
            DispatchManager.Instance.Dispatch(() =>
            {
                WriteStorage = status == PermissionStatus.Granted;
            });

            return status;
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
            // A failure returns Unknown and leaves the switch untouched.
            return PermissionStatus.Unknown;
        }
    }
    public async Task<PermissionStatus> CheckAndRequestCameraPermission(bool request)
    {
        try
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

            if (request && status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                Camera = status == PermissionStatus.Granted;
            });

            return status;
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
            return PermissionStatus.Unknown;
        }
    }

    public async Task<PermissionStatus> CheckAndRequestNetworkStatePermission(bool request)
    {
        try
        {
            var status = await Permissions.CheckStatusAsync<Permissions.NetworkState>();

            if (request && status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.NetworkState>();
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                NetworkState = status == PermissionStatus.Granted;
            });

            return status;
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
            return PermissionStatus.Unknown;
        }
    }

    public async Task OnAppearing()
    {
        try
        {
            // IsLoading surrounds only the permission load. IsStartUp and the busy flag are reset
            // on the dispatcher after the try, so they are cleared even if loading throws.
            await SetBusyAsync(true, Dispatcher);
            IsLoading = true;
            await LoadPermissions();
            IsLoading = false;
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }
    #endregion
}
