/*
 * View model for a modal page that adds or edits one 3D-print server connection of type Moonraker,
 * Repetier Server Pro or OctoPrint. Navigation query values set Target, Client, ClientId or
 * Barcode. A non-null Client, given directly or found by ClientId, switches to edit mode and
 * copies that client's fields into the form properties. Change handlers on the form recompute
 * validity flags that enable or disable the Save and OpenServerUri commands. Save either updates
 * the matching stored client in place or builds a new one and adds it, then writes the list to
 * encrypted settings, hands a copy to AppData and navigates back.
 */
using TelmeNia.API.Moonraker;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.REST;
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.SourceGeneration;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.Singleton;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    #region Properties
    public partial class SettingsPrint3dNewServerModalPageViewModel : AppViewModel, IQueryAttributable
    {
        /// <summary>
        /// Each key is applied only when it is present and holds the expected type; other values
        /// are ignored. Target is applied before Client, so when both are passed, LoadItemForEdit
        /// later replaces Target with the client's own target.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("target", out var targetObj) && targetObj is Print3dServerTarget target)
            {
                Target = target;
                // The generated setter already notifies when the value changes; this call notifies
                // again, including when the value was the same.
                OnPropertyChanged(nameof(Target));
            }

            if (query.TryGetValue("client", out var clientObj) && clientObj is IPrint3dServerClient client)
            {
                Client = client;
                OnPropertyChanged(nameof(Client));
            }

            // The string is parsed as a Guid in OnClientIdChanged and used to look up the stored
            // client.
            if (query.TryGetValue("client-id", out var clientIdObj) && clientIdObj is string clientId)
            {
                ClientId = clientId;
                OnPropertyChanged(nameof(ClientId));
            }

            // Through OnBarcodeChanged the barcode text becomes the AccessToken.
            if (query.TryGetValue("barcode", out var barcodeObj) && barcodeObj is string barcode)
            {
                Barcode = barcode;
                OnPropertyChanged(nameof(Barcode));
            }

        }

        #region ObservableProperties

        [ObservableProperty]
        public partial bool IsSyncing { get; set; } = false;

        /// <summary>
        /// Set by OnClientChanged; Save uses it to choose between updating an existing entry and
        /// adding a new one.
        /// </summary>
        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;

        /// <summary>
        /// Each change resets ServerName to the default label for that target.
        /// </summary>
        [ObservableProperty]
        public partial Print3dServerTarget Target { get; set; } = Print3dServerTarget.Moonraker;

        [ObservableProperty]
        public partial IPrint3dServerClient? Client { get; set; } = default;

        [ObservableProperty]
        public partial string? ClientId { get; set; }

        [ObservableProperty]
        public partial string Barcode { get; set; } = string.Empty;


        /// <summary>
        /// A new Guid for a new server; in edit mode it is replaced by the client's Id, which Save
        /// uses to find the stored entry.
        /// </summary>
        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Lets Save and OpenServerUri run without a valid address or token, but Save still returns
        /// early when either string is empty.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        [NotifyCanExecuteChangedFor(nameof(OpenServerUriCommand))]
        public partial bool OverrideValidationRules { get; set; } = false;

        [ObservableProperty]
        public partial bool IsSecure { get; set; } = false;

        [ObservableProperty]
        public partial string ServerAddress { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string ServerName { get; set; } = Strings.Moonraker;

        /// <summary>
        /// Recomputed from RestApiClient.IsUriValid whenever ServerAddress changes, so it starts
        /// false for the empty default address.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        [NotifyCanExecuteChangedFor(nameof(OpenServerUriCommand))]
        public partial bool ServerAddressValid { get; set; } = false;

        /// <summary>
        /// Save requires a value above zero; the same number is passed for both refresh values of
        /// the builder and both interval properties in edit mode.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial int RefreshInterval { get; set; } = 5;

        [ObservableProperty]
        public partial string AccessToken { get; set; } = string.Empty;

        /// <summary>
        /// True whenever AccessToken is non-empty.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial bool AccessTokenValid { get; set; } = false;

        [ObservableProperty]
        public partial int UpdateInterval { get; set; } = 2;


        /// <summary>
        /// The stored server list, deserialized from SettingsApp.Print3dClients and written back
        /// whenever it changes.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<IPrint3dServerClient> Servers { get; set; } = new();
        #endregion

        #region Constructor

        /// <summary>
        /// Servers are loaded here so a ClientId lookup can work before the page appears.
        /// </summary>
        public SettingsPrint3dNewServerModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }

        #endregion

        #region Functions

        /// <summary>
        /// IsLoading is true while Servers is replaced, so OnServersChanged does not write the
        /// settings back during loading.
        /// </summary>
        private void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            // If deserialization yields null, an empty collection is used, so Servers is not null
            // after this line.
            Servers = JsonConvertHelper.ToObject(SettingsApp.Print3dClients, defaultValue: new ObservableCollection<IPrint3dServerClient>(), jsonContext: AppSourceGenerationContext.Default) ?? new();
            // The handler is attached to the new collection instance; later Add calls on it
            // persist the list.
            Servers.CollectionChanged += Servers_CollectionChanged;
            IsLoading = false;
        }

        /// <summary>
        /// Any add, remove or replace serializes the whole list and starts an encrypted settings
        /// save without awaiting it. A new client added by Save therefore triggers this write
        /// before Save writes again.
        /// </summary>
        private void Servers_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SettingsApp.Print3dClients = JsonConvertHelper.ToSettingsString(Servers, defaultValue: "", jsonContext: AppSourceGenerationContext.Default) ?? string.Empty;

            DispatchManager.Instance.DispatchAsync(async () =>
            {
                await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
            }, false);
            // Raised so bindings to Servers refresh after the collection's contents change.
            OnPropertyChanged(nameof(Servers));
        }


        /// <summary>
        /// Barcode scanning only shows a "not supported" alert.
        /// </summary>
        [RelayCommand]
        private Task ScanTokenBarcode()
        {
            return ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.NotSupportedDialogHeadline,
                        Strings.NotSupportedDialogContent,
                        Strings.OK);
        }

        /// <summary>
        /// The busy state is cleared after the catch, so it is also reset when reading the
        /// clipboard throws.
        /// </summary>
        [RelayCommand]
        private async Task CopyApiKeyFromClipboard()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (Clipboard.Default.HasText)
                {
                    string? text = await Clipboard.GetTextAsync();
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // A null clipboard result becomes an empty token, which sets
                        // AccessTokenValid to false.
                        AccessToken = text ?? string.Empty;
                    });
                }
                else
                {
                    // Inform user
                    await ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogClipboardIsEmptyOrInvalidHeadline,
                        Strings.DialogClipboardIsEmptyOrInvalidContent,
                        Strings.Close);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// Re-evaluated whenever ServerAddressValid or OverrideValidationRules changes, through
        /// their NotifyCanExecuteChangedFor attributes.
        /// </summary>
        private bool OpenServerUriCommand_CanExcecute()
        {
            return ServerAddressValid || OverrideValidationRules;
        }
        [RelayCommand(CanExecute = nameof(OpenServerUriCommand_CanExcecute))]
        private Task OpenServerUri()
        {
            return ConfirmExternalUriHelper.OpenExternalUriAsync(ServerAddress, true);
        }

        [RelayCommand]
        private Task ShowNotDefaultSslWarning()
        {
            return ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogWarningNotDefaultSslHeadline,
                        Strings.DialogWarningNotDefaultSslContent,
                        Strings.OK);
        }

        [RelayCommand]
        private Task ShowOverrideValidationInfo()
        {
            return ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.Information,
                        Strings.InfoOverrideValidationRules,
                        Strings.OK);
        }


        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as (valid address and valid token) or
        /// override, and a positive interval is required either way. Example: override on, empty
        /// address, interval 5 gives true, yet Save then returns at its first check.
        /// </summary>
        private bool SaveCommand_CanExcecute()
        {
            return (ServerAddressValid && AccessTokenValid || OverrideValidationRules)
                && RefreshInterval > 0;
        }

        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        private async Task Save()
        {
            try
            {
                // This return happens before SetBusyAsync, so the busy state is never changed and
                // no navigation happens.
                if (string.IsNullOrEmpty(ServerAddress) || string.IsNullOrEmpty(AccessToken))
                {
                    return;
                }

                await SetBusyAsync(true, Dispatcher);

                // Servers is bound to the UI and Add raises CollectionChanged, so the collection
                // is changed on the dispatcher.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    if (IsEdit)
                    {
                        IPrint3dServerClient? item = Servers.FirstOrDefault(m => m.Id == Id);
                        if (item is not null)
                        {
                            Client = item;
                            Client.ApiTargetPath = ServerAddress;
                            Client.ServerName = ServerName;
                            Client.ApiKey = AccessToken;
                            Client.RefreshInterval = RefreshInterval;
                            Client.OnRefreshInterval = RefreshInterval;
                        }
                    }
                    else
                    {
                        // BuildClient returns null for a target it has no case for, and then
                        // nothing is added.
                        Client = BuildClient(Target);
                        if (Client is not null)
                        {
                            Servers.Add(Client);
                        }
                    }
                });

                SettingsApp.Print3dClients = JsonConvertHelper.ToSettingsString(Servers, defaultValue: "", jsonContext: AppSourceGenerationContext.Default) ?? string.Empty;
                await DispatchManager.Instance.DispatchAsync(async () =>
                {
                    await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                });
                // AppData receives a copy of the list, and the flag marks that other pages should
                // reload it.
                AppData.Servers = Servers.ToList();
                AppData.DataChanged = true;
                // If anything above throws, the error is logged and the page stays open.
                await Back();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Reached after success or an exception, but not after the early return.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Helper

        /// <summary>
        /// Targets without a case leave ServerName unchanged.
        /// </summary>
        private void UpdateFromTarget(Print3dServerTarget target)
        {
            switch (target)
            {
                case Print3dServerTarget.Moonraker:
                    ServerName = Strings.Moonraker;
                    break;
                case Print3dServerTarget.RepetierServerPro:
                    ServerName = Strings.RepetierServerPro;
                    break;
                case Print3dServerTarget.OctoPrint:
                    ServerName = Strings.OctoPrint;
                    break;
            }
        }
        private IPrint3dServerClient? BuildClient(Print3dServerTarget target)
        {
            switch (target)
            {
                case Print3dServerTarget.Moonraker:

                    return new MoonrakerClient.MoonrakerConnectionBuilder()
                        .WithApiKey(AccessToken)
                        .WithServerAddress(ServerAddress)
                        .WithName(ServerName)
                        .WithWebSocket($"{ServerAddress.Replace("http", "ws")}/websocket")
                        .WithRefreshInterval(RefreshInterval, RefreshInterval)
                        .Build();

                case Print3dServerTarget.RepetierServerPro:
                    return new TelmeNia.API.Repetier.RepetierClient.RepetierConnectionBuilder()
                        .WithApiKey(AccessToken)
                        .WithServerAddress(ServerAddress)
                        .WithName(ServerName)
                        .WithWebSocket($"{ServerAddress.Replace("http", "ws")}/socket")
                        .WithRefreshInterval(RefreshInterval, RefreshInterval)
                        .Build();

                case Print3dServerTarget.OctoPrint:
                    return new TelmeNia.API.OctoPrint.OctoPrintClient.OctoPrintConnectionBuilder()
                        .WithApiKey(AccessToken)
                        .WithServerAddress(ServerAddress)
                        .WithName(ServerName)
                        .WithWebSocket($"{ServerAddress.Replace("http", "ws")}/sockjs/websocket")
                        .WithRefreshInterval(RefreshInterval, RefreshInterval)
                        .Build();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Target is set before ServerName because a Target change resets ServerName. Setting
        /// ServerAddress and AccessToken also recomputes their validity flags. OnRefreshInterval is
        /// not copied back.
        /// </summary>
        private void LoadItemForEdit()
        {
            try
            {
                if (Client is not null)
                {
                    Id = Client.Id;
                    Target = Client.Target;
                    ServerAddress = Client.ApiTargetPath;
                    ServerName = Client.ServerName;
                    AccessToken = Client.ApiKey;
                    RefreshInterval = Client.RefreshInterval;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }


        #endregion

        #region Events
        /// <summary>
        /// The constructor already loaded settings, so they are reloaded only on later appearances.
        /// In edit mode the client's values are copied again, replacing unsaved form changes.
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
                }

                if (IsEdit)
                {
                    LoadItemForEdit();
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs even after an exception, so IsStartUp is cleared and the busy state ends in
            // both cases.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
        partial void OnTargetChanged(Print3dServerTarget value)
        {
            UpdateFromTarget(value);
        }
        /// <summary>
        /// A null client turns edit mode off, and the form keeps its current values.
        /// </summary>
        partial void OnClientChanged(IPrint3dServerClient? value)
        {
            IsEdit = value is not null;
            if (IsEdit)
                LoadItemForEdit();
        }
        /// <summary>
        /// A value that does not parse as a Guid is ignored. A Guid with no match sets Client to
        /// null, which turns edit mode off.
        /// </summary>
        partial void OnClientIdChanged(string? value)
        {
            if (Guid.TryParse(value, out var guid))
            {
                // Client can be called before page startup
                if (Servers.Count == 0)
                {
                    LoadSettings();
                }
                Client = Servers.FirstOrDefault(c => c is not null && c.Id == guid);
            }
        }
        /// <summary>
        /// Both scanned and navigated barcodes go through this path into the token field.
        /// </summary>
        partial void OnBarcodeChanged(string value)
        {
            AccessToken = value;

        }
        partial void OnServerAddressChanged(string value)
        {
            // Recomputes ServerAddressValid on every change, which also re-evaluates the Save and
            // OpenServerUri commands.
            ServerAddressValid = RestApiClient.IsUriValid(value);
        }
        partial void OnAccessTokenChanged(string value)
        {
            AccessTokenValid = !string.IsNullOrEmpty(value);
        }
        /// <summary>
        /// Skipped while LoadSettings replaces the list. Otherwise the list is serialized without
        /// the source-generated context and only this one setting is saved, not the encrypted save.
        /// </summary>
        partial void OnServersChanged(ObservableCollection<IPrint3dServerClient> value)
        {
            if (IsLoading == false)
            {
                SettingsApp.Print3dClients = JsonConvertHelper.ToSettingsString(value) ?? string.Empty;
                MauiSettingsGeneric<SettingsApp>.SaveSetting<string>(setting => SettingsApp.Print3dClients, null, null);
            }
        }
        #endregion

    }
    #endregion



}
