/*
 * Classifies GIF blocks into four kinds for the decoding code.
 */
namespace SetupDialogs.WpfAnimatedGif.Decoding
{
    enum GifBlockKind
    {
        Control,
        GraphicRendering,
        SpecialPurpose,
        Other
    }
}
