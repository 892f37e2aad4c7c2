namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The names of the columns a query asks for, in the order they should appear.
    /// </summary>
    [Serializable]
    public class RequestedColumns : List<string>
    {
    }
}
