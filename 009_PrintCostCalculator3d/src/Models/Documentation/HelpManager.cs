/*
 * Holds the help-page base URL as a const, so its value is copied into callers at compile time.
 */
namespace PrintCostCalculator3d.Models.Documentation;

public static class HelpManager
{
    public const string HelpBaseUrl = @"https://print-calculator.example/en/help-page/";
}
