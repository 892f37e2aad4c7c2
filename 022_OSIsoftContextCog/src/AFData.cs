using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using OSIsoft.AF;

namespace OSIsoft.Context.Cog
{
    ///<summary>
    /// This class represents a set of time-varying data.
    /// It is a communication object for AF data.
    ///</summary>
    public class AFData : DatasourceItem
    {
        #region public methods

        /// <summary stype="kscommenttype">
        /// Casts the object to AFData without changing (much) of the object.
        /// </summary>
        /// <returns>The object being copied: AFData.</returns>
        public override DatasourceItem Copy()
        {
            // Only the type matters here; CopyTo from DatasourceItem fills the new instance, so an
            // AFData copy stays an AFData rather than the base type.
            AFData dsd = new AFData();
            CopyTo(dsd);
            return dsd;
        }
        #endregion
    }
}
