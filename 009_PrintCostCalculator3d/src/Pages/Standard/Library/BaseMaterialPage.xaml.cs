using TelmeNia.Print3d.Communication;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.Core.StateManagement;
using TelmeNia.Print3d.SQLite;
using MoonrakerSharp.Net.WebApi.Extensions;

#if IDE0005_OR_GREATER
using System.Threading.Tasks;
#endif

namespace PrintCostCalculator3d.Pages.Standard.Library;

public partial class BaseMaterialPage : HandlerContentPage
{
    #region Properties
    public static SQLiteService DataService { get; set; } = new();
    #endregion

    #region Constructor
    public BaseMaterialPage() : base()
    {
        InitializeComponent();
        BindingContext = DataService;
    }
    #endregion

    #region Methods
    async Task DeleteItemAsync(Material3d? material3d)
    {
        if (material3d is null) return;

        if (material3d.TypeOfMaterial is null || material3d.Manufacturer is null) return;

        // Ask user to confirm
        bool confirm = ContentPageStateHelper.IsMobile ?
            await AlertService.ShowConfirmationAsync(
                AppResources.Localization.msgMaterialDelete_Title,
                string.Format(AppResources.Localization.msgMaterialDelete, material3d.Material, material3d.Manufacturer.Name, material3d.TypeOfMaterial.Material),
                AppResources.Localization.Yes,
                AppResources.Localization.Cancel
            ) : await this.DisplayAlert(
                AppResources.Localization.msgMaterialDelete_Title,
                string.Format(AppResources.Localization.msgMaterialDelete, material3d.Material, material3d.Manufacturer.Name, material3d.TypeOfMaterial.Material),
                AppResources.Localization.Yes,
                AppResources.Localization.Cancel
            );
        if (confirm)
        {
            DataService.RemoveMaterial(material3d.Guid);
        }
    }
    #endregion

    #region Events
    #endregion

    #region Commands
    #endregion

    #region Overrides
    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
    }
    #endregion
}
