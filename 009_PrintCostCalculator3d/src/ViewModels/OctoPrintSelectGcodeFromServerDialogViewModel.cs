using TelmeNia.API.OctoPrint;
using TelmeNia.API.OctoPrint.Models;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Strings = PrintCostCalculator3d.Resources.Localization.Strings;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Events;
using PackIconMaterial = MahApps.Metro.IconPacks.PackIconMaterial;
using PackIconMaterialKind = MahApps.Metro.IconPacks.PackIconMaterialKind;
using PrintCostCalculator3d.Models.Database;
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Models.Applications;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Enums;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;
using ICollectionView = System.ComponentModel.ICollectionView;
using SortDescription = System.ComponentModel.SortDescription;
using ListSortDirection = System.ComponentModel.ListSortDirection;

namespace PrintCostCalculator3d.ViewModels
{
    [SupportedOSPlatform("windows")]
    public partial class OctoPrintSelectGcodeFromServerDialogViewModel : ViewModelBase
    {
        #region Instances and Variables
        readonly IDialogCoordinator _dialogCoordinator;
        #endregion

        #region Properties
        [ObservableProperty]
        OctoPrintClient selectedServer;

        [ObservableProperty]
        ObservableCollection<OctoPrintClient> servers = [];

        [ObservableProperty]
        ObservableCollection<OctoPrintPrinter> printers = [];

        [ObservableProperty]
        OctoPrintPrinter selectedPrinter;

        [ObservableProperty]
        bool isConnecting;

        [ObservableProperty]
        bool isLoadingFiles;

        [ObservableProperty]
        bool isOnline;

        [ObservableProperty]
        ObservableCollection<OctoPrintModel> models = [];

        [ObservableProperty]
        OctoPrintModelViewInfo modelView;

        [ObservableProperty]
        ICollectionView modelViews;

        [ObservableProperty]
        OctoPrintModelViewInfo selectedModelView;

        [ObservableProperty]
        IList selectedModelsView = new ArrayList();

        [ObservableProperty]
        OctoPrintFileLocation location;

        [ObservableProperty]
        ObservableCollection<OctoPrintFileLocation> locations = [];

        [ObservableProperty]
        string target = string.Empty;

        [ObservableProperty]
        bool currentPathIsEmpty;

        [ObservableProperty]
        string currentPath = string.Empty;

        [ObservableProperty]
        Stack<string> _subFolders = new Stack<string>();

        #endregion

        #region Constructor
        public OctoPrintSelectGcodeFromServerDialogViewModel(Action<OctoPrintSelectGcodeFromServerDialogViewModel> saveCommand, Action<OctoPrintSelectGcodeFromServerDialogViewModel> cancelHandler, IDialogCoordinator dialogCoordinator)
        {
            SaveCommand = new RelayCommand((p) => saveCommand.Invoke(this));
            CancelCommand = new RelayCommand((p) => cancelHandler.Invoke(this));
            _dialogCoordinator = dialogCoordinator;
            try
            {
                IsLicenseValid = LicenseManager.LicensesIsValid;
                LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
                Task.Run(OnViewVisibleAsync);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
            }
        }
        #endregion

