/*
 * Holds one contact record as a set of private fields from which the CommunityToolkit.Mvvm source
 * generator creates public properties that raise change notifications, so the class must stay
 * partial and derive from ObservableObject.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;

namespace TelmeNia.API.SevDesk
{
    public partial class SevDeskContact : ObservableObject
    {
        #region Properties
        /// <summary>
        /// Each field marked this way gets a generated public property with a capitalised name
        /// (here Id), and its setter raises PropertyChanging and PropertyChanged only when the
        /// value actually changes.
        /// </summary>
        [ObservableProperty]
        string id = string.Empty;

        [ObservableProperty]
        [Newtonsoft.Json.JsonProperty("objectName")]
        SevDeskObjectType type;

        [ObservableProperty]
        object additionalInformation;

        [ObservableProperty]
        DateTimeOffset create;

        [ObservableProperty]
        DateTimeOffset update;

        /// <summary>
        /// String fields start as empty strings, so readers see non-null text until a caller or
        /// deserialiser assigns null.
        /// </summary>
        [ObservableProperty]
        string name = string.Empty;

        [ObservableProperty]
        string status = string.Empty;

        [ObservableProperty]
        string customerNumber = string.Empty;

        [ObservableProperty]
        SevDeskValueObject parent;

        [ObservableProperty]
        string surename = string.Empty;

        [ObservableProperty]
        string familyname = string.Empty;

        [ObservableProperty]
        string titel = string.Empty;

        [ObservableProperty]
        SevDeskValueObject category;

        [ObservableProperty]
        SevDeskValueObject sevClient;

        [ObservableProperty]
        string description = string.Empty;

        [ObservableProperty]
        string academicTitle = string.Empty;

        [ObservableProperty]
        string gender = string.Empty;

        [ObservableProperty]
        string name2 = string.Empty;

        [ObservableProperty]
        DateTimeOffset? birthday;

        [ObservableProperty]
        string vatNumber = string.Empty;

        [ObservableProperty]
        string bankAccount = string.Empty;

        [ObservableProperty]
        string bankNumber = string.Empty;

        [ObservableProperty]
        int defaultCashbackTime;

        [ObservableProperty]
        double defaultCashbackPercent;

        [ObservableProperty]
        int defaultTimeToPay;

        [ObservableProperty]
        string taxNumber = string.Empty;

        [ObservableProperty]
        string taxOffice = string.Empty;

        [ObservableProperty]
        bool exemptVat;

        [ObservableProperty]
        string taxType = string.Empty;

        [ObservableProperty]
        object taxSet;

        [ObservableProperty]
        double defaultDiscountAmount;

        [ObservableProperty]
        bool defaultDiscountPercentage;

        [ObservableProperty]
        object buyerReference;

        [ObservableProperty]
        string governmentAgency = string.Empty;

        /// <summary>
        /// Starts as an empty list, so callers can add addresses without a null check.
        /// </summary>
        [ObservableProperty]
        List<SevDeskAddress> addresses = [];

        #endregion
    }
}
