using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Enumeration to support fallback of Bulk call to (iterative) single calls.
    /// </summary>
    /// <remarks>
    /// The reason for this class in Asset is because an iterative fallback does not yet handle attribute conversion.
    /// </remarks>
    internal sealed class UpdateForAttributeIterativeFallbackEnumerable : IEnumerable<AFValues>
    {
        /// <summary>
        /// Values still in their source UOM; conversion happens lazily per item on enumeration.
        /// </summary>
        readonly IEnumerable<AFValues> _enumerableFromDR;

        public UpdateForAttributeIterativeFallbackEnumerable(IEnumerable<AFValues> enumerableFromDR)
        {
            // Nothing is enumerated here; the source is read only when GetEnumerator is iterated.
            _enumerableFromDR = enumerableFromDR;
        }

        //Class logic
        #region IEnumerable<AFValues> Members

        public IEnumerator<AFValues> GetEnumerator()
        {
            foreach (AFValues afValuesOriginalUOM in _enumerableFromDR)
            {
                // Attribute conversion needed here
                AFValueConverter.UpdateForAttribute(afValuesOriginalUOM, afValuesOriginalUOM.Attribute, null, false);

                // PagedValues cannot be performed for iterative fallback so disregard HasMoreItems

                yield return afValuesOriginalUOM;
            }

        }

        /// <summary>
        /// The non-generic enumerator uses the same lazy conversion as the generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
