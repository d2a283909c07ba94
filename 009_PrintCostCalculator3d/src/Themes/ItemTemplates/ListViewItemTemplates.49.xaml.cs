using TelmeNia.Print3d.SQLite;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListViewItemTemplates : ResourceDictionary
{
    #region Property changed
    private async void Label_Clone_Clicked(object sender, EventArgs e)
    {
        if (sender is ImageButton ib)
        {
            if (ib.BindingContext is Calculation3dEnhanced bc)
            {
                string currentTitle = bc.Name;
                string tmp = $"{AppResources.Copy} - {currentTitle}";
                // The prompt returns null on cancel, so nothing is renamed or added then; input is
                // capped at 50 characters.
                if (await App.Instance.MainPage.DisplayPromptAsync(AppResources.Name, "", initialValue: tmp, maxLength: 50, keyboard: Keyboard.Default, accept: AppResources.Confirm, cancel: AppResources.Cancel) is string value)
                {
                    // Renaming happens on the bound item itself.
                    bc.Name = value;
                    // Taken only when the button's fourth ancestor is a Border bound to a
                    // calculation; the item then keeps its own total.
                    if (bc is Calculation3dEnhanced tmpClone && ib.Parent?.Parent?.Parent?.Parent is Border parentBorder && parentBorder.BindingContext is Calculation3dEnhanced)
                    {
                        tmpClone.Name = bc.Name;
                        tmpClone.TotalCosts = bc.TotalCosts;
                        ViewModelCalculation.AddCalculationCommand.Execute(tmpClone);
                    }
                    else
                    {
                        // Otherwise the total is replaced by the view model's current costs before
                        // adding.
                        bc.TotalCosts = ViewModelCalculation.CurrentCosts;
                        ViewModelCalculation.AddCalculationCommand.Execute(bc);
                    }
                }
            }
        }
    }
    #endregion
}
