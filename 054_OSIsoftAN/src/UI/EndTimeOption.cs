/*
 * Chooses how an end time is given; ArchiveData is value zero and so the default.
 */
namespace OSIsoft.AN.UI
{
    internal enum EndTimeOption
    {
        ArchiveData,
        Explicit
    }
}
