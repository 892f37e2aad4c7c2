/*
 * Three image sizing modes, numbered implicitly 0 to 2 in order.
 */
namespace PBSymLib {
    public enum pbImageSizing
    {
        pbImageSizingStretch,
        pbImageSizingRetainAspectRatio,
        pbImageSizingFixed
    }
}
