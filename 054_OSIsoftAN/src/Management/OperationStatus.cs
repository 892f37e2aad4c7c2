/*
 * Outcome levels for an operation; Unknown is value zero and so the default.
 */
namespace OSIsoft.AN.Management
{
    internal enum OperationStatus
    {
        Unknown,
        Success,
        Warning,
        Error
    }
}
