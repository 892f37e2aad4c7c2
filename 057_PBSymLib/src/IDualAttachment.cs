/*
 * Exposes one symbol attachment as a dual COM interface, linking it to its application, owning
 * attachments collection and attached symbol, with settable line position and placement.
 */
namespace PBSymLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("B867735B-96BE-4B6B-A647-783AEE0AD5AC"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualAttachment
    {
        [DispId(1)]
        IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(2)]
        IDualAttachments Parent { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(3)]
        IDualSymbol Symbol { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(4)]
        int AttachmentLinePosition { get; set; }
        /// <summary>
        /// pbAttachmentPosition crosses COM as its underlying integer value.
        /// </summary>
        [DispId(5)]
        pbAttachmentPosition AttachmentPlacement { get; set; }
    }
}
