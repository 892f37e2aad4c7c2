using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// A helper class that keeps track of the source of a data reference, which bulk method for it to call,
    /// and whether or not the method is supported.
    /// </summary>
    internal class DataReferenceSource : IEquatable<DataReferenceSource>, IBulkAnnotationSource, IBulkGetPIPoints
    {
        private readonly Guid _pluginId;
        private readonly string _uniqueId;
        private readonly int _hashCode;
        private readonly Func<IList<AFValue>, AFListResults<AFValue, object>> _bulkGetAnnotations;
        private readonly Func<IList<AFAttribute>, object[]> _bulkGetPIPoints;
        /// <summary>
        /// A null typeToCheckForSupport leaves all four support flags false.
        /// </summary>
        private DataReferenceSource(Guid pluginId, string uniqueId, string displayName, Type typeToCheckForSupport)
        {
            // The plug-in ID is used only by IsPIPointDataReference and takes no part in equality
            // or hashing.
            _pluginId = pluginId;
            _uniqueId = uniqueId;
            // The hash uses the same case-insensitive ordinal rule as Equals, so keys differing
            // only in case give equal hashes. It is computed once because the key is readonly.
            _hashCode = StringComparer.OrdinalIgnoreCase.GetHashCode(uniqueId);
            IsBulkGetAnnotationsSupported = AssignBulkCall(ref _bulkGetAnnotations, typeToCheckForSupport, "GetAnnotations", displayName);
            IsBulkGetPIPointsSupported = AssignBulkCall(ref _bulkGetPIPoints, typeToCheckForSupport, "GetPIPoints", displayName);
            // The parameter type arrays must match the overridable signatures exactly and in
            // order. Otherwise no method is found and the flag stays false.
            IsRecordedValuesAtTimesImplemented = IsCustomImplementation(typeToCheckForSupport, "RecordedValuesAtTimes",
                new Type[] { typeof(IList<AFTime>), typeof(AFRetrievalMode), typeof(AFAttributeList), typeof(AFValues[]) });
            IsRecordedValuesAtTimesAsyncImplemented = IsCustomImplementation(typeToCheckForSupport, "RecordedValuesAtTimesAsync",
                new Type[] { typeof(IList<AFTime>), typeof(AFRetrievalMode), typeof(AFAttributeList), typeof(AFValues[]), typeof(CancellationToken) });
        }

        /// <summary>
        /// Placeholder for no bulk calls supported.
        /// </summary>
        public static DataReferenceSource NoBulkCalls =
            new DataReferenceSource(Guid.Empty, nameof(NoBulkCalls), "Placeholder for no bulk calls", null);

        public DataReferenceSource(AFPlugIn plugIn) : this(plugIn.ID, GetUniqueIdForPlugIn(plugIn), plugIn.Name, plugIn.GetPlugInType()) { }

        private static string GetUniqueIdForPlugIn(AFPlugIn plugIn)
        {
            if (plugIn == null)
            {
                throw new ArgumentNullException(nameof(plugIn));
            }
            return plugIn.PlugInKey;
        }

        #region IBulkAnnotationSource Members

        /// <summary>
        /// Returns true if the bulk annotation call is supported by the plug-in.
        /// </summary>
        public bool IsBulkGetAnnotationsSupported { get; }

        /// <summary>
        /// Retrieves annotations of many values using a plug-in's static implementation of a get annotations method, 
        /// if it exists. Otherwise, this calls will throw <see cref="NotSupportedException"/>.
        /// </summary>
        /// <param name="values">The collection of AFValue objects whose annotations are being retrieved.</param>
        /// <returns>
        /// Returns a <see cref="T:AFListResults"/> where the Results is an enumerable of annotations corresponding to each value and the Errors is a list of 
        /// error objects for attributes which threw exceptions.
        /// </returns>
        public AFListResults<AFValue, object> BulkGetAnnotations(IList<AFValue> values)
        {
            // Throws NotSupportedException when IsBulkGetAnnotationsSupported is false. Check that
            // flag first to avoid the exception.
            return _bulkGetAnnotations.Invoke(values);
        }

        #endregion

        #region IBulkGetPIPoints members

        /// <summary>
        /// Indicates whether the underlying data references are PI Point data references.
        /// </summary>
        public bool IsPIPointDataReference => _pluginId == AFConstants.PIPOINT_DR_PLUGIN_ID;

        /// <summary>
        /// Returns true if the bulk get PI Points call is supported by the underlying data references.
        /// </summary>
        public bool IsBulkGetPIPointsSupported { get; }

        /// <summary>
        /// Retrieves PointSource from many data references using the
        /// <see cref="OSIsoft.AF.Asset.PIPointDataReference.GetPIPoints(IList{AFAttribute})"/> method, if it exists.
        /// Otherwise, this calls will throw <see cref="NotSupportedException"/>.
        /// </summary>
        /// <param name="attributes">The list of AF attributes whose data reference's PointSource is being retrieved.</param>
        /// <returns>The list of PointSource objects.</returns>
        public object[] BulkGetPIPoints(IList<AFAttribute> attributes)
        {
            // Throws NotSupportedException when IsBulkGetPIPointsSupported is false.
            return _bulkGetPIPoints.Invoke(attributes);
        }

        #endregion

        #region Bulk RecordedValuesAtTimes[Async] availability members

        /// <summary>
        /// Returns true if the RecordedValuesAtTimes method has been custom implemented.
        /// </summary>
        public bool IsRecordedValuesAtTimesImplemented { get; }

        /// <summary>
        /// Returns true if the RecordedValuesAtTimesAsync method has been custom implemented.
        /// </summary>
        public bool IsRecordedValuesAtTimesAsyncImplemented { get; }

        #endregion

        #region Helper method

        /// <summary>
        /// Finds the appropriate bulk call (GetAnnotations/GetPIPoints) on the plug-in type, wraps it in a 
        /// delegate for fast invocation, and assigns it the provided bulk call function slot.
        /// </summary>
        /// <param name="bulkDelegate">The bulk call method implementation which this method should assign.</param>
        /// <param name="plugInType">Type of the plug-in to inspect.</param>
        /// <param name="methodName">Name of the method to look for.</param>
        /// <param name="plugInName">Name of the plug-in (used for error message).</param>
        /// <returns>Returns true if a bulk call was found on the plug-in.</returns>
        private static bool AssignBulkCall<T1, TResult>(
            ref Func<T1, TResult> bulkDelegate, Type plugInType, string methodName, string plugInName)
        {
            if (plugInType != null)
            {
                // Only a public static method whose single parameter is exactly T1 is found. The
                // return type is not checked here, so a mismatch makes CreateDelegate throw
                // ArgumentException, which is caught and counts as unsupported.
                var method = plugInType.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static,
                    null, new Type[] { typeof(T1) }, null);

                if (method != null)
                {
                    try
                    {
                        bulkDelegate = (Func<T1, TResult>)method.CreateDelegate(typeof(Func<T1, TResult>));
                    }
                    catch (ArgumentException)
                    {
                        // If a delegate cannot be created for that method (e.g., because the Assembly containing the method is
                        // private and not accessible), delegate creation will throw an ArgumentException.
                    }
                }

                // This is still null when no matching method exists or CreateDelegate threw. Both
                // cases fall through to the throwing delegate below.
                if (bulkDelegate != null)
                    return true;
            }

            // Unsupported or unreachable methods get a delegate that throws. The bulk fields are
            // therefore never null, and the failure surfaces only when the bulk method is called,
            // not at construction.
            bulkDelegate = unused => throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_BulkCallNotSupportedForPlugin, methodName, plugInName));
            return false;
        }

        /// <summary>
        /// Checks to see the if the method has been custom implemented by the
        /// specified plug-in type.
        /// </summary>
        /// <param name="plugInType">Type of the plug-in to inspect.</param>
        /// <param name="methodName">Name of the method to look for.</param>
        /// <param name="parameterTypes">Types of the parameters passed to the method.</param>
        /// <returns>Returns true if an override was implemented for the specified method.</returns>
        private static bool IsCustomImplementation(Type plugInType, string methodName, Type[] parameterTypes)
        {
            // A null type, as used by NoBulkCalls, reports every method as not custom implemented.
            if (plugInType != null)
            {
                var method = plugInType.GetMethod(methodName, parameterTypes);
                if (method != null)
                    return method.DeclaringType != typeof(AFDataReference);
            }
            return false;
        }

        #endregion

        #region IEquatable<DataReferenceSource> Members

        /// <summary>
        /// Equality depends only on the plug-in key, compared case-insensitively. Two sources with
        /// different plug-in IDs but the same key are equal.
        /// </summary>
        public bool Equals(DataReferenceSource other)
        {
            if (other == null)
                return false;
            // The reference check skips the string comparison for the shared instance and repeated
            // lookups.
            if (other == this)
                return true;
            else
                return string.Equals(_uniqueId, other._uniqueId, StringComparison.OrdinalIgnoreCase);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as DataReferenceSource);
        }
        public override int GetHashCode()
        {
            return _hashCode;
        }

        #endregion
    }
}
