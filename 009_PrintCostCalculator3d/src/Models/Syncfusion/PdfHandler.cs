/*
 * Renders calculation reports and a pass phrase as PDF pages with PDFsharp. Each export creates a
 * document and gives every calculation a fresh PageWriter, which writes lines and two-column rows
 * top-down. The finished document is serialized to memory and passed to the platform's save
 * dialog. PageWriter installs FontResolver before drawing anything, because PDFsharp gets font
 * bytes only through a process-wide resolver; once one is set, later exports reuse it.
 */
using CommunityToolkit.Maui.Storage;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Exporter;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using Syncfusion.Maui.Barcode;
using Syncfusion.Maui.Charts;
using System.Globalization;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Syncfusion
{
    /// <summary>
    /// Writes the calculation reports and the pass-phrase backup as PDF (PDFsharp) and lets the user save them.
    /// The results are <see langword="null"/> when nothing was written.
    /// </summary>
    public static class PdfHandler
    {
        #region Export
        /// <summary>
        /// One calculation. The chart view cannot be drawn into the PDF; with <see cref="CalculationExporterSettings.AddChart"/>
        /// its cost items are listed instead.
        /// </summary>
        public static Task<FileSaverResult?> ExportToPdfAsync(Calculation3dEnhanced calculation, string fileName, CalculationExporterSettings? settings, SfCircularChart? chart, CultureInfo? culture = null)
            => ExportToPdfAsync([calculation], fileName, settings, culture);

        /// <summary>
        /// Several calculations, each starting on a new page.
        /// </summary>
        public static async Task<FileSaverResult?> ExportToPdfAsync(IEnumerable<Calculation3dEnhanced> calculations, string fileName, CalculationExporterSettings? settings, CultureInfo? culture)
        {
            // Missing settings fall back to a new settings object's defaults, and a missing
            // culture to the current one.
            settings ??= new();
            culture ??= CultureInfo.CurrentCulture;
            using PdfDocument document = new();
            document.Info.Title = Strings.CalculationReport;
            foreach (Calculation3dEnhanced calculation in calculations)
                WriteCalculation(new PageWriter(document), calculation, settings, culture);
            return await SaveAsync(document, fileName);
        }

        /// <summary>
        /// The pass phrase as text, for the user to keep on paper; the barcode control is not drawn.
        /// </summary>
        public static async Task<FileSaverResult?> ExportPassPhraseToPdfAsync(string passPhrase, string fileName, SfBarcodeGenerator? barcode, CultureInfo? culture)
        {
            using PdfDocument document = new();
            PageWriter page = new(document);
            page.Line(Strings.PassPhrase, 16, true);
            page.Line(passPhrase, 11);
            // The export time, in the culture's general date and time pattern.
            page.Line(DateTime.Now.ToString(culture ?? CultureInfo.CurrentCulture), 9);
            return await SaveAsync(document, fileName);
        }
        #endregion

        #region Methods
        static void WriteCalculation(PageWriter page, Calculation3dEnhanced calculation, CalculationExporterSettings settings, CultureInfo culture)
        {
            // Costs are computed first if needed, so GetAllCosts and TotalCosts read current
            // values; this changes the calculation object.
            if (!calculation.IsCalculated) calculation.CalculateCosts();
            // C2 gives the culture's currency symbol and two decimals, e.g. 12.5 in en-US becomes
            // $12.50.
            string Money(double value) => value.ToString("C2", culture);

            // The logo is drawn only when it is turned on and has bytes; with a null logo, the
            // lifted comparison is false.
            if (settings.AddLogo && settings.Logo?.Length > 0) page.Image(settings.Logo, settings.LogoWidth);
            if (settings.AddCompanyInfo)
            {
                page.Line(settings.CompanyName, 12, true);
                page.Line(settings.CompanyAddress);
                // Trim drops the space left when zip or city is empty; Line skips the result when
                // both are empty.
                page.Line($"{settings.CompanyZip} {settings.CompanyCity}".Trim());
                if (settings.AddVatId) page.Line($"{Strings.CompanyVatNumber}: {settings.CompanyVat}");
                if (settings.AddPhoneNumber) page.Line($"{Strings.PhoneNumber}: {settings.CompanyPhone}");
                if (settings.AddFaxNumber) page.Line($"Fax: {settings.CompanyFax}");
                if (settings.AddEmail) page.Line($"{Strings.Email}: {settings.CompanyMail}");
                if (settings.AddWebsite) page.Line($"{Strings.Website}: {settings.CompanyWebsite}");
                page.Gap();
            }
            page.Line($"{Strings.CalculationReport}: {calculation.Name}", 16, true);
            if (settings.AddDate) page.Line($"{Strings.Date}: {settings.Date.ToString("d", culture)}");
            if (settings.AddCustomer && calculation.Customer is not null) page.Line($"{Strings.Customer}: {calculation.Customer.FullName}");
            page.Gap();

            if (settings.AddFileList && calculation.PrintInfos.Count > 0)
            {
                page.Line(Strings.Files, 12, true);
                // The quantity falls back to 1 when a file has no usage record.
                foreach (Print3dInfo info in calculation.PrintInfos)
                    page.Row($"{info.Name}", $"{Strings.Quantity}: {info.FileUsage?.Quantity ?? 1}");
                page.Gap();
            }

            // Customer exports leave the margin out unless the settings show it.
            bool hideMargin = settings.Type == PdfExportType.Customer && !settings.ShowMarginOnCustomerExports;
            // Cost names are translated before the margin item is filtered out; the total row
            // below reads TotalCosts, not a sum of this list.
            List<Calculation3dChartItem> costs = calculation.GetAllCosts().TranslateCostElementNames()
                .Where(c => !(hideMargin && c.AttributeType == CalculationAttributeType.Percentage_Margin)).ToList();
            // Either flag prints the list, once.
            if (settings.AddDetailedCostBreakdown || settings.AddChart)
            {
                page.Line(Strings.Costs, 12, true);
                foreach (Calculation3dChartItem item in costs)
                    page.Row(item.Name, Money(item.Value));
                page.Gap();
            }
            // The bold total row is written whatever the settings say.
            page.Row(Strings.Total, Money(calculation.TotalCosts), true);
            if (settings.AddAttribution)
            {
                page.Gap();
                page.Line($"{Strings.CreatedBy} {AppInfo.Current.Name}", 8);
            }
        }

        static async Task<FileSaverResult?> SaveAsync(PdfDocument document, string fileName)
        {
            using MemoryStream stream = new();
            // With false the stream stays open, so it can be rewound and read by the saver.
            document.Save(stream, false);
            stream.Position = 0;
            return await FileSaver.Default.SaveAsync(fileName, stream, CancellationToken.None);
        }
        #endregion

        #region PageWriter
        /// <summary>
        /// Writes lines top-down on A4 pages and starts a new page when one is full.
        /// </summary>
        sealed class PageWriter
        {
            /// <summary>
            /// The page margin in points on every side; y is the top of the next free line,
            /// measured from the page top.
            /// </summary>
            const double Margin = 50;
            readonly PdfDocument document;
            XGraphics graphics;
            PdfPage page;
            double y;

            public PageWriter(PdfDocument document)
            {
                FontResolver.Install();
                this.document = document;
                NewPage();
            }

            /// <summary>
            /// Adds a page, opens a drawing surface on it and moves y back to the top margin.
            /// </summary>
            void NewPage()
            {
                page = document.AddPage();
                graphics = XGraphics.FromPdfPage(page);
                y = Margin;
            }

            void Reserve(double height)
            {
                // A block that would cross the bottom margin goes to a new page, e.g. on A4 (about
                // 842 pt high) a 15 pt row at y = 780 needs 795 > 792.
                if (y + height > page.Height.Point - Margin) NewPage();
            }

            public void Line(string? text, double size = 10, bool bold = false)
            {
                // Empty or whitespace text writes nothing and takes no space, so unset company
                // fields leave no blank lines.
                if (string.IsNullOrWhiteSpace(text)) return;
                XFont font = new(FontResolver.Family, size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
                // Each line takes 1.5 times the font size, with the baseline one size below y,
                // e.g. a 16 pt heading at y = 50 is drawn at 66 and moves y to 74.
                Reserve(size * 1.5);
                graphics.DrawString(text, font, XBrushes.Black, new XPoint(Margin, y + size));
                y += size * 1.5;
            }

            public void Row(string? left, string? right, bool bold = false)
            {
                // Rows use a fixed 10 pt font and 15 pt of height: the left text sits at the
                // margin, the right text is aligned to the right margin in a 12 pt high box.
                XFont font = new(FontResolver.Family, 10, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
                Reserve(15);
                graphics.DrawString(left ?? string.Empty, font, XBrushes.Black, new XPoint(Margin, y + 10));
                graphics.DrawString(right ?? string.Empty, font, XBrushes.Black, new XRect(Margin, y, page.Width.Point - 2 * Margin, 12), XStringFormats.TopRight);
                y += 15;
            }

            public void Gap() => y += 10;

            public void Image(byte[] data, double width)
            {
                using XImage image = XImage.FromStream(new MemoryStream(data));
                // Keeps the aspect ratio at the given width, e.g. 800×200 pixels at width 150
                // gives a height of 37.5; Max keeps a zero pixel width from dividing by zero.
                double height = width * image.PixelHeight / Math.Max(1, image.PixelWidth);
                // The extra 10 points leave a gap below the image.
                Reserve(height + 10);
                graphics.DrawImage(image, Margin, y, width, height);
                y += height + 10;
            }
        }

        /// <summary>
        /// PDFsharp needs the font files; this serves one sans-serif TrueType font of the system (regular and bold)
        /// for every family asked for.
        /// </summary>
        sealed class FontResolver : IFontResolver
        {
            /// <summary>
            /// The family name every XFont here is created with; ResolveTypeface ignores the name
            /// anyway.
            /// </summary>
            public const string Family = "Sans";
            /// <summary>
            /// These folders and their subfolders are searched in this order; an empty or missing
            /// folder is skipped.
            /// </summary>
            static readonly string[] Folders = [Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts", "/Library/Fonts", "/System/Library/Fonts"];
            /// <summary>
            /// Regular and bold file pairs are tried in order; the first pair whose regular file is
            /// found is used.
            /// </summary>
            static readonly string[][] Candidates = [["arial.ttf", "arialbd.ttf"], ["DejaVuSans.ttf", "DejaVuSans-Bold.ttf"], ["LiberationSans-Regular.ttf", "LiberationSans-Bold.ttf"], ["Arial.ttf", "Arial Bold.ttf"]];
            readonly string regular, bold;

            FontResolver(string regular, string bold) { this.regular = regular; this.bold = bold; }

            public static void Install()
            {
                // A resolver that is already set, this one or another, is kept.
                if (GlobalFontSettings.FontResolver is not null) return;
                foreach (string[] pair in Candidates)
                {
                    string? regular = Find(pair[0]);
                    if (regular is null) continue;
                    // Without a bold file, bold text is drawn with the regular font.
                    GlobalFontSettings.FontResolver = new FontResolver(regular, Find(pair[1]) ?? regular);
                    return;
                }
            }

            /// <summary>
            /// Returns the first match across the existing folders. Both arial.ttf and Arial.ttf
            /// are listed because file systems differ in whether names match case-sensitively.
            /// </summary>
            static string? Find(string file) => Folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f))
                .SelectMany(f => Directory.EnumerateFiles(f, file, SearchOption.AllDirectories)).FirstOrDefault();

            /// <summary>
            /// Every family and style maps to one of two face names, and italic is ignored.
            /// </summary>
            public FontResolverInfo? ResolveTypeface(string familyName, bool isBold, bool isItalic) => new(isBold ? "bold" : "regular");

            /// <summary>
            /// PDFsharp passes those face names back here, and the matching file's bytes are read
            /// each time it asks.
            /// </summary>
            public byte[]? GetFont(string faceName) => File.ReadAllBytes(faceName == "bold" ? bold : regular);
        }
        #endregion
    }
}
