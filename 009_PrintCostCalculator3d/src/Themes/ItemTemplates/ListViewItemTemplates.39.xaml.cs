/*
 * Builds the list-view item template for ProcedureCalculationParameter entries inside a partial
 * resource dictionary. The factory lambda runs for each item view the template creates, building
 * fresh controls whose bindings resolve against that item's binding context, plus a selection
 * marker bound to the enclosing list item.
 */
using TelmeNia.Print3d.SQLite;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        #region Methods

        #region Templates
        /// <summary>
        /// Creates the item template for a <see cref="ProcedureCalculationParameter" />
        /// </summary>
        /// <returns>The <see cref="DataTemplate"/></returns>
        internal static DataTemplate CreateProcedureCalculationParameterTemplate() => new(() =>
        {
            BoxView selectionIndicator = new();
            // Visibility tracks IsSelected of the nearest ListViewItem ancestor instead of the
            // data item, so the box appears while that row is selected.
            selectionIndicator.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(ListViewItem.IsSelected), source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem))));

            Label name = new();
            // Paths use nameof, so renaming a ProcedureCalculationParameter property updates the
            // binding at compile time instead of silently breaking it.
            name.SetBinding(Label.TextProperty, nameof(ProcedureCalculationParameter.Name));

            Label description = new();
            description.SetBinding(Label.TextProperty, nameof(ProcedureCalculationParameter.Description));

            Label type = new();
            type.SetBinding(Label.TextProperty, nameof(ProcedureCalculationParameter.Type));

            Label price = new();
            price.SetBinding(Label.TextProperty, nameof(ProcedureCalculationParameter.Price));

            Label quantityInPackage = new();
            quantityInPackage.SetBinding(Label.TextProperty, nameof(ProcedureCalculationParameter.QuantityInPackage));

            Label amountTakenForCalculation = new();
            amountTakenForCalculation.SetBinding(Label.TextProperty, nameof(ProcedureCalculationParameter.AmountTakenForCalculation));

            // Children stack top to bottom in this order, with the selection marker first.
            return new VerticalStackLayout
            {
                Children =
                {
                    selectionIndicator,
                    name,
                    description,
                    type,
                    price,
                    quantityInPackage,
                    amountTakenForCalculation,
                }
            };
        });
        #endregion

        #endregion
    }
}
