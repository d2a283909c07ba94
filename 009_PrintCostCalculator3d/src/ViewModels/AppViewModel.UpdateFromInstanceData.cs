/*
 * Copies the shared data store `Singleton.AppData` into the view model's bindable collections,
 * then restores the current selections by matching Ids against those new collections. Each source
 * list is copied into a fresh `ObservableCollection`, and the whole collection is then assigned to
 * its property. A null source list becomes an empty collection. The stored storage selection is
 * resolved as a chain: storage, then location, then item, then transaction. Each step runs only
 * when the step before it found something that has children. Finally the store's change flag is
 * cleared and the refresh time is recorded; any exception is logged, and the loading flag is reset
 * afterwards.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Theme;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Views;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// All collections are assigned before any selection is restored, because each selection
        /// lookup searches the newly assigned collection. If the selection lookups ran first, they
        /// would match against the previous lists. If a collection had not been set yet, the `?.`
        /// lookup would yield null and clear the selection.
        /// </summary>
        protected void UpdateFromInstanceData()
        {
            try
            {
                // `IsLoading` stays true for the whole rebuild. It is cleared only after the
                // try/catch, so it also goes back to false when a step throws.
                IsLoading = true;
                {
                    // Each block sits in its own braces so that the name `temp` can be reused. The
                    // `?? []` turns a null store list into an empty loop, so a missing list gives
                    // an empty collection rather than an exception.
                    ObservableCollection<Calculation3dEnhanced>? temp = [];
                    foreach (Calculation3dEnhanced? item in Singleton.AppData.Calculations ?? [])
                    {
                        temp.Add(item);
                    }
                    // The property is set once, after `temp` is complete, rather than adding items
                    // to the existing bound collection one at a time. A view bound to
                    // `Calculations` therefore switches to the new list in a single property
                    // assignment.
                    Calculations = temp;
                }
                {
                    ObservableCollection<Manufacturer>? temp = [];
                    foreach (Manufacturer? item in Singleton.AppData.Manufacturers ?? [])
                    {
                        temp.Add(item);
                    }
                    Manufacturers = temp;
                }
                {
                    ObservableCollection<Printer3d>? temp = [];
                    foreach (Printer3d? item in Singleton.AppData.Printers ?? [])
                    {
                        temp.Add(item);
                    }
                    Printers = temp;
                }
                {
                    ObservableCollection<Material3d>? temp = [];
                    foreach (Material3d? item in Singleton.AppData.Materials ?? [])
                    {
                        temp.Add(item);
                    }
                    Materials = temp;
                }
                {
                    ObservableCollection<Material3dType>? temp = [];
                    foreach (Material3dType? item in Singleton.AppData.MaterialTypes ?? [])
                    {
                        temp.Add(item);
                    }
                    MaterialTypes = temp;
                }
                {
                    ObservableCollection<Customer3d>? temp = [];
                    foreach (Customer3d? item in Singleton.AppData.Customers ?? [])
                    {
                        temp.Add(item);
                    }
                    Customers = temp;
                }
                {
                    ObservableCollection<HourlyMachineRate>? temp = [];
                    foreach (HourlyMachineRate? item in Singleton.AppData.HourlyMachineRates ?? [])
                    {
                        temp.Add(item);
                    }
                    HourlyMachineRates = temp;
                }
                {
                    ObservableCollection<Workstep>? temp = [];
                    foreach (Workstep? item in Singleton.AppData.Worksteps ?? [])
                    {
                        temp.Add(item);
                    }
                    Worksteps = temp;
                }
                {
                    ObservableCollection<WorkstepCategory>? temp = [];
                    foreach (WorkstepCategory? item in Singleton.AppData.WorkstepCategories ?? [])
                    {
                        temp.Add(item);
                    }
                    WorkstepCategories = temp;
                }
                {
                    ObservableCollection<Calculation3dProfile>? temp = [];
                    foreach (Calculation3dProfile? item in Singleton.AppData.CalculationProfiles ?? [])
                    {
                        temp.Add(item);
                    }
                    CalculationProfiles = temp;
                }
                {
                    ObservableCollection<File3d>? temp = [];
                    foreach (File3d? item in Singleton.AppData.Files ?? [])
                    {
                        temp.Add(item);
                    }
                    Files = temp;
                }
                {
                    ObservableCollection<Item3d>? temp = [];
                    foreach (Item3d? item in Singleton.AppData.Items ?? [])
                    {
                        temp.Add(item);
                    }
                    Items = temp;
                }
                {
                    ObservableCollection<ProcedureAddition>? temp = [];
                    foreach (ProcedureAddition? item in Singleton.AppData.ProcedureAdditions ?? [])
                    {
                        temp.Add(item);
                    }
                    ProcedureAdditions = temp;
                }
                {
                    ObservableCollection<ProcedureCalculationParameter>? temp = [];
                    foreach (ProcedureCalculationParameter? item in Singleton.AppData.ProcedureCalculationParameters ?? [])
                    {
                        temp.Add(item);
                    }
                    ProcedureCalculationParameters = temp;
                }
                {
                    ObservableCollection<Storage3d>? temp = [];
                    foreach (Storage3d? item in Singleton.AppData.Storages ?? [])
                    {
                        temp.Add(item);
                    }
                    Storages = temp;
                }
                {
                    // The store's `Servers` list is published under a different property name,
                    // `AvailableServers`.
                    ObservableCollection<IPrint3dServerClient>? temp = [];
                    foreach (IPrint3dServerClient? item in Singleton.AppData.Servers ?? [])
                    {
                        temp.Add(item);
                    }
                    AvailableServers = temp;
                }

                {
                    // The default lists are null until the remote config has been read, so they
                    // get the same empty fallback as the lists above.
                    ObservableCollection<Manufacturer>? temp = [];
                    // The same copy pattern is applied to the default lists. An unread remote
                    // config therefore leaves each default collection empty rather than null.
                    foreach (Manufacturer? item in Singleton.AppData.DefaultManufacturers ?? [])
                    {
                        temp.Add(item);
                    }
                    DefaultManufacturers = temp;
                }
                {
                    ObservableCollection<Material3dType>? temp = [];
                    foreach (Material3dType? item in Singleton.AppData.DefaultMaterialTypes ?? [])
                    {
                        temp.Add(item);
                    }
                    DefaultMaterialTypes = temp;
                }
                {
                    ObservableCollection<Material3d>? temp = [];
                    foreach (Material3d? item in Singleton.AppData.DefaultMaterials ?? [])
                    {
                        temp.Add(item);
                    }
                    DefaultMaterials = temp;
                }
                {
                    ObservableCollection<Printer3d>? temp = [];
                    foreach (Printer3d? item in Singleton.AppData.DefaultPrinters ?? [])
                    {
                        temp.Add(item);
                    }
                    DefaultPrinters = temp;
                }
                {
                    ObservableCollection<ColorInfo>? temp = [];
                    // `ColorInfo` is iterated with a non-nullable loop variable, unlike the other
                    // lists, but the copy and the empty fallback work the same way.
                    foreach (ColorInfo item in Singleton.AppData.DefaultColors ?? [])
                    {
                        temp.Add(item);
                    }
                    DefaultColors = temp;
                }

                // A selection is restored only when the store holds one. If the store's selection
                // is null, the current `Selected` value is left as it was, not cleared. If the
                // store holds a selection whose Id is absent from the new list, `FirstOrDefault`
                // returns null and the selection is cleared. For example, a stored calculation
                // with Id 7 against a list holding Ids 3 and 7 selects the list's Id 7 entry;
                // against a list holding only Id 3 it selects null.
                if (Singleton.AppData.Calculation != null)
                    SelectedCalculation = Calculations?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.Calculation?.Id);
                if (Singleton.AppData.CalculationProfile != null)
                    SelectedCalculationProfile = CalculationProfiles?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.CalculationProfile?.Id);
                // Matching by Id rather than by reference lets the selection point at the object
                // held in `Printers`, even when the store's `Printer` is a different instance with
                // the same Id.
                if (Singleton.AppData.Printer != null)
                    SelectedPrinter = Printers?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.Printer?.Id);
                if (Singleton.AppData.Material != null)
                    SelectedMaterial = Materials?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.Material?.Id);
                if (Singleton.AppData.Customer != null)
                    SelectedCustomer = Customers?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.Customer?.Id);
                if (Singleton.AppData.HourlyMachineRate != null)
                    SelectedHourlyMachineRate = HourlyMachineRates?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.HourlyMachineRate?.Id);
                if (Singleton.AppData.Workstep != null)
                    SelectedWorkstep = Worksteps?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.Workstep?.Id);
                if (Singleton.AppData.WorkstepCategory != null)
                    SelectedWorkstepCategory = WorkstepCategories?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.WorkstepCategory?.Id);
                // `PrintInfos` is not rebuilt above, so this lookup searches the collection as it
                // already stands.
                if (Singleton.AppData.PrintInfo != null)
                    SelectedPrintInfo = PrintInfos?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.PrintInfo?.Id);
                if (Singleton.AppData.File != null)
                    SelectedFile = Files?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.File?.Id);
                if (Singleton.AppData.Item != null)
                    SelectedItem = Items?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.Item?.Id);
                if (Singleton.AppData.ProcedureAddition != null)
                    SelectedProcedureAddition = ProcedureAdditions?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.ProcedureAddition?.Id);
                if (Singleton.AppData.ProcedureCalculationParameter != null)
                    SelectedProcedureCalculationParameter = ProcedureCalculationParameters?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.ProcedureCalculationParameter?.Id);
                // The storage selections are nested. A location is only looked up inside the
                // storage that was just selected, an item only inside that location, and a
                // transaction only inside that item.
                if (Singleton.AppData.Storage != null)
                {
                    SelectedStorage = Storages?.FirstOrDefault(
                        item => item?.Id == Singleton.AppData.Storage?.Id);
                    // `SelectedStorage?.Locations?.Count > 0` is false when the storage, or its
                    // location list, is null, because a lifted comparison with null yields false.
                    // In that case, or when no stored location exists, `SelectedStorageLocation`
                    // keeps its previous value.
                    if (SelectedStorage?.Locations?.Count > 0 && Singleton.AppData.StorageLocation != null)
                    {
                        SelectedStorageLocation = SelectedStorage.Locations?.FirstOrDefault(
                         item => item?.Id == Singleton.AppData.StorageLocation?.Id);
                        // The same guard applies one level down. With no matched location, an
                        // empty `Items` list, or no stored item, `SelectedStorageItem` is left
                        // unchanged.
                        if (SelectedStorageLocation?.Items?.Count > 0 && Singleton.AppData.StorageItem != null)
                        {
                            SelectedStorageItem = SelectedStorageLocation.Items?.FirstOrDefault(
                                item => item?.Id == Singleton.AppData.StorageItem?.Id);

                            // A transaction is restored only inside the storage item that was just
                            // matched. If that item has no transactions, or the store holds no
                            // transaction, `SelectedStorageTransaction` keeps its earlier value.
                            if (SelectedStorageItem?.Transactions?.Count > 0 && Singleton.AppData.StorageTransaction != null)
                            {
                                SelectedStorageTransaction = SelectedStorageItem.Transactions?.FirstOrDefault(
                                     item => item?.Id == Singleton.AppData.StorageTransaction?.Id);
                            }
                        }
                    }
                }

                // Clearing `DataChanged` marks the store's contents as already copied into the
                // view model. It is reached only when every step above completed without throwing.
                Singleton.AppData.DataChanged = false;
                // `DateTime.Now` records local time, not UTC.
                Singleton.AppData.LastRefresh = DateTime.Now;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. Collections assigned before the
                // failure keep their new contents, while later ones keep their previous contents.
                // `DataChanged` stays set, because the reset above was skipped.
                EventManager.Instance.LogError(ex);
            }
            // This runs whether or not an exception was caught, so the loading state cannot be
            // left on after a failed refresh unless logging itself throws.
            IsLoading = false;
        }
    }
}
