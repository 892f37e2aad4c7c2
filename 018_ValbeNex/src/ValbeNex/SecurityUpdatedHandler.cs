using System;

namespace ValbeNex
{
    /// <summary>
    /// Callback that receives only the sender, with no event arguments.
    /// </summary>
    public delegate void SecurityUpdatedHandler(Object sender);
}
