/*
 * Redeclares the standard OLE IDataObject as an IUnknown-based COM import, so a picker result can
 * be read by passing a formatetc naming the wanted format and a stgMedium to receive the data. The
 * methods must stay in vtable order, because COM interop binds them by slot position; reordering
 * them would make each call reach a different method.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace OSIsoft.AF.UI.ActiveDirectory
{
    [ComImport]
    [Guid("0000010e-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IDataObject
    {
        void GetData(
            ref formatetc pFormatc,
            ref stgMedium pStg);

        void GetDataHere(
            ref formatetc pFormatc,
            ref stgMedium pStg);

        void QueryGetData(
            ref formatetc pFormatc);

        void GetCanonicalFormatEtc(
            ref formatetc pFormatcIn,
            ref formatetc pFormatcOut);

        void SetData(
            ref formatetc pFormatc, 
            ref stgMedium pStg, 
            bool fRelease);

        void EnumFormatEtc(
            int dwDirection, 
            ref IntPtr ppEnumFormat);

        void DAdvise(
            ref formatetc pFormat, 
            int advf, 
            ref IntPtr pAdvSink, 
            ref int pdfConnection);

        void DUnadvise(
            int dwConnection);

        void EnumDAdvise(
            ref IntPtr ppEnumAdvise);
    }
}
