/*
 * Tells WinRT that the SelectableLabel helper type exposes one interface, property-change
 * notification, when it is passed to native code.
 */
#pragma warning disable 

namespace WinRT.Syncfusion_Maui_AIAssistViewVtableClasses
{
    using global::System;
    using global::WinRT;

    internal sealed class Syncfusion_Maui_AIAssistView_Helpers_SelectableLabelWinRTTypeDetails : global::WinRT.IWinRTExposedTypeDetails
    {
        /// <summary>
        /// Builds a new one-entry array on each call.
        /// </summary>
        public global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[] GetExposedInterfaces()
        {
            return [
                new() { IID = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID, Vtable = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr },
            ];
        }
    }
}
