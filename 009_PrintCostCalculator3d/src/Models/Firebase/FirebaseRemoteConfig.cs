/*
 * Holds remote configuration values as observable properties: three feature flags that start
 * false, and five lists of default printers, materials, material types, manufacturers and colors
 * that start empty rather than null.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Theme;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Views;
using System.Collections.Generic;

namespace PrintCostCalculator3d.Models.Firebase
{
    public partial class FirebaseRemoteConfig : ObservableObject
    {
        /// <summary>
        /// The CommunityToolkit source generator turns each annotated private field into a public
        /// property that raises change notifications when its value is set.
        /// </summary>
        [ObservableProperty]
        private bool allowMauiMigration = false;
        [ObservableProperty]
        private bool enableProVersionFeatures = false;
        [ObservableProperty]
        private bool enableFirebase = false;

        [ObservableProperty]
        private List<Printer3d> defaultPrinters = [];

        [ObservableProperty]
        private List<Material3d> defaultMaterials = [];

        [ObservableProperty]
        private List<Material3dType> defaultMaterialTypes = [];

        [ObservableProperty]
        private List<Manufacturer> defaultManufacturers = [];

        [ObservableProperty]
        private List<ColorInfo> defaultColors = [];

        public override string ToString() => this.ToSettingsString();
    }
}
