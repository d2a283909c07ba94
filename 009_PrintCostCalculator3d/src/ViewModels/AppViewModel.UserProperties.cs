/*
 * Adds three bindable state values to the app view model, where the toolkit's source generator
 * turns each marked field into a public property that raises change notifications.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using Firebase.Auth;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Services;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;


namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        #region Properties
        /// <summary>
        /// Set the generated ChangeInfosShown property, not this field, or bound views receive no
        /// update.
        /// </summary>
        [ObservableProperty]
        bool changeInfosShown;

        [ObservableProperty]
        string username;

        [ObservableProperty]
        bool passPhraseValid;

        #endregion

    }
}
