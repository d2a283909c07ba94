/*
 * Registers two callbacks, when the module loads, that WinRT interop uses to describe certain .NET
 * collection types to native code. One gives the COM interface entries to expose and the other
 * gives the runtime class name to report. Both match on the exact text of the type's ToString()
 * and return null for every other type.
 */
#pragma warning disable 

#pragma warning restore 

namespace WinRT.Syncfusion_Maui_AIAssistViewGenericHelpers
{
    using global::System;
    using global::Syncfusion.Maui.AIAssistView;
    using global::WinRT;

    internal static class GlobalVtableLookup
    {
        /// <summary>
        /// The ModuleInitializer attribute makes the runtime run this before other code in the
        /// module is used, so both lookups are registered before any listed collection is handed to
        /// WinRT.
        /// </summary>
        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void InitializeGlobalVtableLookup()
        {
            global::WinRT.ComWrappersSupport.RegisterTypeComInterfaceEntriesLookup(LookupVtableEntries);
            global::WinRT.ComWrappersSupport.RegisterTypeRuntimeClassNameLookup(LookupRuntimeClassName);
        }
        private static global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[] LookupVtableEntries(Type type)
        {
            // Matching is on the full closed generic name, so
            // "ReadOnlyCollection`1[Microsoft.Maui.IView]" matches but a ReadOnlyCollection over
            // any other element type falls through to null.
            switch (type.ToString())
            {
                case "System.Collections.Specialized.ReadOnlyList":
                case "System.Collections.Specialized.SingleItemReadOnlyList":
                case "System.Collections.ObjectModel.ReadOnlyCollection`1[Microsoft.Maui.IView]":
                case "System.Collections.ObjectModel.ReadOnlyCollection`1[Syncfusion.Maui.AIAssistView.IAssistItem]":
                case "System.Collections.ObjectModel.ReadOnlyCollection`1[Syncfusion.Maui.AIAssistView.ISuggestion]":
                    // Read-only lists expose only the non-generic list and enumeration interfaces.
                    return [
                        new() { IID = global::ABI.System.Collections.IListMethods.IID, Vtable = global::ABI.System.Collections.IListMethods.AbiToProjectionVftablePtr },
                        new() { IID = global::ABI.System.Collections.IEnumerableMethods.IID, Vtable = global::ABI.System.Collections.IEnumerableMethods.AbiToProjectionVftablePtr },
                    ];
                case "System.Collections.ObjectModel.ObservableCollection`1[Syncfusion.Maui.AIAssistView.IAssistItem]":
                case "System.Collections.ObjectModel.ObservableCollection`1[Syncfusion.Maui.AIAssistView.ISuggestion]":
                    // Observable collections also expose collection-changed and property-changed
                    // notification, on top of the same list and enumeration entries.
                    return [
                        new() { IID = global::ABI.System.Collections.IListMethods.IID, Vtable = global::ABI.System.Collections.IListMethods.AbiToProjectionVftablePtr },
                        new() { IID = global::ABI.System.Collections.IEnumerableMethods.IID, Vtable = global::ABI.System.Collections.IEnumerableMethods.AbiToProjectionVftablePtr },
                        new() { IID = global::ABI.System.Collections.Specialized.INotifyCollectionChangedMethods.IID, Vtable = global::ABI.System.Collections.Specialized.INotifyCollectionChangedMethods.AbiToProjectionVftablePtr },
                        new() { IID = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID, Vtable = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr },
                    ];
            }
            return null;
        }
        private static string LookupRuntimeClassName(Type type)
        {
            // Every type listed in LookupVtableEntries is reported as IBindableVector, so a type
            // added to one switch also needs adding to the other.
            switch (type.ToString())
            {
                case "System.Collections.Specialized.ReadOnlyList":
                case "System.Collections.ObjectModel.ObservableCollection`1[Syncfusion.Maui.AIAssistView.IAssistItem]":
                case "System.Collections.Specialized.SingleItemReadOnlyList":
                case "System.Collections.ObjectModel.ObservableCollection`1[Syncfusion.Maui.AIAssistView.ISuggestion]":
                case "System.Collections.ObjectModel.ReadOnlyCollection`1[Microsoft.Maui.IView]":
                case "System.Collections.ObjectModel.ReadOnlyCollection`1[Syncfusion.Maui.AIAssistView.IAssistItem]":
                case "System.Collections.ObjectModel.ReadOnlyCollection`1[Syncfusion.Maui.AIAssistView.ISuggestion]":
                    return "Microsoft.UI.Xaml.Interop.IBindableVector";
            }
            return null;
        }
    }
}
