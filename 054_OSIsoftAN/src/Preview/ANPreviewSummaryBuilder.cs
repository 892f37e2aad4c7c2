using System;
using OSIsoft.AN.Library;
using OSIsoft.AN.WCF;
using OSIsoft.AN;

namespace OSIsoft.AN.Preview
{
  /// <summary>
  /// Class responsible to build a SummaryInfo instance for the Preview View
  /// </summary>
  internal class ANPreviewSummaryBuilder : SummaryBuilder
  {
        private readonly Guid _id;
        private readonly string _name;

        /// <summary>
        /// Id and name are stored so GetData can later be called without arguments.
        /// </summary>
        public ANPreviewSummaryBuilder(Guid id, string name)
        {
            _id = id;
            _name = name;
        }
  
        public ANEvaluationSummary GetData()
        {
            return GetData(_id, _name);
        }
    }
}
