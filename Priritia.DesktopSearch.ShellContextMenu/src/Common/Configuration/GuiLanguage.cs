namespace Priritia.DesktopSearch.Common.Configuration {
    /// <summary>
    /// The menu languages this extension ships text for.
    /// </summary>
    public static class GuiLanguage {
        /// <summary>
        /// Lower-case two-letter codes; only English resources ship.
        /// </summary>
        public static readonly string[] SupportedLanguages = { "en" };
    }
}
