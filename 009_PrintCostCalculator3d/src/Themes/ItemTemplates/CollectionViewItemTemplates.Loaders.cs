/*
 * Gives each template key a method that produces a row for a collection view. Most methods
 * construct a nested loader, hand it this instance as root, and return what its LoadDataTemplate
 * gives. The other methods call creation helpers, or call this instance's own LoadDataTemplate.
 * The hourly-machine-rate row is different: it comes from a compiled XAML dictionary that is
 * located through assembly attributes.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

/// <summary>
/// The Load*Template methods that the key map in CollectionViewItemTemplates.Keys.cs names. Each builds one row from
/// the template body kept in the numbered parts (their nested loaders look resources up in <c>root</c> first).
/// </summary>
public partial class CollectionViewItemTemplates
{
    /// <summary>
    /// This loader receives root through an object initializer instead of a constructor like the
    /// others, so its root has to be assignable there.
    /// </summary>
    object LoadDefaultChangeInfoTemplate() => new ChangeInfoTemplateLoader { root = this }.LoadDataTemplate();
    /// <summary>
    /// Calls this instance's own LoadDataTemplate rather than a nested loader's.
    /// </summary>
    object LoadEmptyTemplate() => LoadDataTemplate();
    object LoadAppEventTemplate() => new AppEventItemTemplate(this).LoadDataTemplate();
    object LoadChangeInfoTemplate() => new ChangeInfoItemTemplate(this).LoadDataTemplate();
    /// <summary>
    /// CreateContent instantiates the view described by the template that CreateVersionInfoTemplate
    /// returns.
    /// </summary>
    object LoadVersionInfoTemplate() => CreateVersionInfoTemplate().CreateContent();
    object LoadLibraryInfoTemplate() => new LibraryInfoTemplate(this).LoadDataTemplate();
    object LoadResourceInfoTemplate() => CreateResourceInfoTemplate().CreateContent();
    object LoadPrint3dInfoCalculationTemplate() => new Print3dInfoCalculationRowTemplate(this).LoadDataTemplate();
    object LoadWorkstepUsageCalculationTemplate() => new WorkstepUsageCalculationRowTemplate(this).LoadDataTemplate();
    /// <summary>
    /// Returns the view built by CreateItem3dUsageView directly, without going through a template.
    /// </summary>
    object LoadItem3dUsageCalculationTemplate() => CreateItem3dUsageView();
    object LoadMaterial3dUsageSetupTemplate() => LoadMaterialUsageItemTemplate();
    // The key map names a plain and a .Setup variant; one body exists (CollectionViewItemTemplates.Material3dUsage), used for both.
    object LoadMaterial3dUsageTemplate() => LoadMaterialUsageItemTemplate();
    object LoadProcedureAdditionTemplate() => new ProcedureAdditionItemTemplate(this).LoadDataTemplate();
    object LoadCalculation3dEnhancedTemplate() => new CalculationItemTemplateLoader(this).LoadDataTemplate();
    object LoadCustomer3dTemplate() => LoadCustomerItemTemplate();
    object LoadPrinter3dTemplate() => new PrinterRowTemplate(this).LoadDataTemplate();
    object LoadMaterial3dTemplate() => new MaterialItemTemplate(this).LoadDataTemplate();
    object LoadItem3dTemplate() => new Item3dRowTemplate(this).LoadDataTemplate();
    object LoadWorkstepTemplate() => new WorkstepRowTemplate(this).LoadDataTemplate();
    object LoadFile3dTemplate() => new File3dRowTemplate(this).LoadDataTemplate();

    /// <summary>
    /// The hourly-machine-rate row with its Edit and Delete (key "MaterialRateListviewCell" of CollectionViewItemTemplates.3.xaml).
    /// </summary>
    object LoadHourlyMachineRateTemplate()
    {
        // Scans the assembly's XamlResourceIdAttribute entries for the one whose path ends with
        // "CollectionViewItemTemplates.3.xaml" and instantiates its Type as a ResourceDictionary.
        // First throws InvalidOperationException when no entry matches, and the cast fails if that
        // type is not a ResourceDictionary. A fresh dictionary is created on every call.
        var rows = (ResourceDictionary)Activator.CreateInstance(GetType().Assembly.GetCustomAttributes(typeof(Microsoft.Maui.Controls.Xaml.XamlResourceIdAttribute), false)
            .Cast<Microsoft.Maui.Controls.Xaml.XamlResourceIdAttribute>().First(a => a.Path.EndsWith("CollectionViewItemTemplates.3.xaml")).Type);
        // The key must exist and hold a DataTemplate; otherwise the lookup or the cast throws.
        // CreateContent then builds the row's view.
        return ((DataTemplate)rows["MaterialRateListviewCell"]).CreateContent();
    }

    private sealed partial class AppEventItemTemplate { readonly CollectionViewItemTemplates root; internal AppEventItemTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class ChangeInfoItemTemplate { readonly CollectionViewItemTemplates root; internal ChangeInfoItemTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class LibraryInfoTemplate { readonly CollectionViewItemTemplates root; internal LibraryInfoTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class Print3dInfoCalculationRowTemplate { readonly CollectionViewItemTemplates root; internal Print3dInfoCalculationRowTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class WorkstepUsageCalculationRowTemplate { readonly CollectionViewItemTemplates root; internal WorkstepUsageCalculationRowTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class ProcedureAdditionItemTemplate { readonly CollectionViewItemTemplates root; internal ProcedureAdditionItemTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class CalculationItemTemplateLoader { readonly CollectionViewItemTemplates root; internal CalculationItemTemplateLoader(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class PrinterRowTemplate { readonly CollectionViewItemTemplates root; internal PrinterRowTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class Item3dRowTemplate { readonly CollectionViewItemTemplates root; internal Item3dRowTemplate(CollectionViewItemTemplates root) => this.root = root; }
    private sealed partial class WorkstepRowTemplate
    {
        /// <summary>
        /// The enclosing template dictionary, fixed at construction.
        /// </summary>
        readonly CollectionViewItemTemplates root;
        /// <summary>Enclosing dictionaries searched before root (none when built from the key map).</summary>
        readonly object[] parentValues = [];
        /// <summary>
        /// Sets only root, so parentValues keeps its empty array.
        /// </summary>
        internal WorkstepRowTemplate(CollectionViewItemTemplates root) => this.root = root;
    }
    private sealed partial class File3dRowTemplate { readonly CollectionViewItemTemplates root; internal File3dRowTemplate(CollectionViewItemTemplates root) => this.root = root; }
}
