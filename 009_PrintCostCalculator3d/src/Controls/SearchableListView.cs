/*
 * Decides which items of a bound data source stay visible, using a filter object bound to the
 * view. Assigning Filter installs FilterListView as the data source's predicate, copies any sort
 * descriptors the filter carries, and refreshes. Clearing Filter installs a predicate that accepts
 * every item. FilterListView picks a branch by the item's runtime type and pairs it with the
 * matching filter subclass. It then ANDs that filter's selection criteria with a free-text search
 * over the properties the filter lists. Every text test is a case-insensitive search for the
 * escaped text, so it works as a literal substring match. CheckFilePath separately decides whether
 * a remote file entry belongs to a given folder path and storage location.
 */
using TelmeNia.Print3d.SQLite;
using Email = TelmeNia.Print3d.SQLite.Email;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using TelmeNia.Shared.Syncfusion.Controls;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PrintCostCalculator3d.Controls
{
    /// <summary>
    /// Represents a ListView for searching items
    /// </summary>
    public class SearchableListView : EnhancedListView
    {
        /// <summary>
        /// Typed wrapper around FilterProperty. Assignments go through the bindable property
        /// system, so OnFilterChanged runs whenever a different value is set.
        /// </summary>
        public ListViewFilterBase Filter
        {
            get { return (ListViewFilterBase)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        /// <summary>
        /// Registered as two-way with a null default. Its change callback is where this class swaps
        /// the data source predicate, so the predicate is re-installed when a new filter instance
        /// is assigned.
        /// </summary>
        public static readonly BindableProperty FilterProperty =
            BindableProperty.Create(nameof(Filter), typeof(ListViewFilterBase), typeof(SearchableListView), null, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnFilterChanged), null);

        /// <summary>
        /// Static change callback for FilterProperty. It receives the view that owns the property,
        /// plus the old and new filter values.
        /// </summary>
        private static void OnFilterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Ignores any bindable object that is not a SearchableListView, since only that type
            // has a DataSource to filter.
            if (bindable is not SearchableListView view)
                return;

            // Exceptions from installing the predicate, sorting or refreshing are printed and
            // swallowed. A failure part way through leaves the data source in whatever state it
            // had reached.
            try
            {
                // Nothing is installed while DataSource is null, whichever filter is assigned.
                if (newValue != null && view.DataSource != null)
                {
                    // The predicate delegates each item to FilterListView. That method reads
                    // view.Filter at call time, so later edits to the filter's fields take effect
                    // on the next RefreshFilter.
                    view.DataSource.Filter = new Predicate<object>(view.FilterListView);
                    // IsFiltered mirrors the filter's own active flag at the moment it is
                    // assigned.
                    view.IsFiltered = view.Filter.IsActive;

                    // Existing sort descriptors are replaced only when the new filter carries at
                    // least one. A filter with an empty list keeps the current sort order.
                    if (newValue is ListViewFilterBase l2 && l2.SortDescriptors.Count > 0)
                    {
                        view.DataSource.SortDescriptors.Clear();

                        foreach (var sort in l2.SortDescriptors)
                        {
                            // 2023.08.16 => Setting a new order triggers a refresh
                            view.DataSource.SortDescriptors.Add(sort);
                        }
                    }
                    // Re-runs the predicate over the source so the new filter and sort are shown.
                    view.DataSource.RefreshFilter();
                }
                else if (view.DataSource != null)
                {
                    // With the filter cleared, the view reports itself as unfiltered.
                    view.IsFiltered = false;
                    // An accept-all predicate replaces FilterListView. Otherwise that method would
                    // hide every item once Filter is null, because it returns false in that case.
                    view.DataSource.Filter = new Predicate<object>((object t) =>
                    {
                        return true;
                    });
                    // Without this refresh, items hidden by the previous filter would stay hidden.
                    view.DataSource.RefreshFilter();
                }
            }
            catch (Exception exc)
            {
                // Only the message is logged; the exception's type and stack are dropped.
                Console.WriteLine("Exception: " + exc?.Message);
            }
        }
        /// <summary>
        /// Returns true to keep an item. A null filter hides every item and an inactive filter
        /// keeps every item. When the filter's type does not fit the item's type, the item is kept.
        /// An unhandled item type throws, and nothing in this method catches that exception.
        /// </summary>
        public virtual bool FilterListView(object obj)
        {
            if (Filter is null) return false;
            if (!Filter.IsActive)
                return true;
            // Set for every item evaluated while an active filter applies, so the flag becomes
            // true as soon as filtering runs.
            IsFiltered = true;
            bool res = false;
            switch (obj)
            {
                case Calculation3dEnhanced calc:
                    if (Filter is not FilterCalculation3d f2)
                        return true;

                    // An empty printer list puts no limit on the result. Otherwise the calculation
                    // needs at least one printer in common with the filter. Example: filter {A}
                    // with calculation {A, B} passes; a calculation whose list is null fails.
                    bool resCalc = f2.Printers.Count <= 0 || (calc.AvailablePrinters != null && calc.AvailablePrinters.Intersect(f2.Printers).Any());
                    resCalc &= f2.Materials.Count <= 0 || (calc.AvailableMaterials != null && calc.AvailableMaterials.Intersect(f2.Materials).Any());

                    // A bound of zero or below counts as unset, and set bounds are inclusive.
                    // Example: PriceMin 10 and PriceMax 50 keep totals from 10 to 50. PriceMin 10
                    // with PriceMax 0 keeps every total of 10 or more.
                    if (f2.PriceMin > 0 && f2.PriceMax > 0)
                        resCalc &= calc.TotalCosts <= f2.PriceMax && calc.TotalCosts >= f2.PriceMin;
                    else if (f2.PriceMin > 0)
                        resCalc &= calc.TotalCosts >= f2.PriceMin;
                    else if (f2.PriceMax > 0)
                        resCalc &= calc.TotalCosts <= f2.PriceMax;

                    // The text search runs only when there is text, and it is ANDed with the
                    // criteria above.
                    if (!string.IsNullOrEmpty(f2.SearchText))
                    {
                        //Name
                        bool resSearch = true;
                        // The searched properties are ORed together. resSearch starts true, so an
                        // empty property list lets every item pass. Each property resets it to
                        // false, and the loop stops at the first match. An exception, such as a
                        // null string passed to Regex.IsMatch, leaves false and moves on to the
                        // next property.
                        foreach (ListViewFilterProperty filterProp in f2.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        // Regex.Escape turns the text into a literal pattern.
                                        // Example: "1.5" matches "PLA 1.5" but not "125".
                                        resSearch = Regex.IsMatch(calc.Name, Regex.Escape(f2.SearchText), RegexOptions.IgnoreCase);
                                        break;
                                    case Enums.FilterProperty.Material:
                                        // Null material entries are skipped. A match against any
                                        // one material's name counts as a hit.
                                        resSearch = calc.AvailableMaterials is not null && calc.AvailableMaterials.Any(m => m is not null && Regex.IsMatch(m.Name, Regex.Escape(f2.SearchText), RegexOptions.IgnoreCase));
                                        break;
                                    case Enums.FilterProperty.Printer:
                                        resSearch = calc.AvailablePrinters is not null && calc.AvailablePrinters.Any(p => p is not null && Regex.IsMatch(p.Name, Regex.Escape(f2.SearchText), RegexOptions.IgnoreCase));
                                        break;
                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception)
                            { }
                        }
                        // If none of the listed properties matched, the whole item is rejected.
                        resCalc &= resSearch;
                    }
                    res = resCalc;
                    break;
                // Customers are judged on customer type, assigned handler and text across name,
                // addresses, phone numbers and email addresses.
                case Customer3d customer:
                    if (Filter is not FilterCustomer f3)
                        return true;

                    bool resCustomer = true;

                    #region Person OR Company
                    if (f3.CustomerTypePropertiesList.Count >= 0)
                    {
                        // Each flag records whether an entry of that kind is present in the
                        // selected customer types, not whether it is the only one.
                        bool onlyPerson = f3.CustomerTypePropertiesList.FirstOrDefault(type => type.Property == Enums.FilterProperty.Person) != null;
                        bool onlyCompanies = f3.CustomerTypePropertiesList.FirstOrDefault(type => type.Property == Enums.FilterProperty.Company) != null;

                        // Selecting both types or neither keeps every customer. Selecting only
                        // Person keeps customers that are not companies, and selecting only
                        // Company keeps companies.
                        resCustomer = (onlyPerson && onlyCompanies) || (onlyPerson && (!customer.IsCompany) || (onlyCompanies && customer.IsCompany)) || (!onlyPerson && !onlyCompanies);
                    }
                    #endregion

                    #region Selected handlers
                    if (f3.HandlerPropertiesList.Count >= 0)
                    {
                        // Collects the selected handler values. An empty selection puts no limit
                        // on the handler.
                        List<FilterProperty> selectedHandlers = f3.HandlerPropertiesList.Select(type => type.Property).ToList();

                        if (selectedHandlers.Count > 0)
                        {
                            // A customer with no handler passes only when HandlerDefault is among
                            // the selected handlers.
                            if (string.IsNullOrEmpty(customer.Handler))
                                resCustomer = selectedHandlers.Contains(Enums.FilterProperty.HandlerDefault);
                            else
                            {
                                // The handler string is parsed case-insensitively into the enum.
                                // If parsing fails, prop holds the enum's default value, and that
                                // value is what gets compared.
                                Enum.TryParse<FilterProperty>(customer.Handler, true, out FilterProperty prop);
                                resCustomer = selectedHandlers.Contains(prop);
                            }
                        }
                    }
                    #endregion

                    if (!string.IsNullOrEmpty(f3.SearchText))
                    {
                       bool resSearch = true;
                        // Same OR-over-properties search as in the calculation branch, using the
                        // customer's contact fields.
                        foreach (ListViewFilterProperty filterProp in f3.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        resSearch = Regex.IsMatch(customer.FullName, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase);
                                        break;
                                    case Enums.FilterProperty.Address:
                                        // A customer matches if any one address has the text in
                                        // Street or Supplement. A customer with no addresses does
                                        // not match on this property.
                                        if (customer.Addresses is not null && customer.Addresses.Count > 0)
                                            foreach (Address address in customer.Addresses)
                                            {
                                                resSearch = Regex.IsMatch(address.Street, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase) || Regex.IsMatch(address.Supplement, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase);
                                                if (resSearch) break;
                                            }
                                        else
                                            resSearch = false;
                                        break;
                                    case Enums.FilterProperty.City:
                                        // City, ZipCode and Country below follow the same pattern
                                        // over each address, checking a single field.
                                        if (customer.Addresses is not null && customer.Addresses.Count > 0)
                                            foreach (Address address in customer.Addresses)
                                            {
                                                resSearch = Regex.IsMatch(address.City, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase);
                                                if (resSearch) break;
                                            }
                                        else
                                            resSearch = false;
                                        break;
                                    case Enums.FilterProperty.ZipCode:
                                        if (customer.Addresses is not null && customer.Addresses.Count > 0)
                                            foreach (Address address in customer.Addresses)
                                            {
                                                resSearch = Regex.IsMatch(address.Zip, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase);
                                                if (resSearch) break;
                                            }
                                        else
                                            resSearch = false;
                                        break;
                                    case Enums.FilterProperty.Country:
                                        if (customer.Addresses is not null && customer.Addresses.Count > 0)
                                            foreach (Address address in customer.Addresses)
                                            {
                                                resSearch = Regex.IsMatch(address.CountryCode, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase);
                                                if (resSearch) break;
                                            }
                                        else
                                            resSearch = false;
                                        break;
                                    case Enums.FilterProperty.Phone:
                                        // Matches if any stored phone number contains the text,
                                        // compared as plain characters.
                                        if (customer.PhoneNumbers is not null && customer.PhoneNumbers.Count > 0)
                                            foreach (PhoneNumber number in customer.PhoneNumbers)
                                            {
                                                resSearch = Regex.IsMatch(number.Phone, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase);
                                                if (resSearch) break;
                                            }
                                        else
                                            resSearch = false;
                                        break;
                                    case Enums.FilterProperty.Email:
                                        // Matches if any stored email address contains the text.
                                        if (customer.EmailAddresses is not null && customer.EmailAddresses.Count > 0)
                                            foreach (Email address in customer.EmailAddresses)
                                            {
                                                resSearch = Regex.IsMatch(address.EmailAddress, Regex.Escape(f3.SearchText), RegexOptions.IgnoreCase);
                                                if (resSearch) break;
                                            }
                                        else
                                            resSearch = false;
                                        break;
                                

                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception)
                            { }
                        }
                        resCustomer &= resSearch;
                    }
                    res = resCustomer;
                    break;
                // G-code entries are filtered by group and by text in their file name.
                case TelmeNia.API.Print3dServer.Core.Interfaces.IGcode prepoFile:
                    if (Filter is not FilterGcodeModel f4)
                        return true;

                    bool resPrepo = true;

                    #region Selected groups
                    // A null or empty group list puts no limit on the group. Otherwise the entry's
                    // Group must be one of the listed groups.
                    if (f4.Groups is not null && f4.Groups.Count > 0)
                    {
                        resPrepo &= f4.Groups.Contains(prepoFile.Group);
                    }
                    #endregion

                    if (!string.IsNullOrEmpty(f4.SearchText))
                    {
                        bool resSearch = true;
                        foreach (ListViewFilterProperty filterProp in f4.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        // This branch and those after it trim the search text
                                        // first. Example: " benchy " matches "Benchy.gcode".
                                        resSearch = Regex.IsMatch(prepoFile.FileName, Regex.Escape(f4.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    case Enums.FilterProperty.FolderName:
                                        resSearch = Regex.IsMatch(prepoFile.FileName, Regex.Escape(f4.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;

                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception) { }
                        }
                        resPrepo &= resSearch;
                    }
                    res = resPrepo;
                    break;
                // Server clients are filtered by target and by text in their server name or API
                // path.
                case TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient client:
                    if (Filter is not FilterPrintServer f5)
                        return true;

                    bool resTarget = true;

                    // An empty or null target list keeps every client. Otherwise the client's
                    // Target must be listed.
                    if (f5.Targets is not null && f5.Targets.Count > 0)
                    {
                        resTarget = f5.Targets.Contains(client.Target);
                    }

                    if (!string.IsNullOrEmpty(f5.SearchText))
                    {
                        bool resSearch = true;
                        foreach (ListViewFilterProperty filterProp in f5.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        resSearch = Regex.IsMatch(client.ServerName, Regex.Escape(f5.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    case Enums.FilterProperty.Address:
                                        // The Address property here searches the client's API
                                        // target path.
                                        resSearch = Regex.IsMatch(client.ApiTargetPath, Regex.Escape(f5.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;

                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception) { }
                        }
                        resTarget &= resSearch;
                    }
                    res = resTarget;
                    break;
                // Materials are filtered by manufacturer, by text and by exact color code.
                case Material3d material:
                    if (Filter is not FilterMaterial3d f6)
                        return true;

                    // Manufacturers are compared with Contains, which uses the type's equality. A
                    // material with no manufacturer fails once any manufacturer is selected.
                    bool resMaterial = (f6.Manufacturers.Count <= 0 || (material.Manufacturer != null && f6.Manufacturers.Contains(material.Manufacturer)));

                    if (!string.IsNullOrEmpty(f6.SearchText))
                    {
                        bool resSearch = true;
                        foreach (ListViewFilterProperty filterProp in f6.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        resSearch = Regex.IsMatch(material.Name, Regex.Escape(f6.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    case Enums.FilterProperty.Manufacturer:
                                        // A null manufacturer name makes Regex.IsMatch throw. The
                                        // catch below turns that into no match for this property.
                                        resSearch = Regex.IsMatch(material.Manufacturer?.Name, Regex.Escape(f6.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;

                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception) { }
                        }
                        resMaterial &= resSearch;
                    }

                    // The material's ColorCode string must equal the ToHex output of at least one
                    // selected color. The comparison is an ordinal string comparison, so letter
                    // case matters.
                    if (f6.Colors.Count > 0)
                    {
                        bool resSearch = f6.Colors.Any(c => material.ColorCode == c.ToHex());
                        resMaterial &= resSearch;
                    }

                    res = resMaterial;
                    break;
                // Printers use the same manufacturer-and-text rules as materials, without a color
                // check.
                case Printer3d printer:
                    if (Filter is not FilterPrinter3d f7)
                        return true;

                    bool resPrinter = (f7.Manufacturers.Count <= 0 || (printer.Manufacturer != null && f7.Manufacturers.Contains(printer.Manufacturer)));

                    if (!string.IsNullOrEmpty(f7.SearchText))
                    {
                        bool resSearch = true;
                        foreach (ListViewFilterProperty filterProp in f7.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        resSearch = Regex.IsMatch(printer.Name, Regex.Escape(f7.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    case Enums.FilterProperty.Manufacturer:
                                        resSearch = Regex.IsMatch(printer.Manufacturer?.Name, Regex.Escape(f7.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;

                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception) { }
                        }
                        resPrinter &= resSearch;
                    }
                    res = resPrinter;
                    break;
                // Files are filtered only by text. Path and FolderName both search the full file
                // path.
                case File3d file:
                    if (Filter is not FilterFile3d f8)
                        return true;

                    bool resFile = true;

                    if (!string.IsNullOrEmpty(f8.SearchText))
                    {
                        bool resSearch = true;
                        foreach (ListViewFilterProperty filterProp in f8.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        resSearch = Regex.IsMatch(file.Name, Regex.Escape(f8.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    case Enums.FilterProperty.Path:
                                    case Enums.FilterProperty.FolderName:
                                        resSearch = Regex.IsMatch(file.FilePath, Regex.Escape(f8.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception) { }
                        }
                        resFile &= resSearch;
                    }
                    res = resFile;
                    break;
                // Worksteps are filtered only by text in their name.
                case Workstep workstep:
                    if (Filter is not FilterWorkstep f18)
                        return true;

                    bool resWorkstep = true;

                    if (!string.IsNullOrEmpty(f18.SearchText))
                    {
                        bool resSearch = true;
                        foreach (ListViewFilterProperty filterProp in f18.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        resSearch = Regex.IsMatch(workstep.Name, Regex.Escape(f18.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception) { }
                        }
                        resWorkstep &= resSearch;
                    }
                    res = resWorkstep;
                    break;
                // Hourly machine rates are filtered by printer and by text in their name.
                case HourlyMachineRate hourlyMachineRate:
                    if (Filter is not FilterMachineHourlyRate f9)
                        return true;

                    // Printers are matched by Id rather than by object. An empty printer list
                    // keeps every rate.
                    bool resMachine = f9.Printers.Count <= 0 || f9.Printers.Where(printer => printer.Id == hourlyMachineRate.PrinterId).Count() > 0;

                    if (!string.IsNullOrEmpty(f9.SearchText))
                    {
                        bool resSearch = true;
                        foreach (ListViewFilterProperty filterProp in f9.SearchedPropertiesList)
                        {
                            resSearch = false;
                            try
                            {
                                switch (filterProp.Property)
                                {
                                    case Enums.FilterProperty.Name:
                                        resSearch = Regex.IsMatch(hourlyMachineRate.Name, Regex.Escape(f9.SearchText.Trim()), RegexOptions.IgnoreCase);
                                        break;
                                    default:
                                        break;
                                }
                                if (resSearch) break;
                            }
                            catch (Exception) { }
                        }
                        resMachine &= resSearch;
                    }
                    res = resMachine;
                    break;
                default:
                    // Any item type without a branch above raises an exception and is not filtered
                    // silently.
                    throw new Exception($"Filter for the object `{obj.GetType()}` not implemented");
            }
            return res;
        }


        /// <summary>
        /// Decides whether a file model sits directly in CurrentPath on the given storage location.
        /// It strips the file name or folder name from Model.Path and compares the remaining parent
        /// path.
        /// </summary>
        bool CheckFilePath(TelmeNia.API.OctoPrint.Models.OctoPrintModel Model, string CurrentPath, TelmeNia.API.OctoPrint.Models.OctoPrintFileLocation Location)
        {
            bool res = false;
            try
            {
                // Empty segments are dropped, so leading, trailing or doubled slashes do not
                // produce blank folder names. Example: "/models/parts/gear.gcode" splits into
                // ["models", "parts", "gear.gcode"].
                List<string> splitted = Model.Path.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries).ToList();

                //Are we on SD card or in the root folder (no File included)?
                if (splitted.Count == 0)
                    return Model.Location == Location.Location;

                //Remove file if this was a splitted result
                if (SettingsStaticDefault.Gcode_ValidFileTypes.Any(filetype => splitted[splitted.Count - 1].EndsWith(filetype)))
                    splitted.RemoveAt(splitted.Count - 1);

                //Remove folder name if the type is folder
                if (splitted.Count > 0 && Model.Type == "folder")
                    splitted.RemoveAt(splitted.Count - 1);

                //If we still have some elements left, we have to reconstruct the path. Go through all and add a `/` inbetween
                StringBuilder builder = new StringBuilder();
                // Joins the remaining segments with "/". Example: a file "models/parts/gear.gcode"
                // leaves "models/parts", and a folder "models/parts" leaves "models". That parent
                // string is then compared with CurrentPath.
                for (int i = 0; i < splitted.Count; i++)
                {
                    builder.Append(splitted[i]);
                    if (i < splitted.Count - 1)
                        builder.Append("/");
                }

                //Don't display files for the folder-path stuff on sd card, because there is no actual folder structure.
                //We can't display a path if gcodes are on the Sd-Card.
                res = Model.Location == "sdcard" ? Model.Location == Location.Location : Model.Location == Location.Location && CurrentPath == builder.ToString();
            }
            catch (Exception)
            { }
            // False is returned when an exception is caught, for example when Model.Path is null.
            return res;
        }
    }
}
