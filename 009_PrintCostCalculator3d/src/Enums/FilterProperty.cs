/*
 * Names the fields a filter can match on, including contact details, paths and location flags,
 * with implicit values 0 to 21.
 */
namespace PrintCostCalculator3d.Enums;

public enum FilterProperty
{
    Name,
    Material,
    Printer,
    Firstname,
    Lastname,
    Id,
    Address,
    City,
    ZipCode,
    Country,
    Phone,
    Email,
    Person,
    Company,
    FolderName,
    Path,
    SdCard,
    Local,
    Manufacturer,
    SevDesk,
    LexOffice,
    HandlerDefault
}
