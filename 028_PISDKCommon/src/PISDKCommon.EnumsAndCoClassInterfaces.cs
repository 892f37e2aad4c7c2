/*
 * Declares the COM interop surface for the PI SDK's shared types: enums for registry keys and
 * option flags, the name-value pair and its collection, error records and their collection, the
 * asynchronous call status with its events, and the object restorer. Interfaces marked CoClass let
 * callers write new on the interface, or on its class as the dialogs do, to get a live object.
 * Members carry explicit DispIds so late-bound calls reach the same slots as early-bound ones.
 * Parameters marshaled as Struct travel as VARIANTs, so one argument can carry a string or a
 * number.
 */
namespace PISDKCommon {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;

    // Interop types the other files and the callers use that no file of this folder declared,
    // written from their uses. The classes behind them are the stand-in's (stubs/PISDK).

    public enum pinvRegistryKeyConstants {
        /// <summary>
        /// The four roots are distinct integers from 0 to 3; a caller picks a root by passing one
        /// of them.
        /// </summary>
        pinvHKeyClassesRoot = 0,
        pinvHKeyCurrentUser = 1,
        pinvHKeyLocalMachine = 2,
        pinvHKeyUsers = 3,
    }

    /// <summary>
    /// Only the zero value is named; as a Flags enum, other bits can still be combined, but none
    /// has a name here.
    /// </summary>
    [Flags]
    public enum pinvRegistryOptions {
        pinvNoOptions = 0,
    }

