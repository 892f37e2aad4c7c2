using System;
using System.Security.Permissions;

namespace OSIsoft.AF.UI.ActiveDirectory
{
// HKEY_CLASSES_ROOT\CLSID\{0C87E64E-3B7A-11d2-B9E0-00C04FD8DBF7}
// HKEY_CLASSES_ROOT\DsObjectPicker.DsObjectPicker.1
    [Flags]
    internal enum adPickerOptions
    {
        /// <summary>
        /// Flag values are passed straight to the picker, so each must stay a distinct single bit
        /// matching the native value.
        /// </summary>
        MULTISELECT = 0x01,
        SKIP_TARGET_COMPUTER_DC_CHECK = 0x02,
    }

//The various types of scopes that can be specified in uplevel domains are defined in the scope 
//type filter. Multiple bit flags can be combined to specify a scope filter that uses a set of scopes.
    [Flags]
    internal enum adPickerScopeType
    {
        /// <summary>
        /// Scope types are OR-ed into one scope entry's flType; changing a value changes which
        /// locations the dialog offers.
        /// </summary>
        TARGET_COMPUTER = 0x00000001,
        UPLEVEL_JOINED_DOMAIN = 0x00000002,
        DOWNLEVEL_JOINED_DOMAIN = 0x00000004,
        ENTERPRISE_DOMAIN = 0x00000008,
        GLOBAL_CATALOG = 0x00000010,
        EXTERNAL_UPLEVEL_DOMAIN = 0x00000020,
        EXTERNAL_DOWNLEVEL_DOMAIN = 0x00000040,
        WORKGROUP = 0x00000080,
        USER_ENTERED_UPLEVEL_SCOPE = 0x00000100,
        USER_ENTERED_DOWNLEVEL_SCOPE = 0x00000200
    }

// Specify which items are initially selected in the Scope Selection section
    [Flags]
    internal enum adPickerScopeFormat
    {
        /// <summary>
        /// These flags go into a scope entry's flScope field and combine with OR.
        /// </summary>
        STARTING_SCOPE = 0x1,
        WANT_PROVIDER_WINNT = 0x2,
        WANT_PROVIDER_LDAP = 0x4,
        WANT_PROVIDER_GC = 0x8,
        WANT_SID_PATH = 0x10,
        WANT_DOWNLEVEL_BUILTIN_PATH = 0x20,
        DEFAULT_FILTER_USERS = 0x40,
        DEFAULT_FILTER_GROUPS = 0x80,
        DEFAULT_FILTER_COMPUTERS = 0x100,
        DEFAULT_FILTER_CONTACTS = 0x200,
        DEFAULT_FILTER_SERVICE_ACCOUNTS = 0x400,
        DEFAULT_FILTER_PASSWORDSETTINGS_OBJECTS = 0x800
    }

    [Flags]
    internal enum adPickerUplevelFilter
    {
        /// <summary>
        /// Filter bits are OR-ed into dsopUplevelFilter fields; the DL and SE variants are separate
        /// bits, so both must be set to show both kinds of that group.
        /// </summary>
        INCLUDE_ADVANCED_VIEW = 0x1,

        // account object types to include
        USERS = 0x2,
        BUILTIN_GROUPS = 0x4,
        WELL_KNOWN_PRINCIPALS = 0x8,
        UNIVERSAL_GROUPS_DL = 0x10,
        UNIVERSAL_GROUPS_SE = 0x20,
        GLOBAL_GROUPS_DL = 0x40,
        GLOBAL_GROUPS_SE = 0x80,
        DOMAIN_LOCAL_GROUPS_DL = 0x100,
        DOMAIN_LOCAL_GROUPS_SE = 0x200,
        CONTACTS = 0x400,
        COMPUTERS = 0x800,
        SERVICE_ACCOUNTS = 0x1000,
        PASSWORDSETTINGS_OBJECTS = 0x2000
    }

    [Flags]
    internal enum adPickerDownlevelFilter
    {
        /// <summary>
        /// Goes into dsopFilter.flDownlevel; the values run up to 0x00800000 and still fit in the
        /// int field.
        /// </summary>
        USERS = 0x00000001,
        LOCAL_GROUPS = 0x00000002,
        GLOBAL_GROUPS = 0x00000004,
        COMPUTERS = 0x00000008,
        WORLD = 0x00000010,
        AUTHENTICATED_USER = 0x00000020,
        ANONYMOUS = 0x00000040,
        BATCH = 0x00000080,
        CREATOR_OWNER = 0x00000100,
        CREATOR_GROUP = 0x00000200,
        DIALUP = 0x00000400,
        INTERACTIVE = 0x00000800,
        NETWORK = 0x00001000,
        SERVICE = 0x00002000,
        SYSTEM = 0x00004000,
        EXCLUDE_BUILTIN_GROUPS = 0x00008000,
        TERMINAL_SERVER = 0x00010000,
        ALL_WELLKNOWN_SIDS = 0x00020000,
        LOCAL_SERVICE = 0x00040000,
        NETWORK_SERVICE = 0x00080000,
        REMOTE_LOGON = 0x00100000,
        INTERNET_USER = 0x00200000,
        OWNER_RIGHTS = 0x00400000,
        SERVICES = 0x00800000
    }

// Format that the picked object paths should be returned in
    internal enum adPickerReturnFormat
    {
        /// <summary>
        /// Numbering starts at zero, so an unset value means Name.
        /// </summary>
        Name = 0, // Name - Returns the name of the object.
        ADsPath = 1, // ADsPath returns the full path of the object. For example, WinNT://server01/User or LDAP://dc01.corp.example/CN=Sample User,CN=Users,DC=corp,DC=example
        Class = 2, // Class returns the class of the picked object. For example, user, group, printQueue or computer.
        Object = 3, // Object returns an IADs object.
        UPN = 4 // UPN returns the user principal name of the object. This is usually the sAMAccountName@domain.
    }
}
