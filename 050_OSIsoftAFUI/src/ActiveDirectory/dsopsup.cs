/*
 * Define the FORMATETC and STGMEDIUM layouts that IDataObject methods take by reference; field
 * order must match the native structs for marshalling to work.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace OSIsoft.AF.UI.ActiveDirectory
{
    [StructLayoutAttribute(LayoutKind.Sequential, Pack = 0, CharSet = CharSet.Unicode)]
    internal struct formatetc
    {
        public int cfFormat;
        public IntPtr ptd;
        public int dwAspect;
        public int lindex;
        public int tymed;
    }


    internal struct stgMedium
    {
        public int tymed;
        public IntPtr hGlobal;
        public IntPtr pUnk;
    }
}
