/*
 * Holds fixed GUIDs for delivery channels. Parsing ignores case, so the mixed-case strings still
 * compare by value.
 */
using System;

namespace OSIsoft.AN.Constants
{
    internal static class DeliveryChannelIDs
    {
        public static readonly Guid Email = new Guid("194caabd-7307-4e86-b25e-4ddbdc370d2c");
        public static readonly Guid WebService = new Guid("145C35D6-F4D7-41d9-86AE-08E5098D3A96");
        public static readonly Guid OCS = new Guid("80409b5e-e51f-47c8-b5c0-9d56312256d0");
    }
}
