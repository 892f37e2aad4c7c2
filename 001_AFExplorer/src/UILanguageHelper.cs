using System;
using System.Globalization;
using System.Threading;

using OSIsoft.I18N;

namespace AFExplorer
{
    /// <summary>
    /// A helper class to assist discovery of support for translated languages.
    /// </summary>
    public static class UILanguageHelper
    {
        /// <summary>
        /// Sets UI culture of the current thread.
        /// </summary>
        public static void SetMyCurrentThreadUICulture()
        {
            // On failure the thread keeps its existing culture.
            try
            {
                SetMyCurrentThreadUICultureImplementation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Format culture is set from the UI culture so dates and numbers match the chosen
        /// language. Clone gives a writable copy rather than sharing the instance.
        /// </summary>
        private static void SetMyCurrentThreadUICultureImplementation()
        {
            // Follow standard .NET Framework order of:
            //               Thread.CurrentUICulture.Name
            //  => CultureInfo.CurrentUICulture.Name
            //            => Application Default Language
            //                       => Operating System
            LanguageHelper.SetMyCurrentThreadUICulture();

            // The CurrentCulture is basically a clone of the CurrentUICulture
            if (Thread.CurrentThread.CurrentUICulture != null)
            {
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture.Clone() as CultureInfo;
            }
        }

        /// <summary>
        /// Checks if a PSE Language Pack is installed.
        /// </summary>
        public static bool IsLanguagePackInstalledForPSE()
        {
            // Any error counts as no language pack, so startup continues in the default culture.
            try
            {
                return IsLanguagePackInstalledForPSEImplementation();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if a PSE Language Pack is installed.
        /// </summary>
        private static bool IsLanguagePackInstalledForPSEImplementation()
        {
            return LanguageHelper.IsLanguagePackInstalledForApplication("PSE");
        }

    } // end of class UILanguageHelper
}
