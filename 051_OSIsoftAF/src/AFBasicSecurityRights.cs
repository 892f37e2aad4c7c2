/*
 * Byte flags; All is 0x68, the sum of Execute, ReadData and WriteData.
 */
using System;

namespace OSIsoft.AF;

[Flags]
internal enum AFBasicSecurityRights : byte
{
    Unknown = 0x00,
    Execute = 0x08,
    ReadData = 0x20,
    WriteData = 0x40,
    All = 0x68,
}
