namespace OSIsoft.PINotifications.Internal
{
    /// <summary>
    /// Internal members exposure
    /// </summary>
    internal static class InternalsVisible
    {
        // Friend Assemblies including Tests
        public const string Suffix = ", PublicKey="
        + "0024000004800000940000000602000000240000525341310004000001000100d97"
        + "82f857083e4cf580628ab4bf240463406f2a353f32c0d2b7f068484c1b4987945657"
        + "d0cf56d2b37855c7f7cfb66472d32c92fbbacdceb93dbe095c7d5fea1200cd2a617a"
        + "7c9c1b79093e83feda8f9c6026b41561125767ca3b3074ffb7bb643f9af23cd563d"
        + "426b1d75f72562b1068af9e293bccb4e2dd2b3a2cd1a9054b6";
    }
}
