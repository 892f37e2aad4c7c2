using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace OSIsoft.I18N
{
    /// <summary>
    /// Finds the user interface language of the program and whether a language pack of an application is
    /// installed: a pack is the folder of satellite resources for the user interface culture (or its parent
    /// culture) beside the program.
    /// </summary>
    internal static class LanguageHelper
    {
        /// <summary>
        /// Gives the calling thread the user interface language: the thread's own when a language pack holds
        /// it, else that of its parent culture when a pack holds that, else the installed language.
        /// </summary>
        internal static void SetMyCurrentThreadUICulture()
        {
            CultureInfo culture = FindInstalledCulture(Thread.CurrentThread.CurrentUICulture)
                ?? FindInstalledCulture(CultureInfo.CurrentUICulture)
                ?? CultureInfo.InstalledUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <summary>
        /// True when the program's folder holds satellite resources for the user interface culture (or its
        /// parent culture) and the culture is not the neutral English the program is written in.
        /// </summary>
        internal static bool IsLanguagePackInstalledForApplication(string application)
        {
            if (string.IsNullOrEmpty(application))
                return false;
            CultureInfo culture = FindInstalledCulture(CultureInfo.CurrentUICulture);
            return culture != null && !string.Equals(culture.TwoLetterISOLanguageName, "en", StringComparison.OrdinalIgnoreCase);
        }

        private static CultureInfo FindInstalledCulture(CultureInfo culture)
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            for (CultureInfo c = culture; c != null && !string.IsNullOrEmpty(c.Name); c = c.Parent)
            {
                string satellites = Path.Combine(folder, c.Name);
                if (Directory.Exists(satellites) && Directory.GetFiles(satellites, "*.resources.dll").Length > 0)
                    return c;
            }
            return null;
        }
    }
}
