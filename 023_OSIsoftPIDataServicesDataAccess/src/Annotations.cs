namespace OSIsoft.PIDataServices.DataAccess
{
    using System.Collections.Generic;

    /// <summary>   Collection of Annotations.</summary>
    public class Annotations : List<Properties>
    {
        /// <summary>   Initializes a new instance of the Annotations class.</summary>
        public Annotations()
        {
        }
    }

#pragma warning restore 1591
}
