/*
 * Declares the managed view of a COM dual interface for an arc symbol, so .NET code can call a
 * native object through the runtime's interop layer; no managed code runs here. Each member is
 * marked InternalCall and has no body, so the runtime makes the call itself, marshals arguments as
 * the MarshalAs attributes say, and turns a failing HRESULT into an exception. Because the
 * interface is dual, callers may bind early through vtable slots in declaration order or late
 * through DispId numbers, so the member order and every DispId must stay as declared.
 */
namespace PBSymLib
{

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The Guid is the interface ID the runtime passes to QueryInterface when a COM object is cast to
/// this type; if it changes, that cast fails.
/// </summary>
[ComImport]
[Guid("1E163A09-4166-11D4-BDFA-00C04F396A09")]
[TypeLibType((TypeLibTypeFlags.FHidden |
   TypeLibTypeFlags.FDual |
   TypeLibTypeFlags.FDispatchable))]
public interface IDualArc_v2_3 : IDualSymbol_v2_3
{
  /// <summary>
  /// Colors pass through as plain int values; [In] on each setter marks the value as flowing only
  /// into the native object.
  /// </summary>
  [DispId(0x10001)]
  int BackgroundColor
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10001)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10001)]
    [param: In]
    set;
  }

  [DispId(0x10002)]
  int FillColor
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10002)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10002)]
    [param: In]
    set;
  }

  [DispId(0x10003)]
  int LineColor
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10003)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10003)]
    [param: In]
    set;
  }

  /// <summary>
  /// Only a getter is declared, so the property is read-only from managed code; the result arrives
  /// as a COM interface pointer wrapped by the runtime.
  /// </summary>
  [DispId(0x10004)]
  IDualLineStyle LineStyle
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10004)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }

  [DispId(0x10005)]
  IDualApplication Application
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10005)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }

  /// <summary>
  /// Container is returned as IDispatch and typed object, so callers must cast it to a known
  /// interface or use late binding to reach its members.
  /// </summary>
  [DispId(0x10006)]
  object Container
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10006)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    get;
  }

  /// <summary>
  /// EndTime and StartTime have no setters here, so SetTimeRange below is the only declared way to
  /// change them, and it takes both strings in one call.
  /// </summary>
  [DispId(0x10007)]
  string EndTime
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10007)]
    [return: MarshalAs(UnmanagedType.BStr)]
    get;
  }

  [DispId(0x10008)]
  IDualFont Font
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10008)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }

  /// <summary>
  /// Name can be set through this setter or through SetName, which also returns a bool.
  /// </summary>
  [DispId(0x10009)]
  string Name
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10009)]
    [return: MarshalAs(UnmanagedType.BStr)]
    get;
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10009)]
    [param: MarshalAs(UnmanagedType.BStr)]
    [param: In]
    set;
  }

  [DispId(0x1000a)]
  object Parent
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1000a)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    get;
  }

  [DispId(0x1000b)]
  int PtCount
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1000b)]
    get;
  }

  [DispId(0x1000c)]
  string StartTime
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1000c)]
    [return: MarshalAs(UnmanagedType.BStr)]
    get;
  }

  [DispId(0x1000d)]
  int Type
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1000d)]
    get;
  }

  [DispId(0x1000e)]
  bool IsMultiState
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1000e)]
    get;
  }

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x1000f)]
  bool GetCapability([In] int lCapabilityID);

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10010)]
  [return: MarshalAs(UnmanagedType.BStr)]
  string GetTagName([In] int lTagNumber);

  /// <summary>
  /// Hidden from type library browsers but still callable. Unlike GetValue, it takes the date and
  /// status VARIANTs by value as inputs rather than filling them as out parameters.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10011)]
  [TypeLibFunc(TypeLibFuncFlags.FHidden)]
  [return: MarshalAs(UnmanagedType.Struct)]
  object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10012)]
  bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10013)]
  bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

  /// <summary>
  /// unchecked is required because 0x80015007 exceeds int.MaxValue; the cast keeps the bit pattern
  /// and gives a negative DispId, which COM allows.
  /// </summary>
  [DispId(unchecked((int)0x80015007))]
  short _xTop
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015007))]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015007))]
    [param: In]
    set;
  }

  [DispId(unchecked((int)0x80015008))]
  short _xLeft
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015008))]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015008))]
    [param: In]
    set;
  }

  [DispId(unchecked((int)0x80015009))]
  short _xHeight
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015009))]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015009))]
    [param: In]
    set;
  }

  [DispId(unchecked((int)0x80015010))]
  short _xWidth
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015010))]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(unchecked((int)0x80015010))]
    [param: In]
    set;
  }

  [DispId(unchecked((int)0x80015004))]
  bool Selected
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(unchecked((int)0x80015004))]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(unchecked((int)0x80015004))]
    [param: In]
    set;
  }

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10014)]
  [return: MarshalAs(UnmanagedType.Interface)]
  IDualMultiState GetMultiState();

  /// <summary>
  /// Both the argument and the result are IDispatch pointers typed object, so the runtime marshals
  /// whatever managed or COM object is passed in as IDispatch.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10015)]
  [return: MarshalAs(UnmanagedType.IDispatch)]
  object SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10016)]
  bool MakeStatic();

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10017)]
  bool DefineMSProperties();

  /// <summary>
  /// Returns the value as a VARIANT converted to object and fills both out parameters the same way;
  /// they carry no [In], so any value they held before the call is not sent.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x10018)]
  [return: MarshalAs(UnmanagedType.Struct)]
  object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

  [DispId(0x10019)]
  short Rotation
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10019)]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x10019)]
    [param: In]
    set;
  }

  [DispId(unchecked((int)0x80015006))]
  bool Visible
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(unchecked((int)0x80015006))]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(unchecked((int)0x80015006))]
    [param: In]
    set;
  }

  [DispId(unchecked((int)0x80015005))]
  bool Enabled
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(unchecked((int)0x80015005))]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(unchecked((int)0x80015005))]
    [param: In]
    set;
  }

  [DispId(0x1001a)]
  bool EnableScript
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1001a)]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1001a)]
    [param: In]
    set;
  }

  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x1001b)]
  [return: MarshalAs(UnmanagedType.Interface)]
  IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

  /// <summary>
  /// pbFlipType is an enum, so it crosses to the native side as its underlying integer.
  /// </summary>
  [MethodImpl(MethodImplOptions.InternalCall)]
  [DispId(0x1001c)]
  bool Flip([In] pbFlipType FlipType);

  /// <summary>
  /// StartAngle, EndAngle and Endpoints use the low DispIds 1 to 3 rather than the 0x10000 range
  /// used above; late-bound callers depend on these exact numbers.
  /// </summary>
  [DispId(0x1)]
  short StartAngle
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1)]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x1)]
    [param: In]
    set;
  }

  [DispId(0x2)]
  short EndAngle
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x2)]
    get;

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x2)]
    [param: In]
    set;
  }

  /// <summary>
  /// The property has the same name as its type, which C# permits; the compiler resolves the name
  /// to the type wherever a type is expected.
  /// </summary>
  [DispId(0x3)]
  Endpoints Endpoints
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0x3)]
    [return: MarshalAs(UnmanagedType.Interface)]
    get;
  }
}
}