    /// <summary>
    /// As with the registry options, only the empty set of flags is named.
    /// </summary>
    [Flags]
    public enum pitrStyleFlags {
        pitrNoOptions = 0,
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("D078E192-A02A-4524-BEEC-76CCB65888F3")]
    [DefaultMember("Value")]
    public interface NamedValue {
        /// <summary>
        /// DispId 0 together with DefaultMember makes Value the default member, so late-bound code
        /// that reads the object itself gets Value.
        /// </summary>
        [DispId(0)]
        object Value {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(0)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        /// <summary>
        /// Name has only a getter; once a pair exists, only its value can change.
        /// </summary>
        [DispId(1)]
        string Name {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    /// <summary>
    /// Because of the CoClass attribute, new NamedValue2() in C# creates a NamedValue2Class and
    /// returns it through this interface.
    /// </summary>
    [ComImport()]
    [Guid("A0FAC6D3-8E15-4023-BF06-15752CDA1F69")]
    [CoClass(typeof(NamedValue2Class))]
    public interface NamedValue2 : INamedValue2 {
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("19609936-1E5A-4CAF-8ADC-71C449A27141")]
    [DefaultMember("Value")]
    public interface MTNV : _MTNV {
    }

    [ComImport()]
    [Guid("E07ED124-5B4F-4075-BC98-D0513C3970CD")]
    public interface MTNVS : _MTNVS {
    }

    /// <summary>
    /// Callers enumerate this collection with foreach and fill it through Add with a ref value, as
    /// the options dialog does.
    /// </summary>
    [ComImport()]
    [Guid("165B242F-CF98-46C0-97D0-E8CAAD31B0AD")]
    [CoClass(typeof(NamedValuesClass))]
    public interface NamedValues : _NamedValues {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        /// <summary>
        /// NameOrIndex is marshaled as a VARIANT, so one indexer accepts either a string name or a
        /// numeric position.
        /// </summary>
        [DispId(0)]
        NamedValue this[[In, MarshalAs(UnmanagedType.Struct)] object NameOrIndex] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("8616DA19-EEF6-4741-98DC-ABCE0DC1F5B5")]
    public interface PIError {
        [DispId(1)]
        int Number {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        string Description {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(3)]
        string Source {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// Cause comes back as a VARIANT, so it may hold any automation type or be empty.
        /// </summary>
        [DispId(4)]
        object Cause {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
    }

    /// <summary>
    /// Unlike NamedValues, this collection is indexed by integer only.
    /// </summary>
    [ComImport()]
    [Guid("BA917ED9-87D1-4375-ADBE-414B98DF8AC1")]
    [CoClass(typeof(PIErrorsClass))]
    public interface PIErrors : _PIErrors {
        [DispId(1)]
        int Count {
            [DispId(1)]
            get;
        }
        [DispId(0)]
        PIError this[[In] int Index] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport()]
    [Guid("EE6DC6F6-DF06-4D65-9125-4A5B1FD06CDC")]
    [CoClass(typeof(PIAsynchStatusClass))]
    public interface PIAsynchStatus : _PIAsynchStatus {
        [DispId(1)]
        double ProgressPercent {
            [DispId(1)]
            get;
        }
        [DispId(2)]
        CallStatusConstants Status {
            [DispId(2)]
            get;
        }
        /// <summary>
        /// The result of the finished call arrives as a VARIANT; its type depends on the call that
        /// was started.
        /// </summary>
        [DispId(8)]
        object Result {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
    }

    /// <summary>
    /// It extends the base status interface rather than PIAsynchStatus, so it carries no CoClass
    /// and is reached by casting an existing status object.
    /// </summary>
    [ComImport()]
    [TypeLibType(4288)]
    [Guid("1C5512A9-9D87-41AE-8272-5083D0106D04")]
    public interface IPIAsynchStatus2 : _PIAsynchStatus {
        /// <summary>The handle of an event set when the call completes, as wide as a handle is.</summary>
        [DispId(9)]
        long CallCompleteEvent {
            [DispId(9)]
            get;
        }
    }

    /// <summary>
    /// The events of the status object, in the form the provider in
    /// _PIAsynchStatusEvents_EventProvider.cs implements them.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_PIAsynchStatusEvents), typeof(_PIAsynchStatusEvents_EventProvider))]
    public interface _PIAsynchStatusEvents_Event {
        /// <summary>
        /// Each add has a matching remove with the same handler type; the ComEventInterface
        /// attribute binds these accessors to the named provider, which connects them to the COM
        /// source interface.
        /// </summary>
        void add_OnStatusChange(_PIAsynchStatusEvents_OnStatusChangeEventHandler A_1);
        void remove_OnStatusChange(_PIAsynchStatusEvents_OnStatusChangeEventHandler A_1);
        void add_OnProgressChange(_PIAsynchStatusEvents_OnProgressChangeEventHandler A_1);
        void remove_OnProgressChange(_PIAsynchStatusEvents_OnProgressChangeEventHandler A_1);
    }

    [ComImport()]
    [TypeLibType(4288)]
    [Guid("6A97C1E6-F70B-4501-8E5D-F7D80BD19134")]
    public interface _PIGlobalRestorer {
        /// <summary>
        /// The context collection is optional and defaults to null; the restored object comes back
        /// as IUnknown, so callers cast it to the interface they expect.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object RestoreObject([In] [MarshalAs(UnmanagedType.BStr)] string persistenceData, [In] [MarshalAs(UnmanagedType.Interface)] NamedValues pnvsContext = null);
        /// <summary>
        /// The servers come back as a NamedValues collection, and a PIErrors collection is handed
        /// out through the out parameter alongside them.
        /// </summary>
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValues RestoreServers([In] [MarshalAs(UnmanagedType.BStr)] string persistenceData, [MarshalAs(UnmanagedType.Interface)] out PIErrors hErrors, [In] [MarshalAs(UnmanagedType.Interface)] NamedValues pnvsContext = null);
    }

    /// <summary>
    /// The CoClass attribute maps new PIGlobalRestorer() to PIGlobalRestorerClass.
    /// </summary>
    [ComImport()]
    [Guid("EB78315F-A752-4734-98B7-4F21D0811BC3")]
    [CoClass(typeof(PIGlobalRestorerClass))]
    public interface PIGlobalRestorer : _PIGlobalRestorer {
    }
}
