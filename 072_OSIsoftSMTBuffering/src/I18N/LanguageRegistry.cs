using System.Globalization;
using System.Threading;

namespace OSIsoft.I18N
{
    /// <summary>
    /// The user interface language of the program. Threads the program starts do not take over the
    /// language of the thread that starts them, so each sets it again before it formats any text.
    /// </summary>
    public static class LanguageRegistry
    {
        private static CultureInfo _uiCulture;

        /// <summary>
        /// Gives the calling thread the program's user interface language: the one the first caller
        /// (the program's main thread) had, else that of the installation. With
        /// <paramref name="alsoFormatting"/> numbers and dates follow that language too.
        /// </summary>
        public static void SetMyCurrentThreadUICulture(bool alsoFormatting = false)
        {
            CultureInfo culture = LazyInitializer.EnsureInitialized(ref _uiCulture,
                () => CultureInfo.DefaultThreadCurrentUICulture ?? Thread.CurrentThread.CurrentUICulture ?? CultureInfo.InstalledUICulture);
            Thread.CurrentThread.CurrentUICulture = culture;
            if (alsoFormatting && !culture.IsNeutralCulture)
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
