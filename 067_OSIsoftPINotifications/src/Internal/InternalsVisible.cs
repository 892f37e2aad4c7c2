namespace OSIsoft.PINotifications.Internal
{
    /// <summary>
    /// Let internal classes visible to the PINotification assemblies and their unit tests assemblies
    /// </summary>
    static class InternalsVisible
    {
        /// <summary>
        /// Appended to friend assembly names in InternalsVisibleTo attributes; the key must match
        /// the key those assemblies are signed with, or they lose internal access.
        /// </summary>
        public const string Suffix =
            ", PublicKey=0024000004800000940000000602000000240000525341310004000001000100d9782f857083e4cf580628ab4bf240463406f2a353f32c0d2b7f068484c1b4987945657d0cf56d2b37855c7f7cfb66472d32c92fbbacdceb93dbe095c7d5fea1200cd2a617a7c9c1b79093e83feda8f9c6026b41561125767ca3b3074ffb7bb643f9af23cd563d426b1d75f72562b1068af9e293bccb4e2dd2b3a2cd1a9054b6";
    }
}
