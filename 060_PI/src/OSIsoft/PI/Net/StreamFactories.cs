using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Makes the caller's object for a stream found on the server, from the stream and the
    /// attributes read with it.
    /// </summary>
    public delegate T StreamFactory<T>(Stream stream, IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attributes);

    /// <summary>
    /// Makes the caller's object from the attributes read for a stream.
    /// </summary>
    public delegate T StreamAttributeFactory<T>(IEnumerable<KeyValuePair<StreamAttributeIdentifier, object>> attributes);
}
