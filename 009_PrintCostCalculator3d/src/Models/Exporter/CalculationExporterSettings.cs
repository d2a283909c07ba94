using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Enums;

namespace PrintCostCalculator3d.Models.Exporter
{
    /// <summary>
    /// Represents configuration settings for exporting calculation data to document formats such as PDF.
    /// Encapsulates export options, company branding, and attribution metadata.
    /// Inherits from ObservableObject to support data binding.
    /// </summary>
    public partial class CalculationExporterSettings : ObservableObject
    {
        /// <summary>
        /// Gets or sets the export target type (e.g. customer-facing vs internal PDF).
        /// </summary>
        [ObservableProperty]
        public partial PdfExportType Type { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the selling price margin should be made visible in external exports.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowMarginOnCustomerExports { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a dedicated extended calculation report page should be included in the PDF export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddExtendedCalcReportPage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether company information should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddCompanyInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the company logo should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddLogo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the company VAT ID should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddVatId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the company phone number should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddPhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the company fax number should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddFaxNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the company email address should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddEmail { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the company website URL should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddWebsite { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether customer information should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddCustomer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the calculation date should be included in the export.
        /// </summary>
        [ObservableProperty]
        public partial bool AddDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a costs table should be included in the report.
        /// </summary>
        [ObservableProperty]
        public partial bool AddDetailedCostBreakdown { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a file listing should be included in the report.
        /// </summary>
        [ObservableProperty]
        public partial bool AddFileList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a calculation analysis should be included in the report.
        /// </summary>
        [ObservableProperty]
        public partial bool AddChart { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether internal attribution or promotional information should be added.
        /// </summary>
        [ObservableProperty]
        public partial bool AddAttribution { get; set; } = true;

        /// <summary>
        /// Gets or sets the company name to be displayed in the export.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the complete company address (street, number) to be displayed in the export.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyAddress { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the postal code of the company address.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyZip { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the city of the company address.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyCity { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the VAT ID (Umsatzsteuer-Identifikationsnummer) of the company.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyVat { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the phone number of the company.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyPhone { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the fax number of the company.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyFax { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the company email address.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyMail { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the company website URL.
        /// </summary>
        [ObservableProperty]
        public partial string CompanyWebsite { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the company logo as a byte array.
        /// </summary>
        [ObservableProperty]
        public partial byte[] Logo { get; set; } = [];

        /// <summary>
        /// Gets or sets the width of the logo. Defaults to 250.
        /// </summary>
        [ObservableProperty]
        public partial int LogoWidth { get; set; } = 250;

        /// <summary>
        /// Gets or sets the date of the calculation/quote/invoice.
        /// </summary>
        [ObservableProperty]
        public partial DateTime Date { get; set; }
    }
}
