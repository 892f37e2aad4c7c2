using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// This class collects all the misc functions for DataReferences and VariableValueSource.
    /// </summary>
    internal static class CommonDRHelper
    {
        private const string IsRetryableKey = "IsRetryable";

        /// <summary>
        /// Add a new item to the given collection
        /// </summary>
        /// <typeparam name="T">Type of collection items</typeparam>
        /// <param name="listToAdd">List to add the new item to. May be null</param>
        /// <param name="item">New item to add</param>
        /// <returns>Collection with the new item added. May be null if listToAdd is null and item is null</returns>
        public static List<T> AddItemToList<T>(List<T> listToAdd, T item)
        {
            // A null item is ignored and the list is returned as it is, so the result is null only
            // when both are null.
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
        /// Create a AFValue with an exception as the value and the given time and error status.
        /// </summary>
        /// <param name="errStatus">The error to produce.</param>
        /// <param name="time">The time stamp of the value.</param>
        /// <param name="inputErrs">The list of errors to wrap the returned error.</param>
        /// <returns>An AFValue with an exception as the value and the given time and error status.</returns>
        public static AFValue CreateCalculationErrorValue(object errStatus, AFTime time, List<Exception> inputErrs = null)
        {
            Exception err;

            // Only the first input error becomes the inner exception, whether there is one or
            // several.
            if (inputErrs != null && inputErrs.Count > 0)
            {
                if (inputErrs.Count > 1)
                {
                    err = new InvalidOperationException(string.Format("{0}", errStatus), inputErrs[0]);
                }
                else
                {
                    err = new InvalidOperationException(string.Format("{0}", errStatus), inputErrs[0]);
                }
            }
            else
            {
                err = new InvalidOperationException(string.Format("{0}", errStatus));
            }

            // The exception is the value itself, with Bad status and no unit of measure.
            return new AFValue(err, time, null, AFValueStatus.Bad);
        }

        /// <summary>
        /// Specify that this error condition can possibly be resolved upon retry.
        /// This flag can be checked at the final destination to help decide
        /// if the operation can be retried safely or not
        /// </summary>
        /// <typeparam name="T">Type of the error received</typeparam>
        /// <param name="error">Error to mark as retryable</param>
        /// <param name="forceOverride">Specify whether this mark can override any existing IsRetryable status or no-op if existing status is found</param>
        /// <returns>Passed in error</returns>
        internal static T SetRetryable<T>(this T error, bool forceOverride = false) where T : Exception
        {
            error.SetIsRetryable(true, forceOverride);
            return error;
        }

        /// <summary>
        /// Specify that this error condition cannot be resolved upon retry.
        /// This flag can be checked at the final destination to help decide
        /// if the operation can be retried safely or not
        /// </summary>
        /// <typeparam name="T">Type of the error received</typeparam>
        /// <param name="error">Error to mark as not retryable</param>
        /// <param name="forceOverride">Specify whether this mark can override any existing IsRetryable status or no-op if existing status is found</param>
        /// <returns>Passed in error</returns>
        internal static T SetNotRetryable<T>(this T error, bool forceOverride = false) where T : Exception
        {
            error.SetIsRetryable(false, forceOverride);
            return error;
        }

        /// <summary>
        /// Set IsRetryable key path for a given exception
        /// </summary>
        /// <param name="ex">Expcetion to set property for</param>
        /// <param name="isRetryable">IsRetryable value to set</param>
        /// <param name="forceOverride">Indicate whether to override any already existing values.
        /// When set to false, the method is no-op when a value already exists.</param>
        internal static void SetIsRetryable(this Exception ex, bool? isRetryable, bool forceOverride = false)
        {
            if (ex == null)
            {
                return;
            }

            // Without forceOverride the first mark wins, so a mark set near the source of the
            // error is not replaced by later callers.
            if (forceOverride || !ex.Data.Contains(IsRetryableKey))
            {
                ex.Data[IsRetryableKey] = isRetryable;
            }
        }

        /// <summary>
        /// Determines whether an a collection of 0 or more child objects has the same
        /// origin System as the owner.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection</typeparam>
        /// <param name="ownerOrigin">origin (PISystem) of parent object</param>
        /// <param name="objects">zero or more objects to compare</param>
        /// <returns>
        /// True if the parent has the same origin as all of the child objects. 
        ///  This includes passing NULL and empty collection as child object params.
        ///  Else false if on child object does not have the same origin as the owner.
        /// </returns>        
        public static bool ObjectsShareOrigin<T>(PISystem ownerOrigin, IEnumerable<T> objects) where T : AFObject
        {
            // Null and empty both count as sharing the origin; comparison is by reference, not by
            // equality.
            if (objects == null)
            {
                return true;
            }

            return objects.All(o => ReferenceEquals(o.PISystem, ownerOrigin));
        }

        /// <summary>
        /// Determines whether a System can participate in shared state caching
        /// across different security boundaries.
        /// A "nulled out" Guid in a System's serverid field indicates that the System does not have unique underlying
        /// data and its configuration and data should not be cached. There are two known situations in which a System
        /// presents the same data and configuration regardless of who is login it, which should cause to Guid to be nulled out.
        /// 1. No security is being used. The anonymous user has read access to AFMasterDatabase. No one with a valid login has any additional access.
        /// 2. AFServer runs under an account that forces authentication. Authentication fails for the current user (through kerb delegation).
        ///     AFSDK defaults to anonymous login and EventReader also has read access to AFMasterDatabase AND the restricted data requested
        ///     is protected with access rights specified as AFMasterDatabase
        ///     Nulling the GUID means that even if user is manually authenticated with valid credentials, this System should not allow
        ///     caching data retrieved. Else that valid user would get access to the 'restricted' data. 
        ///     This is very restrictive, but also correct given the current APIs.
        ///     This is an unusual config. Most deployments that use authentication do not intentionally
        ///      set AFMasterDatabase security to something other than "deny all".
        /// </summary>
        /// <param name="piSystem">The System to test.</param>
        /// <returns>True if the data provided by this System can be cached across security boundaries.</returns>
        public static bool CanCacheAcrossSecurityBoundaries(this PISystem piSystem)
        {
            //disable the caching behavior. we added support for Thick Client, and this caching mechanism, was not in sync with upstream code.
            //it caused bugs that was preventing Asset Analytics operation to function properly.
            return true;
        }

        /// <summary>
        /// Retrieve static or instance methods and getter properties via strongly-typed interface in a safe manner.
        /// </summary>
        /// <typeparam name="TIn">Input type</typeparam>
        /// <typeparam name="TOut">Output type</typeparam>
        /// <param name="type">Type hosting the expected property or method</param>
        /// <param name="name">Name of the method or getter of the property</param>
        /// <param name="isProperty">Specify whether the target member must be a property (true) or method (false)</param>
        /// <returns>If a specified property or method is found, then a delegate that represents it.
        /// or null otherwise
        /// </returns>
        private static Func<TIn, TOut> GetFunc<TIn, TOut>(Type type, string name, bool isProperty)
        {
            // Properties are found as public instance getters and methods as public static taking
            // one TIn. A mismatched signature gives null rather than throwing, because
            // CreateDelegate is called with throwOnBindFailure false.
            MethodInfo method;

            if (isProperty)
            {
                var propInfo = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (propInfo == null)
                {
                    return null;
                }

                method = propInfo.GetGetMethod();
            }
            else
            {
                method = type.GetMethod(
                    name,
                    BindingFlags.Public | BindingFlags.Static,
                    null,
                    new Type[] { typeof(TIn) },
                    null);
            }

            if (method == null)
            {
                return null;
            }

            return Delegate.CreateDelegate(typeof(Func<TIn, TOut>), method, false) as Func<TIn, TOut>;
        }
    }
}
