/*
 * Holds a public-key suffix in the form InternalsVisibleTo expects after a friend assembly's name,
 * so a strong-named friend can be declared as its name followed by Suffix.
 */
namespace OSIsoft.PINotifications.Internal {
    static class InternalsVisible {
        public const string Suffix =
                ", PublicKey=00240000048000009400000006020000002400005253413100040000010001" +
                "00d9782f857083e4cf580628ab4bf240463406f2a353f32c0d2b7f068484c1b4987945657d0" +
                "cf56d2b37855c7f7cfb66472d32c92fbbacdceb93dbe095c7d5fea1200cd2a617a7c9c1b790" +
                "93e83feda8f9c6026b41561125767ca3b3074ffb7bb643f9af23cd563d426b1d75f72562b10" +
                "68af9e293bccb4e2dd2b3a2cd1a9054b6";
    }
}
