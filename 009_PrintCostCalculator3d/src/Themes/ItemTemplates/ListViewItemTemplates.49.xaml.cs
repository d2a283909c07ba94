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
                    // A copy with its own Id takes the new name; the bound item stays as it is.
                    Calculation3dEnhanced tmpClone = (Calculation3dEnhanced)bc.Clone();
                    tmpClone.Id = Guid.NewGuid();
                    tmpClone.Name = value;
                    // Taken only when the button's fourth ancestor is a Border bound to a
                    // calculation; the copy then keeps the item's total.
                    if (ib.Parent?.Parent?.Parent?.Parent is Border parentBorder && parentBorder.BindingContext is Calculation3dEnhanced)
                    {
                        tmpClone.TotalCosts = bc.TotalCosts;
                        ViewModelCalculation.AddCalculationCommand.Execute(tmpClone);
                    }
                    else
                    {
                        // Otherwise the copy's total is replaced by the view model's current costs
                        // before adding.
                        tmpClone.TotalCosts = ViewModelCalculation.CurrentCosts;
                        ViewModelCalculation.AddCalculationCommand.Execute(tmpClone);
                    }
                }
            }
        }
    }
    #endregion
}
