/*
 * Declares a COM dual interface, identified by its GUID, through which managed code reads and
 * changes a displayed object: colors, font, position and size, name and tag, time range, current
 * value, multi-state settings, connectors and attachments. No managed code implements it. Every
 * member is an InternalCall stub that the runtime forwards to the native object through a runtime
 * callable wrapper, either by vtable slot or, for late-bound callers, by dispatch ID through
 * IDispatch. The MarshalAs attributes fix how each value crosses the boundary: strings as BSTR,
 * booleans as VARIANT_BOOL, object parameters as VARIANT, IDispatch or IUnknown, and short and int
 * as 16- and 32-bit integers. It extends IDualValue_v3_015, so a reference of this type also
 * exposes that interface's members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
    
namespace PBSymLib
{
    /// <summary>
    /// Because of ComImport, casting a wrapped native object to this type makes the runtime query
    /// the object for the GUID below. If the object does not support it, the cast throws
    /// InvalidCastException, so the GUID must match the native type library exactly. FDual marks
    /// the interface as callable both through its vtable and through IDispatch. The declaration
    /// order defines the vtable slots for early-bound calls, so reordering or inserting members
    /// would make calls land on the wrong native method.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("10E470F5-BE10-4BDC-A930-3EEA615E460F")]
    public interface IDualValue_v3_2 : IDualValue_v3_015
    {
        /// <summary>
        /// Late-bound clients find each member by its dispatch ID, so every ID here must stay as
        /// declared. The getter and setter of one property share an ID, and the accessor kind
        /// selects between them.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65537)]
            get;
            // [param: In] makes the value flow only toward the native object; nothing is copied
            // back into the caller's variable after the call.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [DispId(65537)]
            set;
        }

        [DispId(65538)]
        int FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [DispId(65538)]
            set;
        }

        [DispId(65539)]
        int LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [DispId(65539)]
            set;
        }

        /// <summary>
        /// Getter only: the returned object is a wrapper around a native interface pointer, and
        /// callers work with the line style through that object rather than by assigning a new one.
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65540)]
            get;
        }

        [DispId(65541)]
        IDualApplication Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65541)]
            get;
        }

        /// <summary>
        /// Typed as IDispatch, so the managed caller receives a plain object. It must use dynamic,
        /// reflection's InvokeMember or a cast to a known COM interface to call anything on it.
        /// </summary>
        [DispId(65542)]
        object Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(65542)]
            get;
        }

        /// <summary>
        /// StartTime and EndTime are read-only here; within this interface the only way to change
        /// them is SetTimeRange, which takes both strings in one call.
        /// </summary>
        [DispId(65543)]
        string EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(65543)]
            get;
        }

        [DispId(65544)]
        IDualFont Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65544)]
            get;
        }

        [DispId(65545)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(65545)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(65545)]
            set;
        }

        [DispId(65546)]
        object Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(65546)]
            get;
        }

        /// <summary>
        /// Read-only count marshaled as a 32-bit integer.
        /// </summary>
        [DispId(65547)]
        int PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            [DispId(65547)]
            get;
        }

        [DispId(65548)]
        string StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(65548)]
            get;
        }

        [DispId(65549)]
        int Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65549)]
            get;
        }

        /// <summary>
        /// VARIANT_BOOL uses -1 for true and 0 for false on the native side; the marshaler converts
        /// these to a managed bool, so callers never see the -1.
        /// </summary>
        [DispId(65550)]
        bool IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(65550)]
            get;
        }

        /// <summary>
        /// The bool result is separate from the call's HRESULT: a failing HRESULT surfaces as a
        /// COMException, while a successful call can still return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool GetCapability([In] [MarshalAs(UnmanagedType.I4)] int lCapabilityID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65552)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] [MarshalAs(UnmanagedType.I4)] int lTagNumber);
        
        /// <summary>
        /// Hidden from type-library browsing. Both arguments are input VARIANTs passed by value, so
        /// nothing written by the native side comes back through them; GetValue (65560) is the
        /// member that returns date and status as out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65553)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// Both this method and the Name setter exist; only this one reports its outcome through a
        /// returned bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// These four hidden properties are 16-bit, so they can hold only -32768 to 32767. Top,
        /// Left, Height and Width near the end are 32-bit with their own dispatch IDs, so they are
        /// separate members and not overloads of these.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397625)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397625)]
            set;
        }

        [DispId(-2147397624)]
        short _xLeft
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397624)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397624)]
            set;
        }

        [DispId(-2147397623)]
        short _xHeight
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397623)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397623)]
            set;
        }

        [DispId(-2147397616)]
        short _xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397616)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I2)]
            [DispId(-2147397616)]
            set;
        }

        /// <summary>
        /// Selected, Visible and Enabled, like the geometry properties, use negative dispatch IDs,
        /// while most other members use the 65537 and upward range or the small IDs 1 to 7.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(-2147397628)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(-2147397628)]
            set;
        }
        
        /// <summary>
        /// Read and written as a BSTR; the native side receives the string as given, with no
        /// checking here.
        /// </summary>
        [DispId(1)]
        string NumberFormat
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(1)]
            set;
        }

        /// <summary>
        /// DisplayPointName and DisplayTimeStamp are 16-bit integers rather than VARIANT_BOOL, so
        /// callers pass and receive numbers, not bools.
        /// </summary>
        [DispId(2)]
        short DisplayPointName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I2)]
            [DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I2)]
            [DispId(2)]
            set;
        }

        [DispId(3)]
        short DisplayTimeStamp
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I2)]
            [DispId(3)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I2)]
            [DispId(3)]
            set;
        }

        /// <summary>
        /// Counterpart to GetTagName, but it takes only a name, with no tag number.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool SetTagName([In] [MarshalAs(UnmanagedType.BStr)] string lpszTagName);
        
        /// <summary>
        /// GetMultiState returns a typed interface wrapper, while SetMultiState takes and returns
        /// IDispatch. A value obtained from GetMultiState or CreateMultiState can be passed to
        /// SetMultiState because the marshaler hands over its IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65556)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// Any managed object passed here must be exposable as IDispatch; the result comes back as
        /// an untyped object that needs a cast before typed use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65557)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        
        /// <summary>
        /// MakeStatic and DefineMSProperties take no arguments and report their outcome only
        /// through the returned bool or a thrown COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool MakeStatic();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool DefineMSProperties();
        
        /// <summary>
        /// Both out arguments are VARIANTs converted to managed values on return. For example, a
        /// VT_DATE becomes a boxed DateTime, a VT_BSTR becomes a string and VT_EMPTY becomes null,
        /// so callers should type-check before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65560)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// 16-bit rotation value, passed in and out unchanged by the marshaler.
        /// </summary>
        [DispId(65561)]
        short Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I2)]
            [DispId(65561)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I2)]
            [DispId(65561)]
            set;
        }

        /// <summary>
        /// Visible and Enabled are read-write VARIANT_BOOL properties with negative dispatch IDs.
        /// </summary>
        [DispId(-2147397626)]
        bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(-2147397626)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(-2147397626)]
            set;
        }

        [DispId(-2147397627)]
        bool Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(-2147397627)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(-2147397627)]
            set;
        }

        /// <summary>
        /// EnableScript is a read-write VARIANT_BOOL property in the 65537 range.
        /// </summary>
        [DispId(65562)]
        bool EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(65562)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(65562)]
            set;
        }
        
        /// <summary>
        /// Takes a tag name and returns the new multi-state object as a typed wrapper; whether it
        /// is attached to this object is decided natively.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65563)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The enum is marshaled as I4, so the native side receives the enum member's numeric value
        /// as a 32-bit integer; a cast integer outside the defined members is still passed through.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool Flip([In] [MarshalAs(UnmanagedType.I4)] pbFlipType FlipType);

        /// <summary>
        /// DataPoint, NamedValues, Layers and ConnectionPoints are getter-only properties that
        /// return wrapped native interfaces.
        /// </summary>
        [DispId(5)]
        IDualDataPoint DataPoint
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(5)]
            get;
        }

        [DispId(65565)]
        string TypeModifier
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(65565)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(65565)]
            set;
        }

        [DispId(65566)]
        IDualNamedValues NamedValues
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65566)]
            get;
        }

        [DispId(65567)]
        IDualLayers Layers
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65567)]
            get;
        }

        [DispId(65568)]
        IDualConnectionPoints ConnectionPoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65568)]
            get;
        }

        /// <summary>
        /// IsAttachedToConnector and IsConnected are read-only flags. The related objects are
        /// reached through GetConnectors and AttachedToConnector.
        /// </summary>
        [DispId(65569)]
        bool IsAttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(65569)]
            get;
        }

        [DispId(65570)]
        bool IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(65570)]
            get;
        }
        
        /// <summary>
        /// Returned as a typed wrapper over the native connectors collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65571)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();

        /// <summary>
        /// IsAttachedToSymbol pairs with AttachedToSymbol below, and IsAttachedToConnector pairs
        /// with AttachedToConnector. Both AttachedTo properties are typed as IDualSymbol.
        /// </summary>
        [DispId(65572)]
        IDualSymbolAttachments SymbolAttachments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65572)]
            get;
        }

        [DispId(65573)]
        bool IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(65573)]
            get;
        }

        [DispId(65574)]
        IDualSymbol AttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65574)]
            get;
        }

        [DispId(65575)]
        IDualSymbol AttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65575)]
            get;
        }
        
        /// <summary>
        /// Returned as a bare IUnknown in a plain object; casting it to a specific COM interface
        /// makes the runtime call QueryInterface, which throws InvalidCastException if that
        /// interface is unsupported.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65576)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();

        [DispId(6)]
        bool ShowUOM
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(6)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            [DispId(6)]
            set;
        }

        /// <summary>
        /// 32-bit position and size properties. Unlike the hidden 16-bit _x versions, they can
        /// carry values beyond 32767.
        /// </summary>
        [DispId(-2147397632)]
        int Top
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397632)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397632)]
            set;
        }

        [DispId(-2147397631)]
        int Left
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397631)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397631)]
            set;
        }

        [DispId(-2147397630)]
        int Height
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397630)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397630)]
            set;
        }

        [DispId(-2147397629)]
        int Width
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397629)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I4)]
            [DispId(-2147397629)]
            set;
        }

        /// <summary>
        /// The enum crosses the boundary as a 32-bit integer in both directions, so a value read
        /// back that matches no defined member still converts to the enum type without error.
        /// </summary>
        [DispId(7)]
        pbValueAlignment HorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            [DispId(7)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.I4)]
            [DispId(7)]
            set;
        }
    }
}
