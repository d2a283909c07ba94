/*
 * Registers every list-view item template under its key when the component is initialized. Most
 * entries wrap a factory in a DataTemplate, so the row view is built each time the template is
 * used. A few entries add a template object that a helper produces directly. Nested loaders
 * receive this instance as root.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

/// <summary>
/// The current ListViewItemTemplates.xaml is absent (the file of that name belongs to another app and stays out of the
/// build). This registers every item-template key the pages use with the template body kept in the numbered parts:
/// one body per key; alternative bodies of the same key stay out of the build (see the project file).
/// </summary>
public partial class ListViewItemTemplates
{
    /// <summary>
    /// The order of these calls matters in one place. The Item3d.Selection entry reads
    /// "Item3dSelectionTemplate" through this instance's indexer, so AddItem3dSelectionTemplate
    /// must run before that line.
    /// </summary>
    private void InitializeComponent()
    {
        Add("DataTemplate.Custom.Calculation3d.Selection", new DataTemplate(() => new CalculationItemTemplate(this).LoadDataTemplate()));       // .Calculation3dSelection
        Add("DataTemplate.Custom.Calculation3dEnhanced.Default", new DataTemplate(() => new CalculationListItemTemplate().LoadDataTemplate())); // .Calculation3dEnhanced
        Add("DataTemplate.Custom.Customer3d.Default", new DataTemplate(() => new CustomerRowTemplate().LoadDataTemplate()));                                     // .Customer3d
        Add("DataTemplate.Custom.File3d.Enhanced", new DataTemplate(() => new File3dItemTemplate(this).LoadDataTemplate()));                    // .File3dEnhanced
        Add("DataTemplate.Custom.HourlyMachineRate.Default", new DataTemplate(LoadHourlyMachineRateTemplate));                                  // .HourlyMachineRate
        Add("DataTemplate.Custom.IGcode.Default", new DataTemplate(LoadGcodeFileTemplate));                                                     // .Gcode
        Add("DataTemplate.Custom.IPrint3dServerClient.Default", CreatePrint3dServerClientTemplate());                                           // .Print3dServerClient
        Add("DataTemplate.Custom.Item3d.Default", new DataTemplate(() => new Item3dTemplate(this).LoadDataTemplate()));                         // .Item3d
        AddItem3dSelectionTemplate();                                                                                                          // .Item3dSelection
        Add("DataTemplate.Custom.Item3d.Selection", this["Item3dSelectionTemplate"]);
        Add("DataTemplate.Custom.Item3dUsage.Default", new DataTemplate(() => new Item3dUsageTemplate(this).LoadDataTemplate()));               // .Item3dUsage
        Add("DataTemplate.Custom.Item3dUsage.ReadOnly", new DataTemplate(LoadItem3dUsageTemplate));                                             // .Item3dUsageReadOnly
        Add("DataTemplate.Custom.Material3dUsage.ReadOnly", CreateMaterialUsageItemTemplate());                                                 // .Material3dUsageReadOnly
        Add("DataTemplate.Custom.Maintenance3d.Default", new DataTemplate(() => new MaintenanceItemTemplateLoader(this).LoadDataTemplate()));   // .xsg
        Add("DataTemplate.Custom.Manufacturer.Selection", new DataTemplate(() => new ManufacturerSelectionRowTemplate(this).LoadDataTemplate()));                            // .ManufacturerSelection
        Add("DataTemplate.Custom.Material3d.Default", new DataTemplate(() => new MaterialRowTemplate(this).LoadDataTemplate()));                                // .Material3d
        Add("DataTemplate.Custom.Material3d.Selection", new DataTemplate(() => new MaterialSelectionRowTemplate(this).LoadDataTemplate()));                              // .Material3dSelection
        Add("DataTemplate.Custom.Material3dType.Default", Material3dTypeTemplate);                                                              // .Material3dType
        Add("DataTemplate.Custom.PrintFileProcessingInfo.Default", PrintFileProcessingInfoTemplate);                                            // .PrintFileProcessingInfo
        Add("DataTemplate.Custom.Printer3d.Default", new DataTemplate(LoadPrinterItemTemplate));                                                // .Printer3d
        Add("DataTemplate.Custom.Printer3d.Selection", new DataTemplate(CreatePrinter3dListItem));                                              // .Printer3dSelection
        Add("DataTemplate.Custom.ProcedureCalculationParameter.Default", new DataTemplate(() => new ProcedureCalculationParameterRowTemplate(this).LoadDataTemplate()));             // .ProcedureCalculationParameter
        Add("DataTemplate.Custom.Storage3dItem.Selection", StorageItemTemplate);                                                                // .Storage3dItemSelection
        Add("DataTemplate.Custom.Storage3dLocation.Default", new DataTemplate(LoadDataTemplate));                                               // .Storage3dLocation
        Add("DataTemplate.Custom.Workstep.Default", CreateWorkstepSelectionTemplate());                                                         // .Workstep
    }

    private sealed partial class CalculationItemTemplate { readonly ListViewItemTemplates root; internal CalculationItemTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class File3dItemTemplate { readonly ListViewItemTemplates root; internal File3dItemTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class Item3dTemplate { readonly ListViewItemTemplates root; internal Item3dTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class Item3dUsageTemplate { readonly ListViewItemTemplates root; internal Item3dUsageTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class MaintenanceItemTemplateLoader { readonly ListViewItemTemplates root; internal MaintenanceItemTemplateLoader(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class ManufacturerSelectionRowTemplate { readonly ListViewItemTemplates root; internal ManufacturerSelectionRowTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class MaterialRowTemplate
    {
        /// <summary>
        /// The enclosing template dictionary, fixed at construction.
        /// </summary>
        readonly ListViewItemTemplates root;
        /// <summary>Enclosing dictionaries searched before root (none when built from the key map).</summary>
        readonly object[] parentValues = [];
        /// <summary>
        /// Sets only root, so parentValues stays an empty array.
        /// </summary>
        internal MaterialRowTemplate(ListViewItemTemplates root) => this.root = root;
    }
    private sealed partial class MaterialSelectionRowTemplate { readonly ListViewItemTemplates root; internal MaterialSelectionRowTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class ProcedureCalculationParameterRowTemplate { readonly ListViewItemTemplates root; internal ProcedureCalculationParameterRowTemplate(ListViewItemTemplates root) => this.root = root; }
}
