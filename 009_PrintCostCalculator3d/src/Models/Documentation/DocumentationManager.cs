/*
 * Builds links into the German online documentation and holds the fixed project, author and social
 * links. Each documentation topic is a relative path on a shared base address. CreateUrl looks a
 * topic up in List and joins its path to that base.
 */
using PrintCostCalculator3d.Enums;
using System.Collections.Generic;
using System.Linq;

namespace PrintCostCalculator3d.Models.Documentation
{
    public static class DocumentationManager
    {
        /// <summary>
        /// Topic paths are appended with no separator of their own, so this base must keep its
        /// trailing slash.
        /// </summary>
        public const string DocumentationBaseUrl = "https://printcalc.example/docs/3d-druckkosten-kalkulator-3-0/";
        public const string ProjectUrl = "https://github.com/example-maker/3dPrintCostCalculatorApp";
        public const string AuthorUrl = "https://printcalc.example";
        /// <summary>
        /// The query string picks the bug report template and leaves the other fields empty.
        /// </summary>
        public const string ProjectSubmitBugUrl = "https://github.com/example-maker/3dPrintCostCalculatorApp/issues/new?assignees=&labels=&template=bug_report.md&title=";
        /// <summary>
        /// The title value is already percent-encoded and pre-fills the issue title with a feature
        /// request tag.
        /// </summary>
        public const string ProjectSubmitFeatureUrl = "https://github.com/example-maker/3dPrintCostCalculatorApp/issues/new?assignees=example-maker&labels=enhancement&template=feature_request.md&title=%5BFeatureRequest%5D";

        public const string FacebookUrl = "https://www.facebook.com/example.maker";
        public const string InstagramUrl = "https://www.instagram.com/example.maker/";
        public const string PatreonUrl = "https://www.patreon.com/ExampleMaker";

        /// <summary>
        /// A new list is built on every read, so callers may change their copy without affecting
        /// later reads. CreateUrl pays for a fresh list on each call.
        /// </summary>
        public static List<DocumentationInfo> List
        {
            get
            {
                return new()
                {
                    new(DocumentationIdentifier.GettingStarted, "einrichten-loslegen/willkommens-assistent/"),
                    new(DocumentationIdentifier.License, "einrichten-loslegen/lizenz-aktivieren-und-verwalten/"),
                    new(DocumentationIdentifier.SetupPrinter, "einrichten-loslegen/drucker-anlegen-und-verwalten/"),
                    new(DocumentationIdentifier.SetupMaterial, "einrichten-loslegen/material-anlegen-und-verwalten/"),
                    new(DocumentationIdentifier.Calculate, "einrichten-loslegen/kalkulation-erstellen/"),
                    new(DocumentationIdentifier.SetupOctoPrint, "druckserver/verbindung-mit-octoprint-einrichten/"),
                    new(DocumentationIdentifier.SetupRepetierServer, "druckserver/verbindung-mit-repetier-server-einrichten/"),
                    new(DocumentationIdentifier.SetupMoonraker, "druckserver/verbindung-mit-moonraker-fluidd-mainsail-einrichten/"),
                    new(DocumentationIdentifier.Privacy, "datenschutz-sicherheit/datenschutz-gdpr/"),
                    new(DocumentationIdentifier.Firebase, "datenschutz-sicherheit/datensynchronisierung-mit-google-firebase/"),
                    new(DocumentationIdentifier.Account, "konto/anmelden-und-registrieren/"),
                    new(DocumentationIdentifier.Passphrase, "konto/verwaltung-meines-passphrase/"),
                };
            }
        }

        /// <summary>
        /// Calculate, for example, gives the base address followed by
        /// einrichten-loslegen/kalkulation-erstellen/. An identifier with no entry in List gives
        /// the bare base address.
        /// </summary>
        public static string CreateUrl(DocumentationIdentifier documentationIdentifier)
        {
            // If two entries shared an identifier, FirstOrDefault would return the one listed
            // first.
            DocumentationInfo? doc = List?.FirstOrDefault<DocumentationInfo>(x => x.Identifier == documentationIdentifier);
            string url = DocumentationBaseUrl;
            // When no entry matches, the path is skipped and the base address is returned
            // unchanged.
            if (doc is not null)
                url += doc.Path;
            return url;
        }
    }
}
