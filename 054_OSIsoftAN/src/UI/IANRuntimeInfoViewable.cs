/*
 * Anything that exposes an IANRuntimeInformation instance.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANRuntimeInfoViewable
    {
        IANRuntimeInformation RuntimeInformation { get; }
    }
}
