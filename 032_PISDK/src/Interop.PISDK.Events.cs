/*
 * Declares the managed side of COM events for the PISDK objects. Each IDispatch source interface
 * is known to COM by its GUID. ComEventInterface pairs it with an _Event interface and an event
 * provider type. When code casts a COM object to an _Event interface, the runtime routes the
 * add_/remove_ calls to an instance of that provider type. The source interfaces declared here
 * carry no methods, so their _Event interfaces have none either and serve only to keep each source
 * paired with its provider.
 */
namespace PISDK {
    using System.Runtime.InteropServices;

    // The source interfaces whose sinks have no methods, and the event interfaces the providers
    // implement, in the form the providers declare them: add_/remove_ methods per event.

    [ComVisible(false)]
    [ComEventInterface(typeof(_DServerDisconnectEvents), typeof(_DServerDisconnectEvents_EventProvider))]
    public interface _DServerDisconnectEvents_Event {
        /// <summary>
        /// To subscribe, cast a COM object that exposes the disconnect source to this interface and
        /// call add_OnDisconnect. The implementation comes from
        /// _DServerDisconnectEvents_EventProvider through that cast, not from any class
        /// implementing this interface.
        /// </summary>
        void add_OnDisconnect(_DServerDisconnectEvents_OnDisconnectEventHandler h);
        void remove_OnDisconnect(_DServerDisconnectEvents_OnDisconnectEventHandler h);
    }

    /// <summary>
    /// ComVisible(false) keeps this managed-only interface out of what COM sees when the assembly
    /// is exported; COM knows only the source interface named in the attribute.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DServerEvents), typeof(_DServerEvents_EventProvider))]
    public interface _DServerEvents_Event {
        /// <summary>
        /// Each server event has its own handler delegate type, so a handler built for OnOpen
        /// cannot be passed to add_OnClose or add_OnEdit.
        /// </summary>
        void add_OnOpen(_DServerEvents_OnOpenEventHandler value);
        void remove_OnOpen(_DServerEvents_OnOpenEventHandler value);
        void add_OnClose(_DServerEvents_OnCloseEventHandler value);
        void remove_OnClose(_DServerEvents_OnCloseEventHandler value);
        void add_OnEdit(_DServerEvents_OnEditEventHandler value);
        void remove_OnEdit(_DServerEvents_OnEditEventHandler value);
    }

    /// <summary>
    /// The event pipe source pairs with its provider in the same way as the server source above.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DEventPipeEvents), typeof(_DEventPipeEvents_EventProvider))]
    public interface _DEventPipeEvents_Event {
        /// <summary>
        /// OnOverflow and OnNewValue are separate subscriptions: adding a handler to one leaves the
        /// other unchanged.
        /// </summary>
        void add_OnOverflow(_DEventPipeEvents_OnOverflowEventHandler value);
        void remove_OnOverflow(_DEventPipeEvents_OnOverflowEventHandler value);
        void add_OnNewValue(_DEventPipeEvents_OnNewValueEventHandler value);
        void remove_OnNewValue(_DEventPipeEvents_OnNewValueEventHandler value);
    }

