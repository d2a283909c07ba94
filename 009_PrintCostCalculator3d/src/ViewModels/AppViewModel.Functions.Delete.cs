/*
 * Each DeleteItem overload removes one kind of record through the shared DatabaseHandler instance,
 * then calls the matching Load method, and finally writes an info event through EventManager. The
 * load is awaited only after the delete task completes, so it never runs against a half-finished
 * delete. There is no try/catch, so if the delete or the load throws, the exception reaches the
 * caller and no event is logged. The compiler picks the overload by the argument's static type.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.EventLogger;
using Microsoft.Maui.ApplicationModel;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Threading.Tasks;
namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppViewModel
    {
        #region Functions
        /// <summary>
        /// The Name and Id in the log message are read from the in-memory argument after the
        /// database delete, not from the database.
        /// </summary>
        public async Task DeleteItem(File3d file)
        {
            await DatabaseHandler.Instance.DeleteFileAsync(file);
            await LoadFilesFromDatabase();
            
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: File deleted: '{file.Name}' (ID:{file.Id}).", SourceName = nameof(DeleteItem) });
        }
        public async Task DeleteItem(Calculation3dProfile profile)
        {
            await DatabaseHandler.Instance.DeleteCalculationProfileAsync(profile);
            await LoadCalculationProfilesFromDatabase();
            
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Profile deleted: '{profile.Name}' (ID:{profile.Id}).", SourceName = nameof(DeleteItem) });
        }
        public async Task DeleteItem(Material3d material)
        {
            await DatabaseHandler.Instance.DeleteMaterialAsync(material);
            await LoadMaterialsFromDatabase();

            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Material deleted: '{material.Name}' (ID:{material.Id}).", SourceName = nameof(DeleteItem) });
        }
        public async Task DeleteItem(Customer3d customer)
        {
            await DatabaseHandler.Instance.DeleteCustomerAsync(customer);
            await LoadCustomersFromDatabase();
            
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Customer deleted: '{customer.Name}' (ID:{customer.Id}).", SourceName = nameof(DeleteItem) });
        }
        public async Task DeleteItem(Storage3d storage)
        {
            await DatabaseHandler.Instance.DeleteStorageAsync(storage);
            await LoadStoragesFromDatabase();
            
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Storage deleted: '{storage.Name}' (ID:{storage.Id}).", SourceName = nameof(DeleteItem) });
        }
        /// <summary>
        /// Locations, items and transactions have no load call of their own here, so all three
        /// overloads call LoadStoragesFromDatabase, the same call used after deleting a whole
        /// storage.
        /// </summary>
        public async Task DeleteItem(Storage3dLocation storageLocation)
        {
            await DatabaseHandler.Instance.DeleteStorageLocationAsync(storageLocation);
            await LoadStoragesFromDatabase();
            
            // Unlike the other overloads, a location is named in the log by its Location value
            // rather than a Name.
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Storage location deleted: '{storageLocation.Location}' (ID:{storageLocation.Id}).", SourceName = nameof(DeleteItem) });
        }
        public async Task DeleteItem(Storage3dItem storageItem)
        {
            await DatabaseHandler.Instance.DeleteStorageItemAsync(storageItem);
            await LoadStoragesFromDatabase();
            
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Storage item deleted: '{storageItem.Name}' (ID:{storageItem.Id}).", SourceName = nameof(DeleteItem) });
        }
        public async Task DeleteItem(Storage3dTransaction storageTransaction)
        {
            await DatabaseHandler.Instance.DeleteStorageTransactionAsync(storageTransaction);
            await LoadStoragesFromDatabase();
            
            // A transaction is named in the log by whatever string interpolation produces for its
            // DateTime value, not by a name.
            EventManager.Instance.LogInfo(new AppInfoEvent() { Message = $"{AppInfo.Current.Name}: Storage transaction deleted: '{storageTransaction.DateTime}' (ID:{storageTransaction.Id}).", SourceName = nameof(DeleteItem) });
        }
        #endregion
    }
}
