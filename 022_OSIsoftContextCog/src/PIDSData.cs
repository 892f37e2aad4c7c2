using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using OSIsoft.AF;

namespace OSIsoft.Context.Cog
{
    ///<summary>
    /// This class represents a set of time-varying data.
    /// It is a communication object for PI DataServer data.
    ///</summary>
    public class PIDSData : DatasourceItem
    {
        #region public methods

        /// <summary stype="kscommenttype">
        /// Casts the object to PIDSData without changing (much) of the object.
        /// </summary>
        /// <returns>The object being copied: PIDSData.</returns>
        public override DatasourceItem Copy()
        {
            // Only the type matters here; CopyTo from DatasourceItem fills the new instance, so a
            // PIDSData copy stays a PIDSData.
            PIDSData dsd = new PIDSData();
            CopyTo(dsd);
            return dsd;
        }
        #endregion
    }
}
