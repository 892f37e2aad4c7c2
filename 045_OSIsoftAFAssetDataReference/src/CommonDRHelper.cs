using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using System.Collections.Generic;
using System;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Shared helpers for the data reference: list building, error values, retry flags, origin
    /// checks and default PI Server lookup.
    /// </summary>
    static class CommonDRHelper
    {
        #region Keys for version specific properties

        /// <summary>
        /// Key stored in Exception.Data to record whether an error may be retried.
        /// </summary>
        private const String IsRetryableKey = "IsRetryable";

        #endregion

        #region Have To As it is not public in SDK

        /// <summary> Keys to get name and id of the default PI System from database. </summary>
        private const String EXTPROP_DEFAULT_PISERVER_NAMEKEY = "DefaultPIServer";
        /// <summary>
        /// Extended property keys read from a database or PI System; the ID key is checked before
        /// the name key.
        /// </summary>
        private const String EXTPROP_DEFAULT_PISERVER_IDKEY = "DefaultPIServerID";

        #endregion

        #region AddItemToList

        /// <summary>
        /// Null items are skipped and the list is created lazily, so callers may start with null
        /// and get null back if nothing was ever added.
        /// </summary>
        public static List<T> AddItemToList<T>(List<T> listToAdd, T item)
        {
            if (item == null)
                return listToAdd;
            if (listToAdd == null)
                listToAdd = new List<T>();
            listToAdd.Add(item);
            return listToAdd;
        }

        #endregion

        #region CalculationErrorValue

        /// <summary>
        /// Wraps errors in a Bad-status AFValue at the given time; the exception message is always
        /// errStatus formatted as text.
        /// </summary>
        public static AFValue CreateCalculationErrorValue(object errStatus, AFTime time, List<Exception> inputErrs = null)
        {
            Exception e;
            if (inputErrs != null && inputErrs.Count > 0)
            {
                // Several input errors become one AggregateException; a single one becomes the
                // inner exception, so no error detail is dropped.
                if (inputErrs.Count > 1)
                {
                    e = new AggregateException(String.Format("{0}", errStatus), inputErrs);
                }
                else
                {
                    e = new InvalidOperationException(String.Format("{0}", errStatus), inputErrs[0]);
                }
            }
            else
            {
                e = new InvalidOperationException(String.Format("{0}", errStatus));
            }
            // The value carries the exception itself rather than a number, with no unit of
            // measure.
            AFValue errorValue = new AFValue(e, time, null, AFValueStatus.Bad);
            return errorValue;
        }

        #endregion

        #region TrySetRetryable

        /// <summary>
        /// Marks the error as retryable and returns it, so it can be used inline in a throw
        /// statement.
        /// </summary>
        internal static T SetRetryable<T>(this T error, Boolean forceOverride = false) where T : Exception
        {
            SetIsRetryable(error, true, forceOverride);
            return error;
        }

        internal static T SetNotRetryable<T>(this T error, Boolean forceOverride = false) where T : Exception
        {
            SetIsRetryable(error, false, forceOverride);
            return error;
        }

        /// <summary>
        /// An existing flag is kept unless forceOverride is set, so the first code to classify an
        /// error wins; a null isRetryable is stored as a value, not removed.
        /// </summary>
        internal static void SetIsRetryable(this Exception ex, Boolean? isRetryable, Boolean forceOverride = false)
        {
            if (ex == null)
                return;

            // Without this check, a wrapper that classifies the error again would overwrite the
            // inner decision.
            if (forceOverride || !ex.Data.Contains(IsRetryableKey))
            {
                ex.Data[IsRetryableKey] = isRetryable;
            }
        }

        #endregion

        #region SDK 1.4

        /// <summary> Checks whether all given objects belong to the given PI System.
        /// Returns true if null is passed for the objects.
        /// </summary>
        /// <param name="ownerOrigin">Data Reference object's PI System.</param>
        /// <param name="objects">Objects to check</param>
        /// <returns>true iff all objects share the given PI System</returns>
        public static Boolean ObjectsShareOrigin<T>(PISystem ownerOrigin, IEnumerable<T> objects)
            where T : AFObject
        {
            // Null objects count as sharing the origin; an empty sequence also returns true.
            if (objects == null)
                return true;
            foreach (T objComp in objects)
            {
                // Compares by reference, so an equal but separately loaded PISystem object counts
                // as a different origin.
                if (objComp.PISystem != ownerOrigin)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Always true, whatever PI System is passed.
        /// </summary>
        public static bool CanCacheAcrossSecurityBoundaries(this PISystem piSystem)
        {
            return true;
        }

        #endregion

        #region SDK 1.6
        /// <summary> Find the default PI Server for this PI System \ Database.  If a database exists,
        /// we want to return the PI Server defined in that database REGARDLESS of its association
        /// to that PI System. If no database exists or PI Server is not defined in there,
        /// we will go to the PI System to look look for it there.
        /// </summary>
        /// <param name="db"><see cref="AFDatabase"/> containing the information about the default PI Server.</param>

        /// <returns>PI Server </returns>
        public static PIServer GetDefaultPIServer(AFDatabase db)
        {
            // A server name stored in the database or its PI System wins over the known servers
            // table default.
            String defaultPIServerName = GetDefaultPIServerNameFromAF(db);
            PIServer defaultPIServer;
            if (!String.IsNullOrEmpty(defaultPIServerName))
            {
                // The name is looked up even if it belongs to another PI System's list; a null db
                // passes a null PI System.
                defaultPIServer = PIServer.FindPIServer(db?.PISystem, defaultPIServerName);
            }
            else
            {
                // Only reached when no name is stored; a null db gives a null PI System here.
                defaultPIServer = GetDefaultPIServerFromKST(db?.PISystem);
            }
            return defaultPIServer;
        }

        /// <summary> Returns the name of the default PI Server based on the information provided in the database.
        /// Can return null if no database is provided, or there is no info about the default PI Server defined in there.
        /// <param name="afDB"><see cref="AFDatabase"/> that was passed in for getting default PI Server.</param>
        /// </summary>
        public static String GetDefaultPIServerNameFromAF(AFDatabase afDB)
        {
            String serverName;
            if (afDB != null)
            {
                // First look in given AFDatabase
                serverName = GetDefaultPIServerName(afDB.PISystem, afDB.ExtendedProperties);

                // Database settings take precedence; the PI System's own properties are only the
                // fallback.
                if (serverName != null)
                {
                    return serverName;
                }
                else if (afDB.PISystem != null)
                {
                    // If no success with AFDatabase, look in PI System to see perhaps that contains this information
                    serverName = GetDefaultPIServerName(afDB.PISystem, afDB.PISystem.ExtendedProperties);
                    if (serverName != null)
                    {
                        return serverName;
                    }
                }
            }
            return null;
        }

        /// <summary> Helper function that determines the name of the PI Server based on the information passed
        /// in the extended properties object.
        /// </summary>
        /// <param name="piSystem">PI System to query</param>
        /// <param name="extendedProperties">Extended Properties to look for PI Server name or id</param>
        /// <returns>Name of the PI Server</returns>
        internal static String GetDefaultPIServerName(PISystem piSystem, IDictionary<String, Object> extendedProperties)
        {
            if (extendedProperties == null)
                return null;

            // The ID is preferred because it still resolves after a server is renamed; an ID that
            // is not a Guid or not found falls through to the name.
            Object val;
            extendedProperties.TryGetValue(EXTPROP_DEFAULT_PISERVER_IDKEY, out val);
            if (val != null)
            {
                PIServer defaultServer = null;
                if (val is Guid)
                {
                    PIServers piServers = PIServers.GetPIServers(piSystem);
                    defaultServer = piServers[(Guid)val];
                }
                if (defaultServer != null)
                {
                    return defaultServer.Name;
                }
            }

            // The name is returned as stored, without checking that such a server exists.
            extendedProperties.TryGetValue(EXTPROP_DEFAULT_PISERVER_NAMEKEY, out val);
            if (val != null && val is String)
            {
                return (String)val;
            }
            return null;
        }

        /// <summary>
        /// Obtains the default Pi Server from the KST.
        /// </summary>
        /// <param name="piSystem">PI System</param>
        /// <returns>PI Server</returns>
        public static PIServer GetDefaultPIServerFromKST(this PISystem piSystem)
        {
            // Reads the default from the PI System's server collection.
            return PIServers.GetPIServers(piSystem).DefaultPIServer;
        }

        /// <summary>
        /// Builds a delegate to a public instance property getter or a public static one-argument
        /// method; returns null when the member is absent, so callers can probe for members that
        /// only exist in some SDK versions.
        /// </summary>
        private static Func<TIn, TOut> GetFunc<TIn, TOut>(Type type, String name, Boolean isProperty)
        {
            MethodInfo mi;
            if (isProperty)
            {
                PropertyInfo pi = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (pi == null)
                    return null;

                mi = pi.GetGetMethod();
            }
            else
            {
                mi = type.GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(TIn) }, null);
            }
            if (mi == null)
                return null;

            // Passing false makes CreateDelegate return null instead of throwing when the
            // signature does not match.
            Func<TIn, TOut> del = Delegate.CreateDelegate(typeof(Func<TIn, TOut>), mi, false) as Func<TIn, TOut>;
            return del;
        }

        #endregion
    }
}