    /// <summary>
    /// TypeLibType(4096) is TypeLibTypeFlags.FDispatchable. InterfaceIsIDispatch means calls to a
    /// sink arrive through IDispatch dispatch IDs, not a vtable. With no members declared, no
    /// dispatch ID maps to a managed method.
    /// </summary>
    [ComImport()]
    [Guid("E5BDFC29-F464-11D2-BD72-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPIPointsEvents {
    }

    /// <summary>
    /// This interface has no add_/remove_ methods, so casting to it gives nothing to subscribe to;
    /// it exists so the points source still has its provider pairing.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DPIPointsEvents), typeof(_DPIPointsEvents_EventProvider))]
    public interface _DPIPointsEvents_Event {
    }

    /// <summary>
    /// Same shape as _DPIPointsEvents. Only the GUID differs, and COM tells the two sources apart
    /// by that GUID.
    /// </summary>
    [ComImport()]
    [Guid("E5BDFC2C-F464-11D2-BD72-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPIUserEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DPIUserEvents), typeof(_DPIUserEvents_EventProvider))]
    public interface _DPIUserEvents_Event {
    }

    [ComImport()]
    [Guid("E5BDFC23-F464-11D2-BD72-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPIContextsEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DPIContextsEvents), typeof(_DPIContextsEvents_EventProvider))]
    public interface _DPIContextsEvents_Event {
    }

    /// <summary>
    /// One event, OnAvailabilityChange, is exposed through the availability provider.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DServerAvailabilityEvents), typeof(_DServerAvailabilityEvents_EventProvider))]
    public interface _DServerAvailabilityEvents_Event {
        void add_OnAvailabilityChange(_DServerAvailabilityEvents_OnAvailabilityChangeEventHandler value);
        void remove_OnAvailabilityChange(_DServerAvailabilityEvents_OnAvailabilityChangeEventHandler value);
    }

    [ComImport()]
    [Guid("E5BDFC32-F464-11D2-BD72-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DStateSetEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DStateSetEvents), typeof(_DStateSetEvents_EventProvider))]
    public interface _DStateSetEvents_Event {
    }

    /// <summary>
    /// The GUIDs in this file fall into two families, and each source is matched by its full value.
    /// </summary>
    [ComImport()]
    [Guid("B207A97A-F3A0-11D2-BD71-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPointListEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DPointListEvents), typeof(_DPointListEvents_EventProvider))]
    public interface _DPointListEvents_Event {
    }

    [ComImport()]
    [Guid("E5BDFC20-F464-11D2-BD72-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DAttributeSetsEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DAttributeSetsEvents), typeof(_DAttributeSetsEvents_EventProvider))]
    public interface _DAttributeSetsEvents_Event {
    }

    [ComImport()]
    [Guid("B207A973-F3A0-11D2-BD71-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPointClassesEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DPointClassesEvents), typeof(_DPointClassesEvents_EventProvider))]
    public interface _DPointClassesEvents_Event {
    }

    [ComImport()]
    [Guid("E5BDFC2F-F464-11D2-BD72-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPointAttributesEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DPointAttributesEvents), typeof(_DPointAttributesEvents_EventProvider))]
    public interface _DPointAttributesEvents_Event {
    }

    /// <summary>
    /// The servers collection repeats the per-server names OnOpen, OnClose and OnEdit but uses its
    /// own _DServersEvents_ delegate types. A handler written for _DServerEvents therefore needs a
    /// new delegate of the matching type before it can be added here.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DServersEvents), typeof(_DServersEvents_EventProvider))]
    public interface _DServersEvents_Event {
        /// <summary>
        /// OnAdd, OnRemove and OnNewDefault belong only to the collection and have no counterpart
        /// on _DServerEvents_Event.
        /// </summary>
        void add_OnAdd(_DServersEvents_OnAddEventHandler h);
        void remove_OnAdd(_DServersEvents_OnAddEventHandler h);
        void add_OnRemove(_DServersEvents_OnRemoveEventHandler h);
        void remove_OnRemove(_DServersEvents_OnRemoveEventHandler h);
        void add_OnNewDefault(_DServersEvents_OnNewDefaultEventHandler h);
        void remove_OnNewDefault(_DServersEvents_OnNewDefaultEventHandler h);
        void add_OnOpen(_DServersEvents_OnOpenEventHandler h);
        void remove_OnOpen(_DServersEvents_OnOpenEventHandler h);
        void add_OnClose(_DServersEvents_OnCloseEventHandler h);
        void remove_OnClose(_DServersEvents_OnCloseEventHandler h);
        void add_OnEdit(_DServersEvents_OnEditEventHandler h);
        void remove_OnEdit(_DServersEvents_OnEditEventHandler h);
    }

    /// <summary>
    /// Like the other empty sources, this state-sets source declares no dispatch members.
    /// </summary>
    [ComImport()]
    [Guid("B207A967-F3A0-11D2-BD71-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DStateSetsEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DStateSetsEvents), typeof(_DStateSetsEvents_EventProvider))]
    public interface _DStateSetsEvents_Event {
    }

    [ComImport()]
    [Guid("B207A970-F3A0-11D2-BD71-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPIUsersEvents {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_DPIUsersEvents), typeof(_DPIUsersEvents_EventProvider))]
    public interface _DPIUsersEvents_Event {
    }

    [ComImport()]
    [Guid("B207A976-F3A0-11D2-BD71-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPIGroupsEvents {
    }

    /// <summary>
    /// Empty like its source; the groups provider has no event to attach to.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DPIGroupsEvents), typeof(_DPIGroupsEvents_EventProvider))]
    public interface _DPIGroupsEvents_Event {
    }

    [ComImport()]
    [Guid("E5BDFC26-F464-11D2-BD72-00C04F779EB2")]
    [TypeLibType(4096)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DPIGroupEvents {
    }

    /// <summary>
    /// The single-group interface ends the file in the same empty pairing as the groups collection.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DPIGroupEvents), typeof(_DPIGroupEvents_EventProvider))]
    public interface _DPIGroupEvents_Event {
    }
}
