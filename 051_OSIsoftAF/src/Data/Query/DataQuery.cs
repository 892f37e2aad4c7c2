using System;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// A DataQuery should be immutable after definition and not store state related to PI Server data.
    /// This means the DataQuery should store the definition of the query (start and end times for example)
    /// but should not store the result of a query against that definition.
    /// </summary>
    /// <typeparam name="T">The PI System type that the query retrieves or computes.
    /// This type must be an Object or a Reference type. (A reference type is any type that inherits from Object.)
    /// Any enumerable value types must be wrapped in a reference type box because static state associated with the
    /// enumeration can change and cause problems with the immutability requirement above (for example, paging state
    /// in an enumeration of <see cref="AFValue"/> structures)</typeparam>
    internal abstract class DataQuery<T> : IErrorPackager<T>, IErrorValuePackager<T>, IAFDataCallToPI<T>
    {
        /// <summary>
        /// Packages an error value to the return type of this query.
        /// </summary>
        /// <param name="value">The error value to package.</param>
        /// <returns></returns>
        public abstract T PackageErrorValue(AFValue value);

        /// <summary>
        /// Updates and packages error value to the return type of this query and updates the returnValue array
        /// with the given error value.
        /// </summary>
        /// <param name="returnValue">The return value container from the query that will package error values</param>
        /// <param name="errorValue">The error value to add to the container.</param>
        public abstract void UpdateWithErrorValue(T returnValue, AFValue errorValue);

        /// <summary>
        /// The time stamp that should be assigned to the errors returned from this query.
        /// </summary>
        public abstract AFTime ErrorTimeStamp { get; }

        #region Conversion methods

        /// <summary>
        /// Converts the result of the query from PI native types to OSIsoft.AF.Asset.AFValue based on the presence
        /// of the given AFDynamicDataReference.
        /// </summary>
        /// <remarks>Once this method has been called the piPointResult should be considered invalid and never used again.</remarks>
        /// <param name="piPointResult">The result from a pi point enumeration that was computed by the query.</param>
        /// <param name="attribute">The AFDynammicDataReference that was part of the query.</param>
        public abstract void ConvertResultFromPI(T piPointResult, AFAttribute attribute);

        /// <summary>
        /// Same as ConvertResultFromPI except that the PI result is unmodified.  This method is used when
        /// the same query result is being provided to multiple attributes with different settings and needs
        /// to return a result appropriate for the provided attribute while still being able to ensure attributes
        /// with the same settings can use an identical result.
        /// </summary>
        /// <param name="piPointResult">The result from a pi point eumeration that was computed by the query.</param>
        /// <param name="attribute">The AFDynamicDataReference that was part of the query.</param>
        public abstract void CloneAndConvertResultFromPI(ref T piPointResult, AFAttribute attribute);

        /// <summary>
        /// Packages an exception in to an AFValue in the pattern used in this module (non-bulk sub-queries).
        /// </summary>
        /// <param name="attribute">The attribute the exception is to be packaged for.</param>
        /// <param name="ex">The exception to package.</param>
        /// <returns>The AFValue containing the packaged exception.</returns>
        protected AFValue PackageErrorInValue(AFAttribute attribute, Exception ex)
        {
            // The error value carries the query's ErrorTimeStamp rather than a server time, so
            // every error from one query shares a single stamp; Bad status marks it as an error
            // rather than data.
            return new AFValue(attribute, ex, this.ErrorTimeStamp, null, AFValueStatus.Bad);
        }

        /// <summary>
        /// Packages an exception roughly equivalently to ConvertResultFromPI.
        /// </summary>
        /// <param name="attribute">The attribute the exception is to be packaged for.</param>
        /// <param name="ex">The exception to package.</param>
        /// <returns>The AFValue containing the packaged exception.</returns>
        public T PackageError(AFAttribute attribute, Exception ex)
        {
            // Builds the error AFValue first and then wraps it in this query's result shape, so
            // non-bulk callers receive a T just as they would from a normal conversion.
            return PackageErrorValue(PackageErrorInValue(attribute, ex));
        }
        #endregion
    }
}
