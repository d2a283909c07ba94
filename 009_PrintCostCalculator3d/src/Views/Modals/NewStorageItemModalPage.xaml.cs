/*
 * Shows the modal page for creating a storage item, with the injected view model as its binding
 * context. The view model receives the page's Loaded event and is called on appearing and
 * disappearing, and any exception it throws there is discarded.
 */
using System;
using TelmeNia.Shared.Core;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Views.Modals;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewStorageItemModalPage : ContentPage
{
    #region Constructor
    public NewStorageItemModalPage(NewStorageItemModalPageViewModel viewModel)
    {
        InitializeComponent();
        // This must be set before the next line, which casts BindingContext back to the view model
        // to subscribe it.
        BindingContext = viewModel;
        this.Loaded += ((NewStorageItemModalPageViewModel)BindingContext).Pages_Loaded;
    }
    ~NewStorageItemModalPage()
    {
        this.Loaded -= ((NewStorageItemModalPageViewModel)BindingContext).Pages_Loaded;
    }
    #endregion

    #region Overrides
    protected override void OnAppearing()
    {
        base.OnAppearing();
        {
            try
            {
                ((NewStorageItemModalPageViewModel)BindingContext).OnAppearing();

            }
            catch (System.Exception)
            {
            }
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        try
        {
            ((NewStorageItemModalPageViewModel)BindingContext).OnDisappearing();
        }
        catch (System.Exception)
        {
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning false leaves the back press unhandled, so the platform's default back
        // navigation goes ahead.
        return false;
    }
    #endregion
}
