/*
 * Shared static helpers for data references. They collect items into lists without nulls, turn a
 * status and input exceptions into an error-carrying AFValue, and mark exceptions as retryable or
 * not through their Data dictionary. They also check that objects belong to one PISystem and
 * resolve a default PI server. Default server resolution tries the database's extended properties,
 * then the PISystem's, then the PISystem's PIServers default. GetFunc wraps a method or property
 * getter found by reflection in a Func, returning null when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset.DataReference
{
    internal static class CommonDRHelper
    {
        private const string IsRetryableKey = "IsRetryable";
        private const string EXTPROP_DEFAULT_PISERVER_NAMEKEY = "DefaultPIServer";
        private const string EXTPROP_DEFAULT_PISERVER_IDKEY = "DefaultPIServerID";

        /// <summary>
        /// The list is created only when the first non-null item arrives, so callers must keep the
        /// returned reference; if every item is null the result is whatever was passed in, possibly
        /// null.
        /// </summary>
        public static List<T> AddItemToList<T>(List<T> listToAdd, T item)
        {
            if (item == null)
            {
                return listToAdd;
            }

            if (listToAdd == null)
            {
                listToAdd = new List<T>();
            }

            listToAdd.Add(item);
            return listToAdd;
        }

        /// <summary>
        /// Two or more input errors become an AggregateException; exactly one becomes the inner
        /// exception of an InvalidOperationException; null or empty gives no inner exception. The
        /// message is errStatus passed through "{0}", so a null status yields an empty message.
        /// </summary>
        public static AFValue CreateCalculationErrorValue(object errStatus, AFTime time, List<Exception> inputErrs = null)
        {
            Exception exCreated;

            if (inputErrs != null && inputErrs.Count > 0)
            {
                if (inputErrs.Count > 1)
                {
                    exCreated = new AggregateException(string.Format("{0}", errStatus), inputErrs);
                }
                else
                {
                    exCreated = new InvalidOperationException(string.Format("{0}", errStatus), inputErrs[0]);
                }
            }
            else
            {
                exCreated = new InvalidOperationException(string.Format("{0}", errStatus));
            }

            return new AFValue(exCreated, time);
        }

        internal static T SetRetryable<T>(this T error, bool forceOverride = false)
            where T : Exception
        {
            SetIsRetryable(error, true, forceOverride);
            return error;
        }

        internal static T SetNotRetryable<T>(this T error, bool forceOverride = false)
            where T : Exception
        {
            SetIsRetryable(error, false, forceOverride);
            return error;
        }

        internal static void SetIsRetryable(this Exception ex, bool? isRetryable, bool forceOverride = false)
        {
            if (ex == null)
            {
                // In scenarios where no exceptions exist, we still utilize this method. This simply protects us from any null return values.
                return;
            }
            // The first marking wins: calling SetRetryable on an exception already marked not
            // retryable leaves it false unless forceOverride is set. A null isRetryable still
            // stores the key, so it also blocks later non-forced markings.
            if (forceOverride || !ex.Data.Contains(IsRetryableKey))
            {
                ex.Data[IsRetryableKey] = isRetryable;
            }
        }


        public static bool ObjectsShareOrigin<T>(PISystem ownerOrigin, IEnumerable<T> objects) where T : AFObject
        {
            // An empty collection also passes, since the loop never runs; each object's PISystem
            // is compared with ownerOrigin using !=.
            if (objects == null) // No specified collection is always ok.
            {
                return true;
            }

            foreach (T obj in objects)
            {
                if (obj.PISystem != ownerOrigin)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool CanCacheAcrossSecurityBoundaries(this PISystem piSystem)
        {
            // Returns true for every piSystem, including null, without inspecting it.
            return true;
        }

        public static PI.PIServer GetDefaultPIServer(AFDatabase db)
        {
            var defaultPISvrName = GetDefaultPIServerNameFromAF(db);
            // An empty name is treated like a missing one; with db null, both lookups receive a
            // null PISystem.
            if (!String.IsNullOrEmpty(defaultPISvrName))
            {
                return PI.PIServer.FindPIServer(db?.PISystem, defaultPISvrName);
            }

            return GetDefaultPIServerFromKST(db?.PISystem);
        }

        public static string GetDefaultPIServerNameFromAF(AFDatabase afDB)
        {
            if(afDB != null)
            {
                // Database-level settings take precedence over the PISystem-level ones checked
                // next.
                var dbDefaultSvrName = GetDefaultPIServerName(afDB.PISystem, afDB.ExtendedProperties);
                if (dbDefaultSvrName != null)
                {
                    return dbDefaultSvrName;
                }

                if (afDB.PISystem != null)
                {
                    var asDefaultSvrName = GetDefaultPIServerName(afDB.PISystem, afDB.PISystem.ExtendedProperties);
                    if (asDefaultSvrName != null)
                    {
                        return asDefaultSvrName;
                    }
                }
            }
            return null;
        }

        internal static string GetDefaultPIServerName(PISystem piSystem, IDictionary<string, object> extendedProperties)
        {
            if (extendedProperties == null)
            {
                return null;
            }

            // The stored ID is tried first and used only if it is a Guid that matches a server
            // known to piSystem; otherwise the name entry is used. For example, a Guid with no
            // matching server falls through to the "DefaultPIServer" string.
            var objPISvrID = extendedProperties[EXTPROP_DEFAULT_PISERVER_IDKEY];
            if(objPISvrID != null)
            {
                PI.PIServer foundServer = null;
                if (objPISvrID is Guid)
                {
                    var theseSvrs = PI.PIServers.GetPIServers(piSystem);
                    foundServer = theseSvrs[(Guid)objPISvrID];
                }
                if (foundServer != null)
                {
                    return foundServer.Name;
                }
            }

            var objPISvrName = extendedProperties[EXTPROP_DEFAULT_PISERVER_NAMEKEY];
            if (objPISvrName != null && objPISvrName is string)
            {
                return (string)objPISvrName;
            }

            return null;
        }

        public static PI.PIServer GetDefaultPIServerFromKST(this PISystem piSystem)
        {
            // Extension form of the last fallback step in GetDefaultPIServer, returning the
            // PIServers collection's own default for that system.
            return PI.PIServers.GetPIServers(piSystem).DefaultPIServer;
        }
        static Func<TIn, TOut> GetFunc<TIn, TOut>(Type type, String name, bool isProperty)
        {
            System.Reflection.MethodInfo mi;
            // For a property, TIn is the instance type and the delegate calls the public instance
            // getter; otherwise it binds a public static method taking one TIn.
            if (isProperty)
            {
                var pi = type.GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (pi == null)
                {
                    // Sdk version doesn't support property
                    return null;
                }
                mi = pi.GetGetMethod();
            }
            else
            {
                mi = type.GetMethod(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, new Type[] { typeof(TIn) }, null);
            }

            if (mi == null)
            {
                // Sdk version doesn't support method
                return null;
            }

            // Instantiate a delegate around our target.
            var f = Delegate.CreateDelegate(typeof(Func<TIn, TOut>), mi, false) as Func<TIn, TOut>;
            return f; // return our reference to our target
        }
    }
}
