/*
 * Bit flags naming the PI-SDK registry hives to refresh; RegTypeAllHives is 0xff, which sets every
 * flag below plus three higher bits that no member names.
 */
using System;
using System.Runtime.InteropServices;

namespace PISDKRegistryLib
{
    [Guid("aca24bb7-d2eb-4d02-8854-5c867b447361")]
    [TypeLibType(256)]
    [ComVisible(false)]
    [global::System.Runtime.InteropServices.TypeIdentifier("55ea363b-5f24-489a-9d53-bbf718c30279", "PISDKRegistryLib.HiveTypeConstants")]
    public enum HiveTypeConstants
	{
		RegTypeCurrentUser = 0x00000001,
		RegTypeRootKeyValues = 0x00000002,
		RegTypeServerHandles = 0x00000004,
		RegTypeServerAliases = 0x00000008,
		RegTypePathAliases = 0x00000010,
		RegTypeAllHives = 0x000000ff,
	}
}
