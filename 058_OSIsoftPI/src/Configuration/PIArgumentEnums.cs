using System;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// The data type of an argument of a remote method.
    /// </summary>
    public enum PIArgumentType
    {
        Unknown,
        Int16,
        Int32,
        Int64,
        Single,
        Double,
        String,
        Timestamp,
        Blob,
        Table
    }

    /// <summary>
    /// Whether a caller must give the argument.
    /// </summary>
    public enum PIArgumentMode
    {
        Required,
        Optional
    }

    /// <summary>
    /// Which way an argument travels; one argument may go both ways.
    /// </summary>
    [Flags]
    public enum PIArgumentDirection
    {
        None = 0,
        Passed = 1,
        Returned = 2
    }
}
