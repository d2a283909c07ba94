/*
 * Converts contact data from external API client types into the app's local Address, Email and
 * PhoneNumber entities. Every method follows one pattern: a null input gives an empty list, and
 * nested loops flatten the input into one list. Any exception is logged through EventManager, and
 * the list built so far is returned instead of rethrowing.
 */
using TelmeNia.Print3d.SQLite;
using PrintCostCalculator3d.Models.EventLogger;
using System;
using System.Collections.Generic;
using Email = TelmeNia.Print3d.SQLite.Email;

namespace PrintCostCalculator3d.Utilities
{
    public static class AppConverters
    {
        /// <summary>
        /// Flattens every address list in the dictionary into one list. The dictionary keys are
        /// dropped, so addresses listed under different keys end up side by side and duplicates are
        /// kept.
        /// </summary>
        public static List<Address> DictionaryToAddressList(Dictionary<string, List<TelmeNia.API.LexOffice.LexContactAddress>> dict)
        {
            List<Address> addresses = [];
            if (dict == null)
                return addresses;
            try
            {
                foreach (KeyValuePair<string, List<TelmeNia.API.LexOffice.LexContactAddress>> item in dict)
                {
                    foreach(TelmeNia.API.LexOffice.LexContactAddress adr in item.Value)
                    {
                        Address address = new()
                        {
                            City = adr.City,
                            CountryCode = adr.CountryCode,
                            Street = adr.Street,
                            Supplement = adr.Supplement,
                            Zip = adr.Zip,
                        };
                        addresses.Add(address);
                    }
                }
            }
            catch (Exception ex)
            {
                // A null inner list throws when it is enumerated, and the partial result collected
                // before that point is still returned.
                EventManager.Instance.LogError(ex);
            }
            return addresses;
        }

        /// <summary>
        /// Maps each address one to one. Nullable nested values fall back to an empty string, so an
        /// address without StaticCountry gets CountryCode "" rather than null.
        /// </summary>
        public static List<Address> ToAddressList(List<TelmeNia.API.SevDesk.SevDeskAddress> sourceList)
        {
            List<Address> addresses = [];
            if (sourceList == null)
                return addresses;
            try
            {
                foreach (var item in sourceList)
                {
                    Address address = new()
                    {
                        City = item.City,
                        CountryCode = item.StaticCountry?.Id.ToString() ?? string.Empty,
                        Street = item.Street,
                        Supplement = item.AdditionalInformation?.ToString() ?? string.Empty,
                        Zip = item.Zip,
                    };
                    addresses.Add(address);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return addresses;
        }

        /// <summary>
        /// Turns every string in every list into its own Email entity, ignoring the keys and
        /// keeping duplicates; the strings are not validated.
        /// </summary>
        public static List<Email> DictionaryToEmailList(Dictionary<string, List<string>> dict)
        {
            List<Email> emails = [];
            if (dict == null)
                return emails;
            try
            {
                foreach (KeyValuePair<string, List<string>> item in dict)
                {
                    foreach (string email in item.Value)
                    {
                        Email address = new()
                        {
                            EmailAddress = email,
                        };
                        emails.Add(address);
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return emails;
        }
        /// <summary>
        /// Same flattening as DictionaryToEmailList, but each string becomes a PhoneNumber's Phone
        /// value.
        /// </summary>
        public static List<PhoneNumber> DictionaryToPhoneList(Dictionary<string, List<string>> dict)
        {
            List<PhoneNumber> phoneNumbers = [];
            if (dict == null)
                return phoneNumbers;
            try
            {
                foreach (KeyValuePair<string, List<string>> item in dict)
                {
                    foreach (string email in item.Value)
                    {
                        PhoneNumber address = new()
                        {
                            Phone = email,
                        };
                        phoneNumbers.Add(address);
                    }
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            return phoneNumbers;
        }
    }
}
