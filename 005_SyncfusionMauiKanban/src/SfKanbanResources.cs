namespace Syncfusion.Maui.Kanban
{
    using Syncfusion.Maui.Core.Localization;

    /// <summary>
    /// The board's texts: the app's own resources first, then the English defaults in Resources/SfKanban.resx.
    /// </summary>
    internal static class SfKanbanResources
    {
        /// <summary>The name SfKanban registers its default texts under.</summary>
        private const string BaseName = "Syncfusion.Maui.Kanban.Resources.SfKanban";

        /// <summary>Gets the word after a column's card count.</summary>
        internal static string Items => GetLocalizedString("Items");

        /// <summary>Gets the text for <paramref name="key"/>, or the key itself when no resource has it.</summary>
        internal static string GetLocalizedString(string key)
        {
            return LocalizationResourceAccessor.GetString(BaseName, key) ?? key;
        }
    }
}
