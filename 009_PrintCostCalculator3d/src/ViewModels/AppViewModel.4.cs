using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using Firebase.Auth;
using PrintCostCalculator3d.Helper;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Services;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;


namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        #region Properties
        /// <summary>
        /// CommunityToolkit.Mvvm generates a public property from each [ObservableProperty] field,
        /// raising change notifications on set; bindings must use the generated name
        /// (ChangeInfosShown), never the lowercase field, or the UI will not update.
        /// </summary>
        [ObservableProperty][property: ExcludeFromCodeCoverage]
        bool changeInfosShown;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string userId;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        bool isAnonymous;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string username;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string userFirstName;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string userLastName;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string userDisplayName;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string userEmail;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string userPhoto;

        /// <summary>
        /// CurrentUser is the Firebase.Auth credential; the UserId, IsAnonymous and profile strings
        /// beside it are separate properties and keep their old values unless each one is set.
        /// </summary>
        [ObservableProperty][property: ExcludeFromCodeCoverage]
        UserCredential currentUser;

        /// <summary>
        /// RemoteConfig is null until something assigns it, so readers must handle null.
        /// </summary>
        [ObservableProperty][property: ExcludeFromCodeCoverage]
        FirebaseRemoteConfig remoteConfig;

        /// <summary>
        /// The passphrase is held in memory as plain text; PassPhraseValid is a separate flag, so
        /// code that reads PassPhrase must check PassPhraseValid first.
        /// </summary>
        [ObservableProperty][property: ExcludeFromCodeCoverage]
        string passPhrase;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        bool passPhraseValid;

        /// <summary>
        /// Replacing a collection property raises a change notification, but adding to or removing
        /// from the existing collection only raises the collection's own events; views bound to the
        /// old instance stop updating after a replacement.
        /// </summary>
        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Calculation3dEnhanced> calculations;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Customer3d> customers;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Manufacturer> manufacturers;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Printer3d> printers;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Material3d> materials;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Material3dType> materialTypes;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Workstep> worksteps;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<WorkstepCategory> workstepCategories;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<HourlyMachineRate> hourlyMachineRates;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<File3d> files;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Print3dInfo> printInfos;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Calculation3dProfile> calculationProfiles;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Item3d> items;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Storage3d> storages;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Storage3dLocation> storageLocations;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Storage3dItem> storageItems;

        [ObservableProperty][property: ExcludeFromCodeCoverage]
        ObservableCollection<Storage3dTransaction> storageTransactions;

        #endregion

    }
}
