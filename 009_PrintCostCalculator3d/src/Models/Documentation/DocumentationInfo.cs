/*
 * Observable pairing of a documentation identifier with a path; the source-generated properties
 * raise change notifications, so bound views update when either value is reassigned after
 * construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Enums;

namespace PrintCostCalculator3d.Models.Documentation;
public partial class DocumentationInfo : ObservableObject
{
    #region ObservableProperties

    [ObservableProperty]
    public partial DocumentationIdentifier Identifier { get; set; }

    [ObservableProperty]
    public partial string Path { get; set; } = string.Empty;

    #endregion
    public DocumentationInfo(DocumentationIdentifier identifier, string path)
    {
        Identifier = identifier;
        Path = path;
    }
}
