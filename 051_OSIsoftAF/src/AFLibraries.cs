using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using AFService = OSIsoft.AF.Service;

namespace OSIsoft.AF
{
	/// <summary>
	/// AFLibraries is a collection of AFLibrary objects.
	/// The AFLibraries collection is owned by AFServer.AFLibraries
	/// </summary>
	[Serializable]
	public sealed class AFLibraries : AFNamedCollection<AFLibrary>
	{
		#region Construction
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="collectionType">Collection type.</param>
		/// <param name="parent">The PI System to which the collection belongs.</param>
		internal AFLibraries(AFCollectionType collectionType, PISystem parent)
			: base(AFIdentity.Libraries, collectionType, parent)
		{ }
		#endregion
		#region Add
		/// <summary>
		/// Adds a new AFLibrary to the PI System (server).
		/// </summary>
		/// <remarks>
		/// This instance will be added to the AFLibraries collection.
		/// </remarks>
		/// <param name="database">The database that will be used to create the AFLibrary.</param>
		/// <param name="name">The name for the new library.</param>
		/// <returns>The newly created AFLibrary object.</returns>
		public AFLibrary Add(AFDatabase database, string name)
		{
			return Add(database, name, true);
		}
		/// <summary>
		/// Adds a new AFLibrary to the PI System (server).
		/// </summary>
		/// <remarks>
		/// This instance will be added to the AFLibraries collection.
		/// </remarks>
		/// <param name="database">The database that will be used to create the AFLibrary.</param>
		/// <param name="name">The name for the new library.</param>
		/// <param name="includeNonLibraryObjects">True to export everything within the database, false to export only the library objects.</param>
		/// <returns>The newly created AFLibrary object.</returns>
		public AFLibrary Add(AFDatabase database, string name, bool includeNonLibraryObjects)
		{
			// Throws when database is null or deleted, before any name work begins.
			AFObject.CheckNullOrDeleted("database", database);

			const StringComparison comp = StringComparison.OrdinalIgnoreCase;
			// An empty name is expanded using the database name as the base before it is
			// validated.
			name = ExpandUniqueName(name, "name", database.Name);

			//don't allow the ".xml" extension on the end of the name - it breaks when server interpret it
			if (name.EndsWith(".XML", comp))
				name = name.Substring(0, name.Length - 4);

			// The name becomes a server-side file name, so path separators and invalid path
			// characters are rejected here, after the ".xml" suffix has been stripped.
			ValidateName(name, "name");
			if (name.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || name.IndexOf(Path.DirectorySeparatorChar) >= 0
				|| name.IndexOf(Path.AltDirectorySeparatorChar) >= 0 || name.IndexOf(Path.PathSeparator) >= 0
				|| name.IndexOf(Path.VolumeSeparatorChar) >= 0)
			{
				// The name supplied to this call is used as a file name which therefore cannot contain any of these characters.
				throw new ArgumentException(Properties.Resources.ERR_INVALID_FILE_CHARACTER, name);
			}

			// Names starting with an underscore are rejected.
			if (name.StartsWith("_", comp))
				throw new ArgumentException(Properties.Resources.ERR_LIBNAME_CANNOT_BEGIN_UNDERSCORE, name);

			// Exports never carry unique IDs. Passing false adds the Library flag so that only
			// library objects are exported.
			PIExportMode mode = PIExportMode.AllReferences | PIExportMode.NoUniqueID;
			if (!includeNonLibraryObjects)
				mode = mode | PIExportMode.Library;
			string xml = this.PISystem.ExportXml(database, mode);

			AFTime createDate = AFTime.Now;
			// The creation time comes from the first Created="..." attribute in the export. For
			// Created="2020-01-02T03:04:05Z" the start index moves 9 characters, the length of
			// Created=", and the text up to the next quote is parsed as UTC. If no attribute is
			// found, the current time is kept. A value that cannot be parsed throws a
			// FormatException before any server call.
			int createDateStart = xml.IndexOf("Created=\"", comp);
			if (createDateStart > 0)
			{
				createDateStart += 9;
				int createDateEnd = xml.IndexOf("\"", createDateStart, StringComparison.Ordinal);
				if (createDateEnd > 0)
					createDate = (AFTime)DateTime.Parse(xml.Substring(createDateStart, createDateEnd - createDateStart), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
			}

			// Change events are held back until the finally block, so listeners see a single batch
			// even when the remote add or the reload fails.
			bool changes = this.InitEventItems();
			try
			{
				Guid id = AFLibrary.RemoteAddLibrary(this.PISystem, name, database.Description, xml);
				AFCollectionMode options = AFCollectionMode.RaiseEvents;
				// The collection is loaded before the new item is inserted, which keeps the later
				// load from replacing or duplicating it.
				this.Load(ref options);
				AFLibrary newLibrary = new AFLibrary(this, id, name, false) as AFLibrary;
				newLibrary.Initialize(database.Description, createDate);
				this.AddItem(newLibrary, options, null);
				return newLibrary;
			}
			finally
			{
				this.RaiseEventItems(changes);
			}

		}
		/// <summary>
		/// Adds a new AFLibrary to the PI System (server).
		/// </summary>
		/// <remarks>
		/// This instance will be added to the AFLibraries collection (which is owned by the AF server).
		/// </remarks>
		/// <param name="xml">The XML text of the library, or the path of a local file that holds it.</param>
		/// <param name="name">The name for the new library.</param>
		/// <returns>The newly created AFLibrary object.</returns>
		public AFLibrary Add(string xml, string name)
		{
			// Both null and empty xml throw ArgumentNullException.
			if (string.IsNullOrEmpty(xml))
				throw new ArgumentNullException("xml");

			name = ExpandAndValidateName(name, "name", true);

			if (name.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || name.IndexOf(Path.DirectorySeparatorChar) >= 0
				|| name.IndexOf(Path.AltDirectorySeparatorChar) >= 0 || name.IndexOf(Path.PathSeparator) >= 0
				|| name.IndexOf(Path.VolumeSeparatorChar) >= 0)
			{
				// The name supplied to this call is used as a file name which therefore cannot contain any of these characters.
				throw new ArgumentException(Properties.Resources.ERR_INVALID_FILE_CHARACTER, name);
			}

			if (name.StartsWith("_", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException(Properties.Resources.ERR_LIBNAME_CANNOT_BEGIN_UNDERSCORE, name);

			// Text with no '<' in it is taken to be a local file path and is replaced by that
			// file's contents. A missing file throws from StreamReader.
			if (xml.IndexOf('<') < 0)
			{
				StreamReader reader = new StreamReader(xml);
				try
				{
					xml = reader.ReadToEnd();
				}
				finally { reader.Close(); }
			}

			string description = string.Empty;
			if (null != xml)
			{
				// The description comes from the first Description="..." attribute found anywhere
				// in the text, matched ignoring case. The leading space keeps names such as
				// LibDescription=" from matching.
				string libDescriptionPrefix = " Description=\"";
				int libDescriptionStart = xml.IndexOf(libDescriptionPrefix, StringComparison.OrdinalIgnoreCase);
				// A match at index 0 is ignored because of the > 0 test. The same applies to
				// Created=" below.
				if (libDescriptionStart > 0)
				{
					int libDescriptionEnd = xml.IndexOf('\"', libDescriptionStart + libDescriptionPrefix.Length);
					if (libDescriptionEnd > 0)
						description = xml.Substring(libDescriptionStart + libDescriptionPrefix.Length, libDescriptionEnd - (libDescriptionStart + libDescriptionPrefix.Length));
				}
			}

			AFTime createDate = AFTime.Now;
			int createDateStart = xml.IndexOf("Created=\"", StringComparison.OrdinalIgnoreCase);
			if (createDateStart > 0)
			{
				createDateStart += 9;
				int createDateEnd = xml.IndexOf("\"", createDateStart, StringComparison.Ordinal);
				if (createDateEnd > 0)
					createDate = (AFTime)DateTime.Parse(xml.Substring(createDateStart, createDateEnd - createDateStart), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
			}

			bool changes = this.InitEventItems();
			try
			{
				Guid id = AFLibrary.RemoteAddLibrary(this.PISystem, name, description, xml);
				AFCollectionMode options = AFCollectionMode.RaiseEvents;
				this.Load(ref options);
				AFLibrary newLibrary = new AFLibrary(this, id, name, false) as AFLibrary;
				newLibrary.Initialize(description, createDate);
				this.AddItem(newLibrary, options, null);
				return newLibrary;
			}
			finally
			{
				this.RaiseEventItems(changes);
			}
		}
		#endregion

		#region Refresh
		/// <summary>
		/// Refreshes the collection with the latest data from the server.
		/// </summary>
		public void Refresh()
		{
			this.BaseRefresh();
		}

		#endregion

		#region Collection definition
		/// <summary>
		/// Holds the server timestamp from the last list call, so the next load can ask only for
		/// changes made since then.
		/// </summary>
		internal override DateTime LastRemoteUpdateTime { get { return _lastRemoteUpdateTime; } set { _lastRemoteUpdateTime = value; } }
		private DateTime _lastRemoteUpdateTime;

		/// <summary>
		/// Perform the RPC to the server to load the collection.
		/// </summary>
		internal override IAFCollectionPage<AFLibrary> LoadObjects(int page, bool fullReload)
		{
			bool lastRemoteUpdateTimeIsLastUpdateTime;
			DateTime newLastRemoteUpdateTime;
			AFService.dcLibrary[] objects;
			using (AFSerialProxy proxy = this.GetProxy())
			{
				objects = proxy.GetLibraryList(this.ParentObject, LastRemoteUpdateTime, AFSortField.Name, AFSortOrder.Ascending, AFCollection.NotPagedPageSize, out lastRemoteUpdateTimeIsLastUpdateTime, out newLastRemoteUpdateTime);
			}
			LastRemoteUpdateTime = newLastRemoteUpdateTime;
			return this.Load(0, 0, fullReload, lastRemoteUpdateTimeIsLastUpdateTime, false, objects);
		}

		internal static AFLibrary CreateLoadItem(PISystem system, AFCollection parentCollection, AFService.IdcObjectData data, AFService.IdcObjectHeader header, AFCollectionType collType)
		{
			// Reference and user-defined collections reuse the instance already in the system's
			// Libraries, looked up by ID, instead of creating a second object.
			if (collType.IsFlagSet(AFCollectionType.RefCollection) || collType.IsFlagSet(AFCollectionType.UserDefined))
				return system.Libraries[header.UniqueID];
			else
			{
				AFLibrary library = new AFLibrary(parentCollection, header.UniqueID, header.Name, true);
				library.UpdateHeader(data, header);
				return library;
			}
		}

		internal override AFLibrary CreateLoadItem(AFService.IdcObjectData data, AFService.IdcObjectHeader header)
		{
			return AFLibraries.CreateLoadItem(this.PISystem, this, data, header, this.CollectionType);
		}

		/// <summary>
		/// RemoveItem functionality that includes the web service call.
		/// </summary>
		protected override bool RemoveItem(int page, AFLibrary item, int mode)
		{
			if (null == item)
				return false;

			// During load-mode removals only the local entry is dropped. Otherwise, permission is
			// checked and the collection is loaded before the server deletes the library.
			if (!AFCollection.IsInLoadMode(mode))
			{
				item.CheckDeletePermission();
				this.Load(ref mode);
				AFLibrary.RemoteRemoveLibrary(this.PISystem, item.ID, item.Name);
			}

			return base.RemoveItem(page, item, mode);
		}

		/// <summary>
		/// Clears all the item out of the object's list.
		/// </summary>      
		protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
		{
			// Do not clear non-loaded items if in unload. Unload is called on this object when re-sorted.
			// However, once items are cleared without being loaded libraries can not be cleared correctly.
			if (inUnload && !IsLoaded)
				return;

			bool changes = false;
			try
			{
				// A full clear removes each library through RemoveItem with mode 1. It works on a
				// snapshot array because RemoveItem changes the collection while it is being
				// enumerated.
				if (!inUnload)
				{
					changes = this.InitEventItems();
					AFLibrary[] temp = new AFLibrary[this.Count];
					this.CopyTo(temp, 0);
					foreach (AFLibrary library in temp)
						RemoveItem(page, library, 1);
					// One refresh event for the whole system is raised after the removals, on top
					// of the events batched for each item.
					this.PISystem.AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.Library, Guid.Empty, this.PISystem.ID, false);
				}
				else
					base.ClearItems(page, inUnload, keepNewItems);
			}
			finally { this.RaiseEventItems(changes); }
		}
		#endregion
	}
}
