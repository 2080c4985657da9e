/*
 * Sets the current thread's UI culture to the given culture. If its language is not listed in
 * GuiLanguage.SupportedLanguages, English is used instead.
 */
using Priritia.DesktopSearch.Common.Configuration;
using System.Linq;

namespace Priritia.DesktopSearch.ShellContextMenu.System.Globalization {
    public static class CultureInfoExtensions {
       
        public static void ChangeCurrentCulture(this global::System.Globalization.CultureInfo newCulture) {
            global::System.Threading.Thread.CurrentThread.CurrentUICulture = GetActualCultureIfSupportedOrDefault(newCulture);
        }

        private static global::System.Globalization.CultureInfo GetActualCultureIfSupportedOrDefault(global::System.Globalization.CultureInfo ci) {
            if (!IsCultureSupported(ci)) {
                // Default: English
                return new global::System.Globalization.CultureInfo("en");
            }

            return ci;
        }

        private static bool IsCultureSupported(global::System.Globalization.CultureInfo ci) {
            // Cultures are matched by their lowercase two-letter language code, so de-DE and de-AT
            // both match "de". The culture is then returned unchanged, region included.
            var prefix = ci.TwoLetterISOLanguageName.ToLowerInvariant();
            return GuiLanguage.SupportedLanguages.Contains(prefix);
        }
    }
}
