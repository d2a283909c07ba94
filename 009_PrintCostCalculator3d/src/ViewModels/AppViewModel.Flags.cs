namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel
    {
        #region Loading
        /// <summary>
        /// How many data loads are running; each load raises it at its start and lowers it at its end.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsLoadingData))]
        public partial int IsLoadingDataCounter { get; set; }
        public bool IsLoadingData => IsLoadingDataCounter > 0;
        #endregion

        #region Visibility
        /// <summary>
        /// Read-only flags for the views: a list counts as shown once it has entries. The collections'
        /// [NotifyPropertyChangedFor] attributes (AppViewModel.Properties.cs) raise the change for each flag.
        /// </summary>
        public bool ShowCalculations => Calculations?.Count > 0;
        public bool ShowCustomers => Customers?.Count > 0;
        public bool ShowManufacturers => Manufacturers?.Count > 0;
        public bool ShowPrinters => Printers?.Count > 0;
        public bool ShowMaterials => Materials?.Count > 0;
        public bool ShowFileSelection => Files?.Count > 0;
        public bool ShowCalculationProfiles => CalculationProfiles?.Count > 0;
        public bool ShowItemSelection => Items?.Count > 0;
        public bool ShowStorageSelection => Storages?.Count > 0;
        public bool ShowSelectedStorageTransaction => SelectedStorageTransaction is not null;

        /// <summary>
        /// The Pro upgrade can still be bought: the light version runs and no purchase is recorded.
        /// </summary>
        public bool ProUpgradeAvialable => IsLightVersion && !ProUpgradeInAppPurchased;
        public bool ProUpgradeNotAvialable => !ProUpgradeAvialable;
        #endregion
    }
}
