/*
 * Registers a converter and collection item templates under string resource keys.
 */
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Converters;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
    /// <summary>
    /// Each template calls its loader only when a view is created.
    /// </summary>
    private void InitializeComponent()
    {
        Add("ChangeLogTypeLocalizedStringConverter", new ChangeLogTypeLocalizedStringConverter());
        Add("DataTemplate.Core.ChangeInfo.Default", new DataTemplate(LoadDefaultChangeInfoTemplate));
        Add("DataTemplate.Custom.CollectionView.Empty", new DataTemplate(LoadEmptyTemplate));
        Add("DataTemplate.Custom.CollectionView.AppEvent", new DataTemplate(LoadAppEventTemplate));
        Add("DataTemplate.Custom.CollectionView.ChangeInfo", new DataTemplate(LoadChangeInfoTemplate));
        Add("DataTemplate.Custom.CollectionView.VersionInfo", new DataTemplate(LoadVersionInfoTemplate));
        Add("DataTemplate.Custom.CollectionView.LibraryInfo", new DataTemplate(LoadLibraryInfoTemplate));
        Add("DataTemplate.Custom.CollectionView.ResourceInfo", new DataTemplate(LoadResourceInfoTemplate));
        Add("DataTemplate.Custom.CollectionView.Print3dInfo.Calculation", new DataTemplate(LoadPrint3dInfoCalculationTemplate));
        Add("DataTemplate.Custom.CollectionView.WorkstepUsage.Calculation", new DataTemplate(LoadWorkstepUsageCalculationTemplate));
        Add("DataTemplate.Custom.CollectionView.Item3dUsage.Calculation", new DataTemplate(LoadItem3dUsageCalculationTemplate));
        Add("DataTemplate.Custom.CollectionView.Material3dUsage.Setup", new DataTemplate(LoadMaterial3dUsageSetupTemplate));
        Add("DataTemplate.Custom.CollectionView.Material3dUsage", new DataTemplate(LoadMaterial3dUsageTemplate));
        Add("DataTemplate.Custom.CollectionView.ProcedureAddition", new DataTemplate(LoadProcedureAdditionTemplate));
        Add("DataTemplate.Custom.CollectionView.Calculation3dEnhanced", new DataTemplate(LoadCalculation3dEnhancedTemplate));
        Add("DataTemplate.Custom.CollectionView.Customer3d", new DataTemplate(LoadCustomer3dTemplate));
        Add("DataTemplate.Custom.CollectionView.Printer3d", new DataTemplate(LoadPrinter3dTemplate));
        Add("DataTemplate.Custom.CollectionView.Material3d", new DataTemplate(LoadMaterial3dTemplate));
        Add("DataTemplate.Custom.CollectionView.Item3d", new DataTemplate(LoadItem3dTemplate));
        Add("DataTemplate.Custom.CollectionView.Workstep", new DataTemplate(LoadWorkstepTemplate));
        Add("DataTemplate.Custom.CollectionView.HourlyMachineRate", new DataTemplate(LoadHourlyMachineRateTemplate));
        Add("DataTemplate.Custom.CollectionView.File3d", new DataTemplate(LoadFile3dTemplate));
    }
}
