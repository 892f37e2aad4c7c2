/*
 * Holds fixed GUIDs for data reference kinds, parsed once at type initialization because Guid
 * values cannot be const.
 */
using System;

namespace OSIsoft.AN.Constants
{
    internal static class DataReferenceIDs
    {
        public static readonly Guid PIPoint = new Guid("221A1E7D-45C9-4724-BD85-EA5935A74705");
        public static readonly Guid IntermediateVariable = new Guid("5619B0A6-74DD-4dec-9BEA-6AE17972CA81");
        public static readonly Guid Analysis = new Guid("1A3028AB-CE12-49ED-B6CC-F9D58EF2CE39");
    }
}
