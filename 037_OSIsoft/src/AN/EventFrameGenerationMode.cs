/*
 * Event frame generation modes: normal, back to back, back to back with parent.
 */
namespace OSIsoft.AN
{
    public enum EventFrameGenerationMode
    {
        Normal,
        BackToBack,
        BackToBackWithParent
    }
}
