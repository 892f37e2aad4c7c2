/*
 * Holds the settings for an access-control properties dialog: access entries, a generic rights
 * mapping, an SDDL string, a title, a server name and object-info flags, each set and read through
 * plain accessors. SecuritySet calls UpdateSecurityInformation and raises SecurityUpdated, with
 * this object as sender, only when that call returns true. Any exception along the way is written
 * to debug output. Dispose frees the private access collection. Strings reads resource text by
 * key. Defining DEBUG keeps this file's Debug.Assert and Debug.WriteLine calls compiled into every
 * build configuration.
 */
#define DEBUG
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ValbeNex
{
    /// <summary>
    /// One access entry that AddAccess fills with the caller's values, unchanged.
    /// </summary>
    internal class ACLUSIAccess
    {
        public Guid mGuid;

        public uint mMask;

        public string mName;

        public uint mFlags;

        public ACLUSIAccess()
		{
		}
    }
    /// <summary>
    /// Four rights values stored as given; SetGenericMapping keeps the caller's instance, so later
    /// edits to it show through.
    /// </summary>
    public class GenericMapping
    {
        public uint GenericRead;

        public uint GenericWrite;

        public uint GenericExecute;

        public uint GenericAll;

        public GenericMapping()
		{
		}
    }

    [ComVisibleAttribute(true)]
    public partial class ACLUIAccessProperties : IACLUISecuritySet, IDisposable
    {
        /// <summary>
        /// Backing delegate for SecurityUpdated; it is null until a handler is added and null again
        /// once the last handler is removed.
        /// </summary>
        private SecurityUpdatedHandler mSecurityUpdatedHandler;

        protected unsafe CPrivateSecurityInfo* mpPrivateSecurityInfo;

        /// <summary>
        /// ACLUSIAccess entries in the order AddAccess appended them, duplicates included.
        /// </summary>
        protected ArrayList mAccessList;

        protected unsafe _SI_ACCESS* mpPrivateAccess;

        protected string mSDDLForm;

        protected string mFormTitle;

        protected string mServerName;

        protected GenericMapping mGenericMapping;

        protected uint mSIObjectInfoFlags;

        protected bool mbApplyToChildren;

        protected bool mSecurityUpdatedInvoked;

        /// <summary>
        /// Starts with an empty access list, null native pointers, an all-zero generic mapping and
        /// apply-to-children off; the SDDL, title, server name and flags stay null or zero until
        /// set.
        /// </summary>
        public unsafe ACLUIAccessProperties()
		{
			mAccessList = new ArrayList();
			mpPrivateAccess = null;
			GenericMapping mapping;
			mapping = (mGenericMapping = new GenericMapping());
			mapping.GenericAll = 0u;
			mapping.GenericRead = 0u;
			mapping.GenericWrite = 0u;
			mapping.GenericExecute = 0u;
			mbApplyToChildren = false;
			mpPrivateSecurityInfo = null;
		}

        private void ReleaseNativeResources()
		{
			FreePrivateAccessCollection();
		}

        /// <summary>
        /// Always returns true; it only appends to the managed list and does not check for a null
        /// name or a repeated GUID.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddAccess(Guid guid, uint mask, string name, uint flags)
		{
			ACLUSIAccess access;
			access = new ACLUSIAccess();
			access.mGuid = guid;
			access.mMask = mask;
			access.mName = name;
			access.mFlags = flags;
			mAccessList.Add(access);
			return true;
		}

        /// <summary>
        /// Stores the reference as given, so passing null makes GetGenericMapping return null.
        /// </summary>
        public void SetGenericMapping(GenericMapping genericMapping)
		{
			mGenericMapping = genericMapping;
		}

        public GenericMapping GetGenericMapping()
		{
			return mGenericMapping;
		}

        /// <summary>
        /// Counts only the managed entries that AddAccess added.
        /// </summary>
        public int GetPrivateAccessCollectionCount()
		{
			return mAccessList.Count;
		}

        public string GetSDDLForm()
		{
			return mSDDLForm;
		}

        public void SetSDDLForm(string sddlForm)
		{
			mSDDLForm = sddlForm;
		}

        public string GetFormTitle()
		{
			return mFormTitle;
		}

        public void SetFormTitle(string formTitle)
		{
			mFormTitle = formTitle;
		}

        public string GetServerName()
		{
			return mServerName;
		}

        public void SetServerName(string serverName)
		{
			mServerName = serverName;
		}

        public uint GetSIObjectInfoFlags()
		{
			return mSIObjectInfoFlags;
		}

        public void SetSIObjectInfoFlags(uint siObjectInfoFlags)
		{
			mSIObjectInfoFlags = siObjectInfoFlags;
		}

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ApplyToChildren()
		{
			return mbApplyToChildren;
		}

        public void @delegate()
		{
		}

        public event SecurityUpdatedHandler SecurityUpdated
        {
            // Both accessors lock on this instance, so concurrent adds and removes cannot drop a
            // handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
			{
				mSecurityUpdatedHandler = (SecurityUpdatedHandler)Delegate.Combine(mSecurityUpdatedHandler, value);
			}
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
			{
				mSecurityUpdatedHandler = (SecurityUpdatedHandler)Delegate.Remove(mSecurityUpdatedHandler, value);
			}
        }

        protected void raise_SecurityUpdated(object value0)
		{
			SecurityUpdatedHandler handler;
			// The handler is copied into a local before the null check, so a handler removed on
			// another thread cannot turn into a null call. Unlike OnSecurityUpdated, the caller
			// supplies the sender.
			handler = mSecurityUpdatedHandler;
			if (handler != null)
			{
				handler(value0);
			}
		}

        public void OnSecurityUpdated()
		{
			SecurityUpdatedHandler handler;
			// Uses the same local-copy pattern as raise_SecurityUpdated but always passes this
			// object.
			handler = mSecurityUpdatedHandler;
			if (handler != null)
			{
				handler(this);
			}
		}

        /// <summary>
        /// Raises SecurityUpdated only when UpdateSecurityInformation returns true. An exception
        /// from either step, including one thrown by a handler, is caught and only written to debug
        /// output.
        /// </summary>
        public virtual void SecuritySet()
		{
			bool updated;
			try
			{
				updated = UpdateSecurityInformation();
				if (updated)
				{
					OnSecurityUpdated();
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.ToString());
			}
		}

        /// <summary>
        /// Only the disposing path frees the private access collection; passing false releases
        /// nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				FreePrivateAccessCollection();
			}
		}

        public void Dispose()
		{
			Dispose(true);
			// Stops any finalizer from running after an explicit Dispose.
			GC.SuppressFinalize(this);
		}
    }
    internal static class Strings
    {
        private static readonly global::System.Resources.ResourceManager m_resources;

        public static string Get(string key)
		{
			// A null key fails this assert and then throws NullReferenceException at key.Length.
			Debug.Assert(null != key);
			sbyte keyNotEmpty;
			// Example: the key "" has Length 0, so keyNotEmpty is 0 and the next assert fails.
			keyNotEmpty = (sbyte)((0 < key.Length) ? 1 : 0);
			Debug.Assert(keyNotEmpty != 0);
			// GetString returns null for an unknown key; after the assert, that null goes back to
			// the caller.
			var resourceValue = m_resources.GetString(key);
			Debug.Assert(null != resourceValue);
			return resourceValue;
		}

        static Strings()
		{
			var assembly = Assembly.GetExecutingAssembly();
			// Created once, before the first use of Get, and reads resources under this base name
			// from the executing assembly.
			m_resources = new global::System.Resources.ResourceManager(
                @"JalladorCredentials.Strings", assembly);
		}
    }
}