        #region ICommands & Actions
        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                // Load the first possible settings if available
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    // Update in case it has been changed
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
                await RefreshAction();
            });
        }

        public void OnViewHide()
        {

        }


        void Models_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateModelViewInfos();
        }

        void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }

        private void CreateModelViewInfos()
        {
            ModelViews = new CollectionViewSource()
            {
                Source = Models.Select(m => new OctoPrintModelViewInfo()
                {
                    Name = m.Name,
                    Model = m,
                    Type = m.Type,
                    Icon = CreateIconCanvas(m.Type == "folder" ? PackIconMaterialKind.Folder : PackIconMaterialKind.File),
                    GroupName = m.Location
                })
                .ToList()
            }.View;


            ModelViews.SortDescriptions.Add(new SortDescription("Type", ListSortDirection.Ascending));
            ModelViews.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            FilterModelView();
        }

        private static Canvas CreateIconCanvas(PackIconMaterialKind kind)
        {
            Canvas canvas = new Canvas();
            canvas.Children.Add(new PackIconMaterial() { Kind = kind });
            return canvas;
        }

        void FilterModelView()
        {
            ModelViews?.Refresh();
            var collectionView = CollectionViewSource.GetDefaultView(ModelViews);

            bool IsInCurrentFolder(object o)
            {
                var modelView = o as OctoPrintModelViewInfo;
                var elements = modelView?.Model.Path.Split(["/"], StringSplitOptions.RemoveEmptyEntries).ToList();

                // No subfolders, hence only show current
                if (elements?.Count == 0)
                {
                    return modelView?.Model.Location == Location?.Location;
                }

                // Check if the last element is a gcode file
                if (GlobalStaticConfiguration.Gcode_ValidFileTypes.Any(filetype => elements[elements.Count - 1].EndsWith(filetype)))
                {
                    elements?.RemoveAt(elements.Count - 1);
                }

                // Remove current parent folder if not null
                if (elements?.Count > 0)
                {
                    // Folder case, remove from list because it should not be compared here
                    if (modelView?.Model.Type == "folder")
                    {
                        elements.RemoveAt(elements.Count - 1);
                    }
                }

                var path = new StringBuilder();
                for (int i = 0; i < elements?.Count; i++)
                {
                    path.Append(elements[i]);
                    if (i < elements.Count - 1)
                    {
                        path.Append("/");
                    }
                }

                return modelView?.Model.Location == Location?.Location && CurrentPath == path.ToString();
            }

            collectionView.Filter = new Predicate<object>(IsInCurrentFolder);
            CurrentPathIsEmpty = ModelViews is not null ? ModelViews.Cast<OctoPrintModelViewInfo>().Count() == 0 : false;
        }

        public ICommand LoadDatabaseSettingsCommand
        {
            get { return new RelayCommand(async (p) => await LoadDatabaseSettingsAction()); }
        }
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await Task.Run(async () =>
                {
                    // Process settings from DB
                    var settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync([
                        ApplicationSettingsKey.OctoPrint_Servers,
                    ]);
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // Force a refresh
                            IsLoading = true;

                            Servers = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.OctoPrint_Servers, new ObservableCollection<OctoPrintClient>());

                            SelectedServer = Servers?.FirstOrDefault();

                            Locations = new ObservableCollection<OctoPrintFileLocation>(OctoPrintFileLocation.GetList());

                            Location = Locations?.FirstOrDefault();

                            IsLoading = false;

                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(OctoPrintSelectGcodeFromServerDialogViewModel));
                        }
                        catch (Exception exc)
                        {
                            LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                            EventManager.Instance.LogError(exc, false);
#endif
                        }
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        public ICommand OpenSettingsCommand
        {
            get { return new RelayCommand((p) => OpenSettingsAction()); }
        }
        private void OpenSettingsAction()
        {
            EventSystem.RedirectToSettings(SettingsViewName.OctoPrint);
            CancelCommand.Execute(null);
        }

        public ICommand RefreshCommand
        {
            get { return new RelayCommand(async (p) => await RefreshAction()); }
        }
        private async Task RefreshAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsConnecting = true;
                });
                if (SelectedServer != null)
                {
                    if (SelectedServer.IsReady)
                    {
                        await SelectedServer.CheckOnlineAsync(10_000);
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            IsOnline = SelectedServer.IsOnline;
                        });
                        // Force a refresh after init printers
                        if (SelectedServer.IsOnline)
                        {
                            var printers = await SelectedServer.GetAllPrinterProfilesAsync();
                            await DispatchManager.UpdateUIThreadSaveAsync(async () =>
                            {
                                Printers = printers;
                                if (Printers.Count > 0)
                                {
                                    SelectedPrinter = Printers[0];
                                    await RefreshModelListAction();
                                }
                            });
                        }
                        else
                        {
                            await _dialogCoordinator.ShowMessageAsync(
                            this,
                            Strings.DialogOctoPrintServerOfflineHeadline,
                            Strings.DialogOctoPrintServerOfflineContent);
                        }
                    }
                    else
                    {
                        await _dialogCoordinator.ShowMessageAsync(
                        this,
                        Strings.DialogOctoPrintServerNotConfiguredHeadline,
                        Strings.DialogOctoPrintServerNotConfiguredContent);
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsConnecting = false;
            });
        }

        public ICommand RefreshModelListCommand
        {
            get { return new RelayCommand(async (p) => await RefreshModelListAction()); }
        }
        private async Task RefreshModelListAction()
        {
            try
            {
                if (SelectedServer == null) return;
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsLoadingFiles = true;
                });
                if (SelectedServer.IsReady)
                {
                    await SelectedServer.CheckOnlineAsync(10_000);
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsOnline = SelectedServer.IsOnline;
                    });
                    if (SelectedServer.IsOnline)
                    {
                        var models = await SelectedServer.GetAllFilesAsync(Location.Location);
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            Models = models;
                            CreateModelViewInfos();
                        });
                    }
                    else
                    {
                        await _dialogCoordinator.ShowMessageAsync(
                        this,
                        Strings.DialogOctoPrintServerOfflineHeadline,
                        Strings.DialogOctoPrintServerOfflineContent);
                    }
                }
                else
                {
                    await _dialogCoordinator.ShowMessageAsync(
                    this,
                    Strings.DialogOctoPrintServerNotConfiguredHeadline,
                    Strings.DialogOctoPrintServerNotConfiguredContent);
                }

            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoadingFiles = false;
            });
        }

        public ICommand SelectedLocationChangedCommand
        {
            get { return new RelayCommand(async (p) => await SelectedLocationChangedAction()); }
        }
        private async Task SelectedLocationChangedAction()
        {
            try
            {
                if (SelectedServer == null) return;
                if (SelectedServer.IsReady)
                {
                    await SelectedServer.CheckOnlineAsync(10_000);
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsOnline = SelectedServer.IsOnline;
                    });
                    if (SelectedServer.IsOnline)
                    {
                        var models = await SelectedServer.GetAllFilesAsync(Location.Location);
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            Models = models;
                            CreateModelViewInfos();
                        });
                    }
                    else
                    {
                        await _dialogCoordinator.ShowMessageAsync(
                        this,
                        Strings.DialogOctoPrintServerOfflineHeadline,
                        Strings.DialogOctoPrintServerOfflineContent);
                    }
                }
                else
                {
                    await _dialogCoordinator.ShowMessageAsync(
                    this,
                    Strings.DialogOctoPrintServerNotConfiguredHeadline,
                    Strings.DialogOctoPrintServerNotConfiguredContent);
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
            }
        }



        public ICommand SelectedServerChangedCommand
        {
            get { return new RelayCommand(async (p) => await SelectedServerChangedAction()); }
        }
        private async Task SelectedServerChangedAction()
        {
            try
            {
                await RefreshAction();
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
            }
        }

        public ICommand EnterOctoPrintFolderCommand
        {
            get { return new RelayCommand((p) => EnterOctoPrintFolderAction(p)); }
        }
        private void EnterOctoPrintFolderAction(object item)
        {
            try
            {
                if (item is OctoPrintModelViewInfo modelView)
                {
                    switch (modelView.Type)
                    {
                        case "folder":
                            SubFolders.Push(modelView.Name);
                            CurrentPath = OctoPrintClient.ConvertStackToPath(SubFolders, "/");
                            CreateModelViewInfos();
                            break;
                        case "gcode":
                        default:
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
            }
        }

        public ICommand EnterOctoPrintFolderFromTemplateCommand
        {
            get { return new RelayCommand((p) => EnterOctoPrintFolderFromTemplateAction(p)); }
        }
        private void EnterOctoPrintFolderFromTemplateAction(object obj)
        {
            EnterOctoPrintFolderAction(obj);
        }

        public ICommand DeleteModelFromTemplateCommand
        {
            get { return new RelayCommand(async (p) => await DeleteModelFromTemplateAction(p)); }
        }
        private async Task DeleteModelFromTemplateAction(object obj)
        {
            await _dialogCoordinator.ShowMessageAsync(
                        this,
                        Strings.DialogActionNotAllowedHereHeadline,
                        Strings.DialogActionNotAllowedHereContent);
        }

        public ICommand PrintModelFromTemplateCommand
        {
            get { return new RelayCommand(async (p) => await PrintModelFromTemplateAction(p)); }
        }
        private async Task PrintModelFromTemplateAction(object obj)
        {
            await _dialogCoordinator.ShowMessageAsync(
                        this,
                        Strings.DialogActionNotAllowedHereHeadline,
                        Strings.DialogActionNotAllowedHereContent);
        }

        public ICommand DownloadGcodeFileFromTemplateCommand
        {
            get { return new RelayCommand(async (p) => await DownloadGcodeFileFromTemplateAction(p)); }
        }
        private async Task DownloadGcodeFileFromTemplateAction(object obj)
        {
            await _dialogCoordinator.ShowMessageAsync(
                        this,
                        Strings.DialogActionNotAllowedHereHeadline,
                        Strings.DialogActionNotAllowedHereContent);
        }


        public ICommand GoBackFolderCommand
        {
            get { return new RelayCommand((p) => GoBackFolderAction()); }
        }
        private void GoBackFolderAction()
        {
            if (string.IsNullOrEmpty(CurrentPath)) return;
            try
            {
                SubFolders.Pop();
                CurrentPath = OctoPrintClient.ConvertStackToPath(SubFolders, "/");
                CreateModelViewInfos();

            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
#if RELEASE
                EventManager.Instance.LogError(exc, false);
#endif
            }
        }
        #endregion
    }
}
