using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Base type for AFValues queries.  Provides some common implementation and configuration for
    /// bulkable queries.
    /// </summary>
    internal abstract class BulkableValuesQuery : ValuesQueryBase, IAFBulkDataCallToPI<AFValues>, IAFDataCallToPI<AFValues>, IErrorPackager<AFValues>, IErrorValuePackager<AFValues>
    {   
        //Abstract interface
        #region Abstract members

        public abstract AFDataMethods QueryDataMethod { get; }

        /// <summary>
        /// The time range that bulk execution may split into partitions.
        /// </summary>
        public abstract AFTimeRange TimeRangeToPartition { get; }

        protected abstract string BulkMethodName { get; }
        protected abstract string MethodName { get; }
        /// <summary>
        /// Position in the array from GetMethodParameters that receives the attribute's default
        /// UOM; a negative or out-of-range value means no UOM parameter is filled in.
        /// </summary>
        protected abstract int UomParameterIndex { get; }

        protected abstract object[] GetMethodParameters();

        //This function isn't used if there is only one attribute, so this function doesn't need to handle that case
        protected abstract object[] GetBulkMethodParameters(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig);

        #endregion

        //Concrete Interface
        #region Public Make Calls

        public AFValues MakeSingleCall(AFAttribute attribute)
        {
            // Only the null case is rejected here; a missing method or a null result is reported
            // further down as InvalidOperationException.
            if (attribute == null) { throw new ArgumentNullException("attribute"); }

            AFData attributeAFData = attribute.Data;

            MethodInfo qualifiedMethod = null;
            String firstMethodName = MethodName;
            // This one method name is looked up as a non-public instance method; every other name
            // is found only among public methods.
            if (firstMethodName.Equals("InterpolatedValuesByCountForReflection", StringComparison.Ordinal))
            {
                qualifiedMethod = attributeAFData.GetType().GetMethod(firstMethodName, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            else
            {
                qualifiedMethod = attributeAFData.GetType().GetMethod(firstMethodName);
            }
            
            // Parameters are fetched on every call and the UOM slot is overwritten per attribute,
            // so each attribute's values come back in its own default UOM.
            object[] methodParameters = GetMethodParameters();
            int uomParamerIndex = this.UomParameterIndex;
            if (uomParamerIndex >= 0 && uomParamerIndex < methodParameters.Length)
            {
                methodParameters[uomParamerIndex] = attribute.DefaultUOM;
            }

            AFValues methodReturnValue;
            if (qualifiedMethod != null)
            {
                try
                {
                    AFValues returnValue = qualifiedMethod.Invoke(attributeAFData, methodParameters) as AFValues;
                    // A method that returns null or a non-AFValues object is treated as a failure
                    // instead of being passed on as an empty result.
                    if (returnValue == null)
                    {
                        AFETWTrace.WriteError(Properties.Resources.ERR_Null_Bulk_Result);
                        throw new InvalidOperationException(Properties.Resources.ERR_Null_Bulk_Result);
                    }
                    methodReturnValue = returnValue;
                }
                catch (TargetInvocationException tie)
                {
                    // Reflection wraps anything the target throws; the inner exception is rethrown
                    // so callers see the real error. A bare throw is used only when there is no
                    // inner exception.
                    if (tie.InnerException != null) { throw tie.InnerException; }
                    throw;
                }
            }
            else
            {
                throw new InvalidOperationException(Properties.Resources.ERR_RDA_Method_Not_Found);
            }
            return methodReturnValue;
        }

        /// <summary>
        /// Executes a bulk call against Attribute.DataReference for the given attributes.
        /// </summary>
        /// <remarks>
        /// This method will ignore potentially unsupported attributes in the attributes list and
        /// successfully query the rest.  Nulls and unsupported attributes will return null in the enumeration.  Since
        /// null cannot be returned from a yield return the result is always an IEnumerator and we have
        /// to avoid using the paired call style of GetEnumerator since MoveNext would return false when it encountered
        /// a null attribute.  This method therefore guarantees that the result of this query is an enumerable that
        /// returns one result for each attribute requested and that that there are no missing elements to return.
        /// </remarks>
        public IEnumerable<AFValues> MakeBulkCall(IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig)
        {
            // A null or empty list returns null rather than an empty enumerable, so callers must
            // check for null.
            int attributeCount = attributes != null ? attributes.Count : 0;
            if (attributeCount == 0) { return null; }

            IEnumerable<AFValues> result = null;
            // A single attribute skips the bulk path and reflection lookup and returns a
            // one-element array from MakeSingleCall.
            if (attributeCount == 1)
            {
                return new AFValues[]
                {
                    this.MakeSingleCall(attributes[0])
                };
            }

            // Only the first non-null attribute's data reference decides whether a bulk call is possible;
            // the whole list is assumed to share that data reference type. If it is null the
            // method returns null.
            AFAttribute firstAttribute = attributes.FirstOrDefault(a => a != null);
            AFDataReference dr = firstAttribute != null ? firstAttribute.DataReference : null;
            if (dr != null)
            {
                bool supportsPaging;
                MethodInfo qualifiedMethod = null;
                // The bulk path needs the data reference to advertise both multiple-attribute
                // support and support for this query's data method; supportsPaging is not used
                // further.
                if ((dr.SupportedMethods & AFDataReferenceMethod.MultipleAttributes) != 0 &&
                    dr.IsSupportedDataMethod(this.QueryDataMethod, out supportsPaging))
                {
                    // The bulk method must be public and static on the data reference type; it is
                    // invoked with a null target below.
                    qualifiedMethod = dr.GetType().GetMethod(this.BulkMethodName, BindingFlags.Static | BindingFlags.Public);
                    if (qualifiedMethod == null)
                    {
                        AFAttributeList.TraceBulkMethodNotSupported(dr.Name);
                    }
                }

                if (qualifiedMethod == null)
                {
                    // Falls back to one MakeSingleCall per attribute in list order, so the result
                    // still has one entry per requested attribute; any exception from a single
                    // call propagates.
                    List<AFValues> results = new List<AFValues>();
                    foreach (AFAttribute a in attributes)
                    {
                        results.Add(a != null ? this.MakeSingleCall(a) : null);
                    }
                    result = results;
                }
                else
                {
                    try
                    {
                        object[] parameters = this.GetBulkMethodParameters(attributes, pagingConfig);
                        result = qualifiedMethod.Invoke(null, parameters) as IEnumerable<AFValues>;

                        // The last bulk parameter is read as a bool that tells whether values came
                        // back in their own UOM; GetBulkMethodParameters must place it last or
                        // this cast fails.
                        bool getAsItsOwnUOM = (bool) parameters[parameters.Length - 1];

                        if (result != null)
                        {
                            if (getAsItsOwnUOM == false)
                            {
                                // Values in point units are converted to each attribute's settings
                                // by the transform enumerable, which pairs results with attributes
                                // by position.
                                result = new PointToAttributeTransformEnumerable<AFValues>(attributes, result, this);
                            }
                            else
                            {
                                // Values already in their own UOM still need per-attribute
                                // conversion, done lazily as the result is enumerated.
                                result = new UpdateForAttributeIterativeFallbackEnumerable(result);
                            }
                        }
                    }
                    catch (TargetInvocationException tie)
                    {
                        if (tie.InnerException != null) { throw tie.InnerException; }
                        throw;
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
