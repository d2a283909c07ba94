namespace TelmeNia.Shared.Syncfusion.FontIcons
{
    /// <summary>
    /// Glyphs of the control vendor's icon font (font family alias "FontIcons"), by icon name. The font file is not
    /// part of this build, so each name holds its own private-use code point.
    /// </summary>
    public static class SyncfusionIcons
    {
        public const string Add = "\ue700";
        public const string Back = "\ue701";
        public const string Close = "\ue702";
        public const string Delete = "\ue703";
        public const string Dropdown = "\ue704";
        public const string Fav = "\ue705";
        public const string Help = "\ue706";
        public const string Image = "\ue707";
        public const string NewMessage = "\ue708";
        public const string Next = "\ue709";
        public const string PrivacyPolicy = "\ue70a";
        public const string Setting = "\ue70b";
        public const string Termsofservice = "\ue70c";
        public const string UpArrow = "\ue70d";
    }
}
