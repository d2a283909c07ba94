namespace PrintCostCalculator3d.Themes.ItemTemplates;

/// <summary>
/// The current ListViewItemTemplates.xaml is absent (the file of that name belongs to another app and stays out of the
/// build). This registers every item-template key the pages use with the template body kept in the numbered parts:
/// one body per key; alternative bodies of the same key stay out of the build (see the project file).
/// </summary>
public partial class ListViewItemTemplates
{
    private void InitializeComponent()
    {
        Add("DataTemplate.Custom.Calculation3d.Selection", new DataTemplate(() => new CalculationItemTemplate(this).LoadDataTemplate()));       // .46
        Add("DataTemplate.Custom.Calculation3dEnhanced.Default", new DataTemplate(() => new CalculationListItemTemplate().LoadDataTemplate())); // .48
        Add("DataTemplate.Custom.Customer3d.Default", new DataTemplate(() => new CustomerRowTemplate().LoadDataTemplate()));                                     // .40
        Add("DataTemplate.Custom.File3d.Enhanced", new DataTemplate(() => new File3dItemTemplate(this).LoadDataTemplate()));                    // .8
        Add("DataTemplate.Custom.HourlyMachineRate.Default", new DataTemplate(LoadHourlyMachineRateTemplate));                                  // .19
        Add("DataTemplate.Custom.IGcode.Default", new DataTemplate(LoadGcodeFileTemplate));                                                     // .75
        Add("DataTemplate.Custom.IPrint3dServerClient.Default", CreatePrint3dServerClientTemplate());                                           // .69
        Add("DataTemplate.Custom.Item3d.Default", new DataTemplate(() => new Item3dTemplate(this).LoadDataTemplate()));                         // .31
        AddItem3dSelectionTemplate();                                                                                                          // .32
        Add("DataTemplate.Custom.Item3d.Selection", this["Item3dSelectionTemplate"]);
        Add("DataTemplate.Custom.Item3dUsage.Default", new DataTemplate(() => new Item3dUsageTemplate(this).LoadDataTemplate()));               // .35
        Add("DataTemplate.Custom.Item3dUsage.ReadOnly", new DataTemplate(LoadItem3dUsageTemplate));                                             // .36
        Add("DataTemplate.Custom.Material3dUsage.ReadOnly", CreateMaterialUsageItemTemplate());                                                 // .53
        Add("DataTemplate.Custom.Maintenance3d.Default", new DataTemplate(() => new MaintenanceItemTemplateLoader(this).LoadDataTemplate()));   // .xsg
        Add("DataTemplate.Custom.Manufacturer.Selection", new DataTemplate(() => new ManufacturerSelectionRowTemplate(this).LoadDataTemplate()));                            // .30
        Add("DataTemplate.Custom.Material3d.Default", new DataTemplate(() => new MaterialRowTemplate(this).LoadDataTemplate()));                                // .24
        Add("DataTemplate.Custom.Material3d.Selection", new DataTemplate(() => new MaterialSelectionRowTemplate(this).LoadDataTemplate()));                              // .26
        Add("DataTemplate.Custom.Material3dType.Default", Material3dTypeTemplate);                                                              // .52
        Add("DataTemplate.Custom.PrintFileProcessingInfo.Default", PrintFileProcessingInfoTemplate);                                            // .17
        Add("DataTemplate.Custom.Printer3d.Default", new DataTemplate(LoadPrinterItemTemplate));                                                // .23
        Add("DataTemplate.Custom.Printer3d.Selection", new DataTemplate(CreatePrinter3dListItem));                                              // .22
        Add("DataTemplate.Custom.ProcedureCalculationParameter.Default", new DataTemplate(() => new ProcedureCalculationParameterRowTemplate(this).LoadDataTemplate()));             // .38
        Add("DataTemplate.Custom.Storage3dItem.Selection", StorageItemTemplate);                                                                // .78
        Add("DataTemplate.Custom.Storage3dLocation.Default", new DataTemplate(LoadDataTemplate));                                               // .81
        Add("DataTemplate.Custom.Workstep.Default", CreateWorkstepSelectionTemplate());                                                         // .43
    }

    private sealed partial class CalculationItemTemplate { readonly ListViewItemTemplates root; internal CalculationItemTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class File3dItemTemplate { readonly ListViewItemTemplates root; internal File3dItemTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class Item3dTemplate { readonly ListViewItemTemplates root; internal Item3dTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class Item3dUsageTemplate { readonly ListViewItemTemplates root; internal Item3dUsageTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class MaintenanceItemTemplateLoader { readonly ListViewItemTemplates root; internal MaintenanceItemTemplateLoader(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class ManufacturerSelectionRowTemplate { readonly ListViewItemTemplates root; internal ManufacturerSelectionRowTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class MaterialRowTemplate
    {
        readonly ListViewItemTemplates root;
        /// <summary>Enclosing dictionaries searched before root (none when built from the key map).</summary>
        readonly object[] parentValues = [];
        internal MaterialRowTemplate(ListViewItemTemplates root) => this.root = root;
    }
    private sealed partial class MaterialSelectionRowTemplate { readonly ListViewItemTemplates root; internal MaterialSelectionRowTemplate(ListViewItemTemplates root) => this.root = root; }
    private sealed partial class ProcedureCalculationParameterRowTemplate { readonly ListViewItemTemplates root; internal ProcedureCalculationParameterRowTemplate(ListViewItemTemplates root) => this.root = root; }
}
