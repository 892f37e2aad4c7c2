/*
 * Bulking visitor for plain attribute contexts. Each source value is read from the data reference
 * using a time context that the reference derives from the attribute and the visitor's query.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Query;
using System;

namespace OSIsoft.AF.Data
{
    internal sealed class InputBulkingDefaultVisitor : InputBulkingVisitor<AttributeContext>
    {
        public InputBulkingDefaultVisitor(SingleValueQuery query) : base(query)
        {
        }

        protected override AFValue QuerySource(AttributeContext context, AFDataReference dataReference)
        {
            var timeContext = dataReference.DetermineTimeContext(context.Attribute, analysis: null, query: Query);
            return dataReference.GetValue(usePlugInTimeout: null, context: timeContext);
        }
    }
}
