/*
 * Hands out one cached resource manager per culture and resolves localized time-interval and
 * relative-day names through it. GetResourceManager searches a lock-guarded list by culture and
 * builds a manager on a miss; the constructor walks the culture's parent chain to pick a matching
 * resource set, otherwise the invariant one. The named properties each pass one fixed key to
 * GetString, which yields null when nothing is found. The static helpers unwrap an
 * AFTimeZoneFormatProvider to reach the inner provider, culture, time zone or format info that
 * parsing and formatting code needs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// A localization helper class
    /// </summary>
    internal class AFTimeResourceManager
    {
        /// <summary>
        /// Cache of managers, one per culture, that only grows; it is lazily created and read
        /// under _resourceManagersLock.
        /// </summary>
        private static List<AFTimeResourceManager> _resourceManagers;
        /// <summary>
        /// Static and readonly, so every thread locks the same instance whether it is creating,
        /// searching or adding to the shared list.
        /// </summary>
        private static readonly object _resourceManagersLock = new object();

        /// <summary>
        /// Gets a (potentially new) AFTimeResourceManager for the specified format provider
        /// </summary>
        /// <param name="provider">The culture for which a resource manager is required</param>
        /// <returns>The resource manager for the specified format provider</returns>
        internal static AFTimeResourceManager GetResourceManager(IFormatProvider provider)
        {
            // DetermineCulture turns a null provider, or any provider that is not a CultureInfo
            // (such as AFLocaleIndependentFormatProvider), into the invariant culture, so all of
            // these share one cached manager.
            return GetResourceManager(AFTimeResourceManager.DetermineCulture(provider));
        }
        /// <summary>
        /// Gets a (potentially new) AFTimeResourceManager for the specified culture
        /// </summary>
        /// <param name="culture">The culture for which a resource manager is required</param>
        /// <returns>The resource manager for the specified culture</returns>
        internal static AFTimeResourceManager GetResourceManager(CultureInfo culture)
        {
            // Note: creation, consultation and additions to the list all happen under a lock, since the list
            // is not safe to enumerate while another thread adds to it. Note also that creating a new resource
            // manager isn't cheap. We want to specifically cache these per culture.
            AFTimeResourceManager resourceManager;
            lock (_resourceManagersLock)
            {
                if (_resourceManagers == null)
                {
                    // Created under the lock, so only one list is ever created.
                    _resourceManagers = new List<AFTimeResourceManager>();
                }
                else
                {
                    // A linear scan is enough because the list holds one entry per distinct
                    // culture requested.
                    foreach (AFTimeResourceManager currentManager in _resourceManagers)
                    {
                        if (currentManager.Culture.Equals(culture))
                        {
                            // Returning from inside the lock statement still releases the lock.
                            return currentManager;
                        }
                    }
                }

                // Added under the lock, so no other thread enumerates or adds at the same time.
                resourceManager = new AFTimeResourceManager(culture);
                _resourceManagers.Add(resourceManager);
                return resourceManager;
            }
        }

        /// <summary>
        /// Private so that instances are only made through GetResourceManager, which caches them.
        /// </summary>
        private AFTimeResourceManager(CultureInfo culture)
        {
            // A null culture is stored as invariant, but the search below still uses the original
            // null value, which skips the loop and lands on the invariant resources.
            if (culture == null)
            {
                this.Culture = CultureInfo.InvariantCulture;
            }
            else
            {
                this.Culture = culture;
            }

            // The default supported cultures. This list will need to be updated if a new corresponding
            // resource is created. Parent cultures are searched until a supported one is found.
            bool supported = false;
            // The invariant culture has an empty Name, so the walk stops there. Example: "de-AT"
            // fails, its parent "de" matches; "en-US" fails, then "en" fails, then the empty-named
            // invariant ends the loop with no match.
            while (culture != null && !String.IsNullOrEmpty(culture.Name))
            {
                foreach (string cultureName in CultureNames)
                {
                    if (String.Equals(cultureName, culture.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        supported = true;
                        Assembly resources = AFTimeAssembly();
                        // The resource name is the base name plus the matched culture name, e.g.
                        // "OSIsoft.AF.Time.Properties.AFTimeResources_de" when "de-AT" walked up
                        // to "de".
                        this._resourceMan = new ResourceManager(AFTimeResourceManager.ResourceBaseName + culture.Name, resources);
                        break;
                    }
                }
                // The break above only leaves the inner foreach; this check also ends the walk up
                // the parent chain once a match is found.
                if (supported) break;
                culture = culture.Parent;
            }

            if (!supported)
            {
                // No supported culture on the chain, so the neutral resource set is used.
                this._resourceMan = new ResourceManager(AFTimeResourceManager.ResourceInvariantName, AFTimeAssembly());
            }
        }

        private static Assembly AFTimeAssembly()
        {
            return typeof(AFTime).Assembly;
        }

        /// <summary>
        /// A null provider gives the invariant format info. Otherwise GetInstance asks the provider
        /// for the format object; an AFTimeZoneFormatProvider forwards that request to its inner
        /// provider, or to the current culture when it has none.
        /// </summary>
        internal static void GetFormatInfo(IFormatProvider provider, out NumberFormatInfo numberFormat, out DateTimeFormatInfo dateTimeFormat)
        {
            if (provider == null)
            {
                numberFormat = NumberFormatInfo.InvariantInfo;
                dateTimeFormat = DateTimeFormatInfo.InvariantInfo;
                return;
            }

            numberFormat = NumberFormatInfo.GetInstance(provider);
            dateTimeFormat = DateTimeFormatInfo.GetInstance(provider);
        }

        internal static AFLocaleIndependentFormatProvider GetLocaleIndependentFormatProvider(IFormatProvider provider)
        {
            // Only one level of wrapping is unwrapped; null comes back when neither the provider
            // nor its inner provider is an AFLocaleIndependentFormatProvider.
            AFTimeZoneFormatProvider tzProvider = provider as AFTimeZoneFormatProvider;
            if (tzProvider != null)
            {
                return tzProvider.Provider as AFLocaleIndependentFormatProvider;
            }
            else
            {
                return provider as AFLocaleIndependentFormatProvider;
            }
        }

        internal static bool DetermineFormatProvider(ref IFormatProvider provider)
        {
            AFTimeZone timeZone;
            return DetermineFormatProvider(ref provider, out timeZone);
        }

        /// <summary>
        /// Fills in a provider when the caller gave no culture and reports whether that happened.
        /// Example: a null provider with current culture fr-FR becomes fr-FR and true is returned;
        /// an AFTimeZoneFormatProvider with no inner provider is replaced by a new one holding the
        /// same time zone plus the current culture.
        /// </summary>
        internal static bool DetermineFormatProvider(ref IFormatProvider provider, out AFTimeZone timeZone)
        {
            timeZone = null;
            IFormatProvider inner;

            AFTimeZoneFormatProvider tzProvider = provider as AFTimeZoneFormatProvider;
            if (tzProvider != null)
            {
                inner = tzProvider.Provider;
                // The time zone is taken from the wrapper only; a bare provider leaves timeZone
                // null.
                timeZone = tzProvider.TimeZone;
                if (inner == null)
                {
                    provider = new AFTimeZoneFormatProvider(timeZone, CultureInfo.CurrentCulture);
                }
            }
            else
            {
                inner = provider;
                if (provider == null)
                {
                    provider = CultureInfo.CurrentCulture;
                }
            }

            // True only when no inner provider was given and the current culture is not invariant,
            // i.e. when the substituted culture could make results differ from invariant ones.
            return (inner == null && !CultureInfo.CurrentCulture.Equals(CultureInfo.InvariantCulture));
        }

        internal static CultureInfo DetermineCulture(IFormatProvider provider)
        {
            AFTimeZoneFormatProvider tzProvider = provider as AFTimeZoneFormatProvider;
            CultureInfo result;
            if (tzProvider != null)
            {
                // Only a CultureInfo counts here; any other inner provider falls through to the
                // invariant culture below.
                result = tzProvider.Provider as CultureInfo;
            }
            else
            {
                result = provider as CultureInfo;
            }
            if (result == null)
            {
                result = CultureInfo.InvariantCulture;
            }
            return result;
        }

        internal static int DetermineCultureID(CultureInfo culture)
        {
            // A null culture gives the invariant culture's LCID rather than throwing.
            int id = (culture != null) ? culture.LCID : CultureInfo.InvariantCulture.LCID;
            return id;
        }

        private const string ResourceBaseName = "OSIsoft.AF.Time.Properties.AFTimeResources_";
        private const string ResourceInvariantName = "OSIsoft.AF.Time.Properties.AFTimeResources";
        private System.Resources.ResourceManager _resourceMan;

        /// <summary>
        /// Compared case-insensitively against CultureInfo.Name during the parent walk, so a
        /// specific culture such as "pt-BR" reaches "pt" through its Parent.
        /// </summary>
        private static string[] CultureNames = new string[]
        {
            "de"   //DEU
            , "es" //ESN
            , "fr" //FRA
            , "ko" //KOR
            , "pl" //PLK
            , "pt" //PTB
            , "ru" //RUS
            , "zh-Hans" // CHS
        };

        /// <summary>
        /// Looks the key up with the culture this manager was requested for, not necessarily the
        /// one whose resource set matched.
        /// </summary>
        internal string GetString(string name)
        {
            // Get out of bed early if we have a bogus resource
            if (_resourceMan != null)
            {
                string value = _resourceMan.GetString(name, Culture);
                // An empty string is treated the same as a missing key, so callers only have to
                // test for null.
                if (!String.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Never null once constructed, because the constructor turns a null culture into
        /// invariant.
        /// </summary>
        internal CultureInfo Culture { get; private set; }

        /// <summary>
        /// Each of these properties reads one fixed resource key on every access, without caching,
        /// and returns null when the key is missing or empty.
        /// </summary>
        internal string INTERVAL_DAY_NAME { get { return GetString("INTERVAL_DAY_NAME"); } }
        internal string INTERVAL_DAY_PLURALNAME { get { return GetString("INTERVAL_DAY_PLURALNAME"); } }
        internal string INTERVAL_DAY_SHORTNAME { get { return GetString("INTERVAL_DAY_SHORTNAME"); } }
        internal string INTERVAL_HOUR_NAME { get { return GetString("INTERVAL_HOUR_NAME"); } }
        internal string INTERVAL_HOUR_PLURALNAME { get { return GetString("INTERVAL_HOUR_PLURALNAME"); } }
        internal string INTERVAL_HOUR_SHORTNAME { get { return GetString("INTERVAL_HOUR_SHORTNAME"); } }
        internal string INTERVAL_MILLISECOND_NAME { get { return GetString("INTERVAL_MILLISECOND_NAME"); } }
        internal string INTERVAL_MILLISECOND_PLURALNAME { get { return GetString("INTERVAL_MILLISECOND_PLURALNAME"); } }
        internal string INTERVAL_MILLISECOND_SHORTNAME { get { return GetString("INTERVAL_MILLISECOND_SHORTNAME"); } }
        internal string INTERVAL_MINUTE_NAME { get { return GetString("INTERVAL_MINUTE_NAME"); } }
        internal string INTERVAL_MINUTE_PLURALNAME { get { return GetString("INTERVAL_MINUTE_PLURALNAME"); } }
        internal string INTERVAL_MINUTE_SHORTNAME { get { return GetString("INTERVAL_MINUTE_SHORTNAME"); } }
        internal string INTERVAL_MONTH_NAME { get { return GetString("INTERVAL_MONTH_NAME"); } }
        internal string INTERVAL_MONTH_PLURALNAME { get { return GetString("INTERVAL_MONTH_PLURALNAME"); } }
        internal string INTERVAL_MONTH_SHORTNAME { get { return GetString("INTERVAL_MONTH_SHORTNAME"); } }
        internal string INTERVAL_SECOND_NAME { get { return GetString("INTERVAL_SECOND_NAME"); } }
        internal string INTERVAL_SECOND_PLURALNAME { get { return GetString("INTERVAL_SECOND_PLURALNAME"); } }
        internal string INTERVAL_SECOND_SHORTNAME { get { return GetString("INTERVAL_SECOND_SHORTNAME"); } }
        internal string INTERVAL_WEEK_NAME { get { return GetString("INTERVAL_WEEK_NAME"); } }
        internal string INTERVAL_WEEK_PLURALNAME { get { return GetString("INTERVAL_WEEK_PLURALNAME"); } }
        internal string INTERVAL_WEEK_SHORTNAME { get { return GetString("INTERVAL_WEEK_SHORTNAME"); } }
        internal string INTERVAL_WEEKDAY_NAME { get { return GetString("INTERVAL_WEEKDAY_NAME"); } }
        internal string INTERVAL_WEEKDAY_PLURALNAME { get { return GetString("INTERVAL_WEEKDAY_PLURALNAME"); } }
        internal string INTERVAL_WEEKDAY_SHORTNAME { get { return GetString("INTERVAL_WEEKDAY_SHORTNAME"); } }
        internal string INTERVAL_YEAR_NAME { get { return GetString("INTERVAL_YEAR_NAME"); } }
        internal string INTERVAL_YEAR_PLURALNAME { get { return GetString("INTERVAL_YEAR_PLURALNAME"); } }
        internal string INTERVAL_YEAR_SHORTNAME { get { return GetString("INTERVAL_YEAR_SHORTNAME"); } }
        internal string INTERVAL_YEARDAY_NAME { get { return GetString("INTERVAL_YEARDAY_NAME"); } }
        internal string INTERVAL_YEARDAY_PLURALNAME { get { return GetString("INTERVAL_YEARDAY_PLURALNAME"); } }
        internal string INTERVAL_YEARDAY_SHORTNAME { get { return GetString("INTERVAL_YEARDAY_SHORTNAME"); } }
        /// <summary>
        /// The relative day names follow the same rule: null when the resource set has no non-empty
        /// value for the key.
        /// </summary>
        internal string TIMENAME_TODAY_NAME { get { return GetString("TIMENAME_TODAY_NAME"); } }
        internal string TIMENAME_TODAY_SHORTNAME { get { return GetString("TIMENAME_TODAY_SHORTNAME"); } }
        internal string TIMENAME_YESTERDAY_NAME { get { return GetString("TIMENAME_YESTERDAY_NAME"); } }
        internal string TIMENAME_YESTERDAY_SHORTNAME { get { return GetString("TIMENAME_YESTERDAY_SHORTNAME"); } }
    }
}
