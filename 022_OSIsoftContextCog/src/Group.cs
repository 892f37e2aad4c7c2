using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Symbol containing reference to other symbol definitions.
    /// </summary>
    [DataContract]
    public class Group : SymbolItem
    {
        #region Methods

        /// <summary stype="kscommenttype">
        /// Copies an existing group instance.
        /// </summary>
        /// <returns>A new copied Group.</returns>
        public override SymbolItem Copy()
        {
            // The new Group keeps the runtime type; only Ref is copied, since Group adds no state.
            Group g = new Group();
            CopyTo(g);
            return g;
        }

        /// <summary>
        /// Copies the this object to a new instance.
        /// </summary>
        /// <param name="obj">Object to copy this object to.</param>
        public override void CopyTo(SymbolItem obj)
        {
            // Group has no fields of its own; this override just keeps the copy chain explicit.
            base.CopyTo(obj);
        }
        #endregion
    }
}
