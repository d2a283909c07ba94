/*
 * Opens the exception view for the print job bound to a clicked label in a list item template.
 */
using System.Diagnostics;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

#pragma warning disable
public partial class ListViewItemTemplates : ResourceDictionary
{
    void OnClickException(object sender, EventArgs args)
    {
        try
        {
            // A sender that isn't a Label throws and is caught below; other binding contexts do
            // nothing.
            if (((Label)sender).BindingContext is PrintJobModel item)
                App.ViewModel.OpenJobExceptions(item);
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex);
        }
    }
}
#pragma warning restore
