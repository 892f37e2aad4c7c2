/*
 * A DatasourceItem subtype whose Copy creates a PIData and lets the base CopyTo fill in Id, DbRef
 * and the copied streams.
 */
using System;
using System.Xml.Serialization;

namespace OSIsoft.Context.Cog
{
    public class PIData: DatasourceItem
    {
        #region Copy Methods

        public override DatasourceItem Copy()
        {
            PIData ret = new PIData();
            this.CopyTo(ret);
            return ret;
        }
        #endregion
    }
}
