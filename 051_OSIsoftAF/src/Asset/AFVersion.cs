using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
	/// <summary>
	/// Represents a version of a piece of configuration. Every AFElement, AFModel or AFTable has its own version.
	/// </summary>
	[DebuggerDisplay("{VersionID} {ToString()} InstanceID={InstanceID}")]
	public sealed class AFVersion : IComparable, IComparable<AFVersion>
	{
		const double EffectiveDateTolerance = -0.5;       // WI 111098

		#region Constructors

		internal AFVersion(
			AFIdentity identity, AFObject owner, Guid id, Guid versionID, string creator, string modifier, string comment, AFTime effectiveDate, AFTime obsoleteDate, AFTime creationDate, bool hasMultipleVersions
			)
		{
			_identity = identity;
			OwnerAFObject = owner;
			_id = id;
			_versionID = versionID;
			this._creator = creator;
			this._modifier = modifier;
			this._comment = comment;
			this._effectiveDate = effectiveDate;
			this._obsoleteDate = obsoleteDate;
			this.CreationDate = creationDate;
			this._hasMultipleVersions = hasMultipleVersions;
			// Without a PISystem, this version gets its own item, which no version manager holds.
			if (Manager != null)
				_versionItem = Manager.Add(id);
			else
				_versionItem = new AFVersionItem();
		}

		/// <summary>
		/// The dcVersion ParentID becomes the item ID, not the version ID.
		/// </summary>
		internal AFVersion(AFIdentity identity, AFObject owner, dcVersion newVersion) :
			this(identity, owner, newVersion.ParentID, newVersion.VersionID, newVersion.Creator, newVersion.Modifier, newVersion.Comment, newVersion.EffectiveDate, newVersion.ObsoleteDate, newVersion.CreationDate, newVersion.HasMultipleVersions)
		{ }

		#endregion

		#region Utility methods

		internal static AFObject CreateNewOwner(AFObject origItem, AFTime newQueryDate)
		{
			if (origItem == null)
				return null;

			var pi = origItem.PISystem;
			AFObject newItem = null;

			switch (origItem.Identity)
			{
				case AFIdentity.Element:
					{
						var e = origItem as AFElement;
						var element = e.CreateDataObject();
						// Copies the current version info into the data object before the copy is
						// built at newQueryDate.
						e.GetChanges(element, element.Header, null, 0);  // sync version info
						newItem = AFBaseElement.Create<AFElement>(pi, origItem.MyDatabase, null, element, element.BaseElementHeader, newQueryDate, null, false, true);
					}
					break;
				case AFIdentity.Model:
					{
						var m = origItem as AFModel;
						var model = m.CreateDataObject();
						m.GetChanges(model, model.Header, null, 0);  // sync version info
						newItem = AFBaseElement.Create<AFModel>(pi, origItem.MyDatabase, null, model, model.BaseElementHeader, newQueryDate, null, false, true);
					}
					break;
				case AFIdentity.Table:
					{
						var t = origItem as AFTable;
						dcTable table = new dcTable();
						table.Header = new dcTableHeader();
						t.GetChanges(table, table.Header, null, 0);  // sync version info
						newItem = AFTable.Create(pi, origItem.MyDatabase, null, table, table.Header, newQueryDate, null, false, true);
					}
					break;
				// Other identities produce no owner, and a null input gives null.
				default:
					break;
			}

			return newItem;
		}

		internal static AFTime GetQueryDate(AFObject item)
		{
			// With no database or collection, the query date is MaxValue.
			return item?.MyDatabase?.QueryDate ?? AFTime.MaxValue;
		}

		internal static AFTime GetQueryDate(AFCollection coll)
		{
			return coll?.QueryDate ?? AFTime.MaxValue;
		}

		internal static DateTime GetQueryDate(AFTime ineffectiveDate)
		{
			if (ineffectiveDate >= AFTime.MaxValue)
				return DateTime.MaxValue;
			// Half a second before the given instant, so a version whose range ends at the next
			// version's effective date T gets a query date of T − 0.5 s and never resolves to the
			// next version. A MaxValue input maps to DateTime.MaxValue and stays open-ended.
			return ineffectiveDate.UtcTime.AddSeconds(EffectiveDateTolerance); // WI 111098
		}

		#endregion

		#region AF CSV File

		#region Constants

		private const string XML_VERSIONID_COL = "VersionID";
		private const string XML_CREATIONDATE_COL = "CreationDate";
		private const string XML_MODIFYDATE_COL = "ModifyDate";
		private const string XML_MODIFIER_COL = "Modifier";
		private const string XML_COMMENT_COL = "Comment";
		private const string XML_EFFECTIVEDATE_COL = "EffectiveDate";
		private const string XML_OBSOLETEDATE_COL = "ObsoleteDate";
		#endregion Constants

		internal const string CSV_OBJECT_TYPE = "Version";
		internal const string CSV_VERSIONID_COL = "VersionID";
		internal const string CSV_CREATIONDATE_COL = "VersionCreationDate";
		internal const string CSV_MODIFYDATE_COL = "VersionModifyDate";
		internal const string CSV_MODIFIER_COL = "VersionModifier";
		internal const string CSV_COMMENT_COL = "VersionComment";
		internal const string CSV_EFFECTIVEDATE_COL = "VersionEffectiveDate";
		internal const string CSV_OBSOLETEDATE_COL = "VersionObsoleteDate";

		private static StringDictionary _csvColNameDictionary;

		#region CSV Column Management

		internal static AFCsvColumns GetOptionalCsvColumns()
		{
			AFCsvColumns columns = new AFCsvColumns();

			if (columns != null)
			{
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_VERSIONID_COL, Properties.Resources.CSVCOL_DESC_VERSION_ID, typeof(AFVersion), typeof(Guid)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_VERSION_CREATIONDATE, typeof(AFVersion), typeof(AFTime)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_VERSION_MODIFYDATE, typeof(AFVersion), typeof(AFTime)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_MODIFIER_COL, Properties.Resources.CSVCOL_DESC_VERSION_MODIFIER, typeof(AFVersion), typeof(string)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_COMMENT_COL, Properties.Resources.CSVCOL_DESC_VERSION_COMMENT, typeof(AFVersion), typeof(string)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_EFFECTIVEDATE_COL, Properties.Resources.CSVCOL_DESC_VERSION_EFFECTIVEDATE, typeof(AFVersion), typeof(AFTime)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_OBSOLETEDATE_COL, Properties.Resources.CSVCOL_DESC_VERSION_OBSOLETEDATE, typeof(AFVersion), typeof(AFTime)));
			}

			return columns;
		}
		#endregion CSV Column Management

		/// <summary>
		/// Return the dictionary for Object Specific Parameters to Corresponding CSV columns.
		/// </summary>
		private static StringDictionary CsvColumnDictionary
		{
			get
			{
				if (_csvColNameDictionary == null)
				{
					_csvColNameDictionary = new StringDictionary();
					_csvColNameDictionary[XML_VERSIONID_COL] = CSV_VERSIONID_COL;
					_csvColNameDictionary[XML_CREATIONDATE_COL] = CSV_CREATIONDATE_COL;
					_csvColNameDictionary[XML_MODIFYDATE_COL] = CSV_MODIFYDATE_COL;
					_csvColNameDictionary[XML_MODIFIER_COL] = CSV_MODIFIER_COL;
					_csvColNameDictionary[XML_COMMENT_COL] = CSV_COMMENT_COL;
					_csvColNameDictionary[XML_EFFECTIVEDATE_COL] = CSV_EFFECTIVEDATE_COL;
					_csvColNameDictionary[XML_OBSOLETEDATE_COL] = CSV_OBSOLETEDATE_COL;
				}

				return _csvColNameDictionary;
			}
		}
		#endregion AF CSV File

		#region Update Methods

		internal void Update(PISystem system)
		{
			if (system != null)
				system.VersionManager.Add(_id, _versionItem);
		}

		internal void GetVersionInfo(IdcVersionHeader typedHeader)
		{
			typedHeader.VersionID = _versionID;
			typedHeader.Modifier = _modifier;
			typedHeader.Comment = _comment;
			// The header receives UTC times.
			typedHeader.EffectiveDate = _effectiveDate.UtcTime;
			typedHeader.ObsoleteDate = _obsoleteDate.UtcTime;
		}

		internal void UpdateVersionID(Guid newVersionID)
		{
			// An empty ID never overwrites the current one.
			if (newVersionID == Guid.Empty)
				return;

			if (AFETWTrace.IsCacheEnabled && _versionID != newVersionID)
				AFETWTrace.Write(NonTranslatable.ETW_OVERRIDE_VERSIONID, _versionID, OwnerAFObject, newVersionID);

			_versionID = newVersionID; // set the version ID on the database back to the Primary version ID so any Save actions will have good data
		}

		internal void UpdateVersionInfo(IdcVersionHeader typedHeader)
		{
			// Database.GetObjectHeader returns null during server-client version import
			if (typedHeader == null)
				return;

			UpdateVersionID(typedHeader.VersionID);
			// The item ID is overwritten too, not only the version fields.
			_id = typedHeader.UniqueID;
			_creator = typedHeader.Creator;
			_modifier = typedHeader.Modifier;
			_comment = typedHeader.Comment;
			_effectiveDate = typedHeader.EffectiveDate;
			_obsoleteDate = typedHeader.ObsoleteDate;
			CreationDate = typedHeader.CreationDate;
			_hasMultipleVersions = typedHeader.HasMultipleVersions;
		}

		/// <summary>
		/// Only versions already loaded get the update; an unloaded list is skipped.
		/// </summary>
		internal void UpdateSecurityInfoAllVersions(AFSecurityRights securityRights, long securityId, string securityDescriptor, bool isSDDLFormat)
		{
			if (_versionItem != null && _versionItem.Versions != null)
			{
				foreach (var version in _versionItem.Versions)
				{
					AFObject parent = version.Owner as AFObject;
					if (parent?.AFSecurity != null)
						parent.AFSecurity.UpdateSecurityInfo(securityRights, securityId, securityDescriptor, isSDDLFormat, -1);
				}
			}
		}

		#endregion

		#region IComparable Members

		/// <inheritdoc />
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;

			// Any runtime type other than AFVersion throws rather than comparing.
			if (this.GetType() != obj.GetType())
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), this.GetType()), nameof(obj));

			return ((IComparable<AFVersion>)this).CompareTo((AFVersion)obj);
		}
		#endregion

		#region IComparable<AFVersion> Members

		int IComparable<AFVersion>.CompareTo(AFVersion other)
		{
			if (other == null)
				return 1;

			// Ordered by effective date, then by revision number on ties.
			int result = this.EffectiveDate.CompareTo(other.EffectiveDate);
			if (result != 0)
				return result;

			return this.RevisionNumber.CompareTo(other.RevisionNumber);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Version identification
		/// </summary>
		public Guid VersionID => _versionID;

		/// <summary>
		/// Version owner
		/// </summary>
		public IAFVersionable Owner => ResolvedOwner as IAFVersionable;

		/// <summary>
		/// The name of the person who created the versioned item.
		/// </summary>
		public string Creator => AFObject.NonNullString(_creator);

		/// <summary>
		/// The name of the person who last modified the versioned item.
		/// </summary>
		public string Modifier
		{
			get { return AFObject.NonNullString(_modifier); }
			internal set { this._modifier = value; }
		}

		/// <summary>
		/// The comment associated with this version.
		/// </summary>
		public string Comment
		{
			get { return AFObject.NonNullString(_comment); }
			set
			{
				// Nothing happens when the value is unchanged or the owner cannot be resolved.
				if (Comment != value && ResolvedOwner != null)
				{
					// Comments are limited to 1000 characters.
					ResolvedOwner.ValidateString(XML_COMMENT_COL, value, 1000, true);
					bool prevInit = OwnerAFObject.InitEventItems();
					try
					{
						// The owner is checked out before the field changes.
						ResolvedOwner.AutoCheckOut(null, false, true, true, true);
						_comment = value;
					}
					finally
					{
						OwnerAFObject.RaiseEventItems(prevInit);
					}
				}
			}
		}

		/// <summary>
		/// The date and time when this version became effective.
		/// </summary>
		public AFTime EffectiveDate
		{
			get { return _effectiveDate; }
			internal set
			{
				ValidateEffectiveDate(value);
				_effectiveDate = value;
			}
		}

		/// <summary>
		/// The date and time when this version ceased to be effective.
		/// </summary>
		public AFTime ObsoleteDate => _obsoleteDate;

		/// <summary>
		/// The creation date of the parent item.
		/// </summary>
		public AFTime CreationDate
		{
			// These dates and the revision number live on the owner's transactable and are shared
			// with it. Without one, reads give MinValue or 0 and writes are ignored.
			get { return OwnerAFObject.AFTransactable?.CreationDate ?? AFTime.MinValue; }
			private set
			{
				if (OwnerAFObject.AFTransactable != null)
					OwnerAFObject.AFTransactable.CreationDate = value;
			}
		}

		/// <summary>
		/// The modification date of the parent item.
		/// </summary>
		public AFTime ModifyDate
		{
			get { return OwnerAFObject.AFTransactable?.ModifyDate ?? AFTime.MinValue; }
			private set
			{
				if (OwnerAFObject.AFTransactable != null)
					OwnerAFObject.AFTransactable.ModifyDate = value;
			}
		}

		/// <summary>
		/// The revision number of the versioned item.
		/// </summary>
		public int RevisionNumber
		{
			get { return OwnerAFObject.AFTransactable == null ? 0 : OwnerAFObject.AFTransactable.RevisionNumber; }
			private set
			{
				if (OwnerAFObject.AFTransactable != null)
					OwnerAFObject.AFTransactable.RevisionNumber = value;
			}
		}

		/// <summary>
		/// If true, the versioned item has multiple versions.
		/// </summary>
		public bool HasMultipleVersions
		{
			get
			{
				// Once the list is loaded, the count decides. Before that, the flag from the
				// header decides.
				if (_versionItem.Versions != null)
					return _versionItem.Versions.Count > 1;

				return _hasMultipleVersions;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Changes the effective date of this version.
		/// </summary>
		/// <param name="effectiveDate">The new effective date.</param>
		public void SetEffectiveDate(object effectiveDate)
		{
			PISystem.CheckFeatureSupported(ResolvedOwner, PISystemFeatures.Versioning, true);

			// Relative input resolves against the owner's query date.
			AFTime newEffectiveDate = AFTime.ResolveTime(effectiveDate, QueryDate);

			if (newEffectiveDate != this.EffectiveDate)
			{
				// The new date must stay below this version's obsolete date and strictly between
				// the previous and next versions' effective dates.
				if (newEffectiveDate >= this.ObsoleteDate)
					throw new ArgumentOutOfRangeException(nameof(effectiveDate), newEffectiveDate.LocalTime,
						AFSupport.FormatString(Properties.Resources.ERR_INVALID_NEW_EFFECTIVEDATE, this.ObsoleteDate.LocalTime));

				// Check for overlap with other versions
				AFVersion prevVersion = this.PreviousVersion();
				AFVersion nextVersion = this.NextVersion();
				if ((prevVersion != null && prevVersion.EffectiveDate >= newEffectiveDate)
					|| (nextVersion != null && nextVersion.EffectiveDate <= newEffectiveDate))
				{
					DateTime prevEffectiveDate = (prevVersion == null) ? DateTime.MinValue : prevVersion.EffectiveDate.LocalTime;
					DateTime nextEffectiveDate = (nextVersion == null) ? DateTime.MaxValue : nextVersion.EffectiveDate.LocalTime;
					throw new ArgumentOutOfRangeException(nameof(effectiveDate), newEffectiveDate.LocalTime,
						AFSupport.FormatString(Properties.Resources.ERR_INVALID_EFFECTIVEDATE_RANGE, prevEffectiveDate, nextEffectiveDate));
				}

				bool prevInit = false;

				try
				{
					var trans = ResolvedOwner.AFTransactable;
					lock (trans)
					{
						prevInit = OwnerAFObject.InitEventItems();
						ResolvedOwner.AutoCheckOut(null, false, false, true, true); // this.IsDirty = true

						var oldEffectiveDate = this.EffectiveDate;
						_effectiveDate = newEffectiveDate;

						// A saved owner is checked in immediately. The effective date change is
						// not left pending as a checkout.
						if (!trans.IsNew)
						{
							IAFTransactable checkin = ResolvedOwner as IAFTransactable;
							trans.SetDirtyFlag(false); // Checkin requires IsDirty to be false.
							checkin.CheckIn();
							trans.AddChangedEvent(AFChangeAction.Change);  // SetEffectiveDate caused a Save
						}

						ResolvedOwner.AddChangedEvent(AFChangeAction.VersionChange);

						// If current query date >= new effective date clear the IsNew flag. Otherwise the object becomes "deleted"
						bool removeNew = this.Database != null && newEffectiveDate >= GetQueryDate(OwnerAFObject);
						// removeNew holds when the new effective date is at or after the owner's
						// query date, so the owner is no longer in effect at that date. It is then
						// checked in and marked deleted at the end.
						if (removeNew && trans.IsNew)
						{
							IAFTransactable checkin = ResolvedOwner as IAFTransactable;
							trans.SetDirtyFlag(false); // Checkin requires IsDirty to be false.
							checkin.CheckIn();
							trans.AddChangedEvent(AFChangeAction.Change); // It's actually new but passing Add will cause re-sync
						}

						// Moving later removes the owner from the cache over [old, new). Moving
						// earlier extends its coverage over [new, old).
						if (newEffectiveDate > oldEffectiveDate)
						{
							RemoveObject(ResolvedOwner, oldEffectiveDate, newEffectiveDate, false);
						}
						else
						{
							UpdateVersionableObject(ResolvedOwner, newEffectiveDate, oldEffectiveDate);
						}

						if (removeNew)
							ResolvedOwner.IsDeleted = true;
					}

					if (AFETWTrace.IsCacheEnabled)
						this.PISystem.Manager.DumpAllTables(true);
				}
				finally
				{
					// Paired with InitEventItems, so queued events are raised even when a step
					// throws.
					OwnerAFObject.RaiseEventItems(prevInit);
				}
			}
		}

		/// <summary>
		/// Changes the obsolete date of this version.
		/// </summary>
		/// <param name="obsoleteDate">The new obsolete date.</param>
		public void SetObsoleteDate(object obsoleteDate)
		{
			PISystem.CheckFeatureSupported(ResolvedOwner, PISystemFeatures.Versioning, true);

			AFTime newObsoleteDate = AFTime.ResolveTime(obsoleteDate, QueryDate);

			if (newObsoleteDate != this.ObsoleteDate)
			{
				// The obsolete date must stay after the effective date.
				if (newObsoleteDate <= this.EffectiveDate)
					throw new ArgumentOutOfRangeException(nameof(obsoleteDate), newObsoleteDate.LocalTime,
						AFSupport.FormatString(Properties.Resources.ERR_INVALID_NEW_OBSOLETEDATE, this.EffectiveDate.LocalTime));

				// If newObsoleteDate < nextVersion.EffectiveDate nothing will change
				bool prevInit = false;

				try
				{
					IAFTransactable checkin = ResolvedOwner as IAFTransactable;
					var trans = ResolvedOwner.AFTransactable;
					lock (trans)
					{
						prevInit = OwnerAFObject.InitEventItems();
						ResolvedOwner.AutoCheckOut(null, false, false, true, true); // this.IsDirty = true

						var oldObsoleteDate = this.ObsoleteDate;
						_obsoleteDate = newObsoleteDate;

						if (!trans.IsNew)
						{
							trans.SetDirtyFlag(false); // Checkin requires IsDirty to be false.
							checkin.CheckIn();
							trans.AddChangedEvent(AFChangeAction.Change); // Item no longer IsDirty
						}

						ResolvedOwner.AddChangedEvent(AFChangeAction.VersionChange); // unphased version change

						// Only shrinking the range changes the cache: [new, old) is removed. A
						// later obsolete date is stored and reported as a version change only.
						if (newObsoleteDate < oldObsoleteDate)
						{
							// If obsolete date is <= the active QueryDate clear the IsNew flag
							bool removeNew = this.Database != null && newObsoleteDate <= GetQueryDate(OwnerAFObject);
							// A shrunken range ending at or before the owner's query date means
							// the owner no longer exists at that date, so it is checked in and
							// marked deleted.
							if (removeNew && trans.IsNew)
							{
								trans.SetDirtyFlag(false); // Checkin requires IsDirty to be false.
								checkin.CheckIn();
								trans.AddChangedEvent(AFChangeAction.Change); // It's actually new but passing Add will cause re-sync
							}

							RemoveObject(ResolvedOwner, newObsoleteDate, oldObsoleteDate, true);

							if (removeNew)
								ResolvedOwner.IsDeleted = true;
						}
					}

					if (AFETWTrace.IsCacheEnabled)
						this.PISystem.Manager.DumpAllTables(true);
				}
				finally
				{
					OwnerAFObject.RaiseEventItems(prevInit);
				}
			}
		}

		/// <summary>
		/// Creates a new version of this piece of configuration.
		/// </summary>
		/// <param name="comment">The comment for the new version.</param>
		/// <param name="effectiveDate">The effective date for the new version.</param>
		/// <returns>The new version of this piece of configuration.</returns>
		public IAFVersionable Create(object effectiveDate, string comment)
		{
			PISystem.CheckFeatureSupported(ResolvedOwner, PISystemFeatures.Versioning, true);

			ResolvedOwner?.ValidateString("comment", comment, 1000, true);
			// A version can only be created from a saved owner.
			if (OwnerAFObject.AFTransactable != null && OwnerAFObject.AFTransactable.IsNew)
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_NEW_OBJECT_NOT_SAVED, OwnerAFObject.FriendlyName(true, false)));

			// Resolved against MaxValue, unlike SetEffectiveDate, which resolves against the
			// owner's query date.
			AFTime newEffectiveDate = AFTime.ResolveTime(effectiveDate, AFTime.MaxValue);
			ValidateEffectiveDate(newEffectiveDate);

			AFTime origQueryDate = QueryDate;

			// Find nextVersion in case there is one so the new version has matching obsolete date
			var prevVersion = FindVersion(effectiveDate, AFQueryMode.After);
			// FindVersion with After yields the nearest version starting later, so it bounds the
			// new version's obsolete date. With none, the new version stays open-ended at
			// MaxValue.
			var obsoleteDate = GetNextQueryDate(prevVersion, newEffectiveDate, AFTime.MaxValue);

			bool prevInit = false;

			try
			{
				AFVersion.UpdateVersionItem updateItem = null;
				IAFVersionable newVersion = null;

				var trans = ResolvedOwner.AFTransactable;
				lock (trans)
				{
					prevInit = OwnerAFObject.InitEventItems();
					// this.IsDirty = true. IsDirty+IsNew both true causes server CreateNewVersion to delete current new object.
					// So, below always clears IsNew first with RevisionNumber = 0
					ResolvedOwner.AutoCheckOut(null, false, false, true, true);  // Create Version flushes object out of queue so loaded must be set true
					// Loaded before the server call, because the list is updated in place
					// afterwards.
					LoadVersions();

					AFProcessChangesList pl = new AFProcessChangesList(PISystem, AFProcessChangesList.ProcessMode.CheckIn);
					PISystem.SwitchToPrimary();
					pl.Add(OwnerAFObject);
					pl.RemoveIfExists(OwnerAFObject);  // CreateNewVersion will Checkin this object on the server
					// Syncs IsNew and RevisionNumber with the server before RemoteCreateVersion,
					// which checks the object in on the server side.
					pl.ProcessList(AFProcessChangesList.ProcessMode.None); // change object .IsNew and .RevisionNumber to match server values

					newVersion = ResolvedOwner.RemoteCreateVersion(_versionID, newEffectiveDate, comment, obsoleteDate);

					AFVersion originalVersion = null;
					int originalVersionInsertIndex = -1;

					if (newVersion is not null)
					{
						// Captured here and applied after the lock, once IsNew is cleared.
						updateItem = new UpdateVersionItem(newVersion as AFObject, newEffectiveDate, obsoleteDate);

						trans.AddChangedEvent(AFChangeAction.VersionChange);

						// Create does a Replace. Original version still exists, sync with server but raise no update version change event on it
						for (int i = 0; i < _versionItem.Versions.Count; i++)
						{
							// Insert before the first version that starts at or before the new
							// one, keeping the list newest first. The displaced original then sits
							// at i + 1.
							if (_versionItem.Versions[i].EffectiveDate <= newEffectiveDate)
							{
								originalVersion = _versionItem.Versions[i];
								_versionItem.Versions.Insert(i, newVersion.Version);
								originalVersionInsertIndex = i + 1;
								break;
							}
						}

						// No older version exists, so the new version is the oldest and goes at
						// the end.
						if (originalVersion is null)
							_versionItem.Versions.Add(newVersion.Version);
					}

					// reload the new version
					ResolvedOwner.ReloadParents(false, null);
					if (ResolvedOwner is AFElement element)
					{
						this.PISystem.Manager.Elements.ResetParentOfChildren(element);
						element.ResetCollectionParent();
					}

					if (originalVersion is not null)
					{
						// The original now ends half a second before the new version starts,
						// bounded by its own effective and obsolete dates.
						var newQueryDate = GetNextQueryDate(newVersion.Version, originalVersion.EffectiveDate, originalVersion.ObsoleteDate);
						if (newQueryDate != originalVersion.QueryDate)
						{
							var replaced = FindObject(newQueryDate, ResolvedOwner.ID);
							// Only when the cache has no object at the new query date carrying the
							// original version ID is the original re-dated and re-registered.
							// Otherwise the cached object's version replaces the list entry.
							if (replaced is null || replaced.AFVersion is null || replaced.AFVersion.VersionID != originalVersion.VersionID)
							{
								switch (_identity)
								{
									case AFIdentity.Element:
									case AFIdentity.Model:
										lock (this.PISystem.Manager.Elements.SyncObject)
										{
											originalVersion.SetQueryDate(newQueryDate);
											this.PISystem.Manager.Elements.AddObject(originalVersion.ResolvedOwner as AFElement, true, true);
										}
										break;
									case AFIdentity.Table:
										lock (this.PISystem.Manager.Elements.SyncObject)
										{
											originalVersion.SetQueryDate(newQueryDate);
											this.PISystem.Manager.Tables.AddObject(originalVersion.ResolvedOwner as AFTable, true, true);
										}
										break;
								}
							}
							else
							{
								if (AFETWTrace.IsCacheEnabled)
									AFETWTrace.Write(
										NonTranslatable.ETW_REPLACED_PREV_VERSION,
										originalVersionInsertIndex,
										AFETWTrace.Format(originalVersion),
										AFETWTrace.Format(replaced.AFVersion));

								originalVersion = replaced.AFVersion;
								_versionItem.Versions[originalVersionInsertIndex] = originalVersion;
							}
						}
					}

					if (AFETWTrace.IsCacheEnabled)
					{
						AFETWTrace.WriteVersions(_versionItem, NonTranslatable.ETW_AFTER_CREATE_VERSIONS,
							AFETWTrace.Format(originalVersion));
						this.PISystem.Manager.DumpAllTables(true);
					}
				}
				// Mark IsNew to FALSE only after everything is set
				if (ResolvedOwner.IsDeleted)
				{
					//occurs when a Database Design Mode version is updated and a new composite revision.
					trans.ClearCheckOutInfo(true);   // performs IsDirty = false
				}
				else
					ResolvedOwner.AfterUndoCheckOut(false, true, false, null);

				if (ResolvedOwner.MyDatabase != null)
					ResolvedOwner.MyDatabase.UpdateCheckOutInfo(AFDatabase.UpdateAction.CheckIn);

				// Make sure this is done after IsNew is marked false so it gets picked up as a root
				if (updateItem != null)
					UpdateVersionableObject(updateItem.NewObject, updateItem.StartTime, updateItem.EndTime, true);

				if (AFETWTrace.IsCacheEnabled)
					this.PISystem.Manager.DumpAllTables(true);

				// If the caller's query date falls inside the new version's range, return the
				// cached object as seen at that date rather than the one created at the new
				// version's query date.
				if (newVersion is not null && origQueryDate != newVersion.QueryDate && (newEffectiveDate <= origQueryDate) && (origQueryDate <= obsoleteDate))
				{
					AFObject updatedItem = FindObject(origQueryDate, _id);
					if (updatedItem != null)
						newVersion = updatedItem as IAFVersionable;
				}
				return newVersion;
			}
			finally
			{
				OwnerAFObject.RaiseEventItems(prevInit);
			}
		}

		/// <summary>
		/// Deletes this version.
		/// </summary>
		public void Delete()
		{
			PISystem.CheckFeatureSupported(ResolvedOwner, PISystemFeatures.Versioning, true);

			// Note: Don't mark the item Deleted here since we might need to recreate it
			bool prevInit = false;
			try
			{
				var trans = ResolvedOwner.AFTransactable;
				lock (trans)
				{
					prevInit = OwnerAFObject.InitEventItems();
					ResolvedOwner.CheckDeletePermission();
					ResolvedOwner.AutoCheckOut(null, false, false, true, true); // this.IsDirty = true

					// Captured before the server delete, while this version is still in the list.
					AFVersion prevVersion = PreviousVersion();
					AFVersion nextVersion = NextVersion();

					// An unsaved owner has nothing on the server, so it is discarded locally.
					if (trans.IsNew)
					{
						ResolvedOwner.DeleteNewObject(AFCollectionMode.Full | AFCollectionMode.RaiseEvents | AFCollectionMode.Loaded);
					}
					else
					{
						bool success;
						using (var serialProxy = PISystem.GetProxy())
						{
							success = serialProxy.DeleteVersion(_identity, _id, OwnerAFObject.MyName, VersionID);
						}

						// On failure nothing local changes beyond the checkout taken above.
						if (success)
						{
							// The removed range runs from this version's start to half a second
							// before the next version, or to MaxValue.
							var newObsoleteDate = GetNextQueryDate(nextVersion, EffectiveDate, AFTime.MaxValue);
							RemoveObject(ResolvedOwner, this.EffectiveDate, newObsoleteDate, true);

							// If there is a previous version update its obsolete date
							if (prevVersion != null)
							{
								// Read before SetQueryDate, since the old value is the start of
								// the range to update.
								var oldObsoleteDate = prevVersion.QueryDate;

								// The previous version now extends up to the next version, or
								// stays open-ended if none.
								AFTime newQueryDate = GetNextQueryDate(nextVersion, prevVersion.EffectiveDate, AFTime.MaxValue);

								switch (_identity)
								{
									case AFIdentity.Element:
									case AFIdentity.Model:
										lock (this.PISystem.Manager.Elements.SyncObject)
										{
											prevVersion.SetQueryDate(newQueryDate);
											UpdateVersionableObject(prevVersion.OwnerAFObject, oldObsoleteDate, newQueryDate);
										}
										break;
									case AFIdentity.Table:
										lock (this.PISystem.Manager.Elements.SyncObject)
										{
											prevVersion.SetQueryDate(newQueryDate);
											UpdateVersionableObject(prevVersion.OwnerAFObject, oldObsoleteDate, newQueryDate);
										}
										break;
									default:
										break;
								}
							}

							ResolvedOwner.ReloadParents(false, null);
							// Marked deleted only after the server confirmed the delete.
							ResolvedOwner.IsDeleted = true;
							ResolvedOwner.AddChangedEvent(AFChangeAction.VersionChange);
							ResolvedOwner.AddChangedEvent(AFChangeAction.Delete);
							// Remove matches by VersionID through Equals.
							if (_versionItem.Versions != null)
								_versionItem.Versions.Remove(this);
							_versionItem.LastUpdate.Reset();
							trans.ClearCheckOutInfo(true);
						}
					}
				}

				if (AFETWTrace.IsCacheEnabled)
					this.PISystem?.Manager.DumpAllTables(true);
			}
			finally
			{
				OwnerAFObject.RaiseEventItems(prevInit);
			}
		}

		/// <summary>
		/// Returns the latest version of this piece of configuration.
		/// </summary>
		/// <returns>The latest version of this piece of configuration.</returns>
		public AFVersion LatestVersion()
		{
			// A single version is its own latest, with no load.
			if (!this.HasMultipleVersions)
				return this;

			this.LoadVersions();
			if (_versionItem.Versions.Count == 0)
				return this;

			// The versions list is kept newest first, by descending effective date. This method,
			// PreviousVersion, NextVersion, FindVersion and the insert in Create all rely on that
			// order.
			return _versionItem.Versions[0];
		}

		/// <summary>
		/// Returns the version of this piece of configuration which follows the given effective date
		/// </summary>
		/// <returns>The newer version of this piece of configuration</returns>
		public AFVersion NextVersion()
		{
			if (!this.HasMultipleVersions)
				return null;

			this.LoadVersions();

			bool foundObject = false;
			// Scans from the oldest end and returns the entry just before this one, which is
			// newer. Returns null if this version is not in the list.
			for (int i = _versionItem.Versions.Count - 1; i >= 0; i--)
			{
				if (foundObject)
					return _versionItem.Versions[i];
				else
					foundObject = (_versionItem.Versions[i].VersionID == this.VersionID);
			}

			return null;
		}

		/// <summary>
		/// Returns the version of this piece of configuration which precedes the given effective date
		/// </summary>
		/// <returns>The previous version of this piece of configuration</returns>
		public AFVersion PreviousVersion()
		{
			if (!HasMultipleVersions)
				return null;

			LoadVersions();

			bool foundObject = false;
			// Returns the entry just after this one, which is older.
			for (int i = 0; i < _versionItem.Versions.Count; i++)
			{
				if (foundObject)
					return _versionItem.Versions[i];
				else
					foundObject = (_versionItem.Versions[i].VersionID == VersionID);
			}

			return null;
		}

		/// <summary>
		/// Returns the version of this piece of configuration for a given query date.
		/// </summary>
		/// <param name="queryDate">The query date for which to find the object</param>
		/// <param name="queryMode">The query mode</param>
		/// <returns>The version of this piece of configuration valid at the given the query date.</returns>
		public AFVersion FindVersion(object queryDate, AFQueryMode queryMode)
		{
			// None is rejected. Without versioning support, this version is returned for any date.
			if (queryMode == AFQueryMode.None)
				throw new ArgumentException(Properties.Resources.ERR_AFQUERYMODE_NONE, nameof(queryMode));

			if (!this.PISystem.Supports(PISystemFeatures.Versioning))
				return this;

			AFTime time = AFTime.ResolveQueryDate(queryDate);

			this.LoadVersions();

			switch (queryMode)
			{
				// Example: versions effective T1 > T2 > T3. AtOrBefore(t) with T2 ≤ t < T1 returns
				// T2, and a t before T3 returns null.
				case AFQueryMode.AtOrBefore:
					for (int i = 0; i < _versionItem.Versions.Count; ++i)
						if (_versionItem.Versions[i].EffectiveDate <= time)
							return _versionItem.Versions[i];
					break;
				case AFQueryMode.Before:
					for (int i = 0; i < _versionItem.Versions.Count; ++i)
						if (_versionItem.Versions[i].EffectiveDate < time)
							return _versionItem.Versions[i];
					break;
				case AFQueryMode.AtOrAfter:
					for (int i = _versionItem.Versions.Count - 1; i >= 0; --i)
						if (_versionItem.Versions[i].EffectiveDate >= time)
							return _versionItem.Versions[i];
					break;
				case AFQueryMode.After:
					for (int i = _versionItem.Versions.Count - 1; i >= 0; --i)
						if (_versionItem.Versions[i].EffectiveDate > time)
							return _versionItem.Versions[i];
					break;
				default:
					break;
			}

			return null;
		}

		/// <summary>
		/// Get the versions of this piece of configuration.
		/// </summary>
		/// <returns>All of the versions of a piece of configuration.</returns>
		public IList<AFVersion> FindVersions()
		{
			LoadVersions();
			// A read-only wrapper over the live list, so later loads and edits show through it.
			return _versionItem.Versions.AsReadOnly();
		}

		/// <summary>
		/// Returns a list of children elements ordered by the given sorting field and order and starting at startIndex. This method is only valid for versioned elements.
		/// </summary>
		/// <param name="sortField">Specifies the field on which to sort.</param>
		/// <param name="sortOrder">Specifies the sort order - ascending or descending.</param>
		/// <param name="startIndex">The zero-based starting index of the piece of configuration to return.</param>
		/// <param name="maxCount">The maximum number of pieces of configuration to return.</param>
		/// <param name="totalCount">Total number of children.</param>
		/// <returns>A list of child elements.</returns>
		public IList GetChildren(AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
		{
			return this.GetChildrenImpl(sortField, sortOrder, null, startIndex, maxCount, true, out totalCount);
		}

		/// <summary>
		/// Returns a list of children elements ordered by the given sorting field and order, starting at startName. This method is only valid for versioned elements.
		/// </summary>
		/// <param name="sortField">Specifies the field on which to sort.</param>
		/// <param name="sortOrder">Specifies the sort order - ascending or descending.</param>
		/// <param name="startName">A string indicating the name of the item with which to start paging</param>
		/// <param name="maxCount">The maximum number of objects to return.</param>
		/// <param name="returnTotalCount">If true, return the total number of children.</param>
		/// <param name="totalCount">Total number of children.</param>
		/// <returns>A list of child elements.</returns>
		internal IList GetChildrenImpl(AFSortField sortField, AFSortOrder sortOrder, string startName, int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
		{
			// maxCount must be positive. startIndex is only asserted, in debug builds.
			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			Debug.Assert(startIndex >= 0, "GetChildren(): startIndex must be non-negative.");

			// Non-element owners, or no PISystem, return null with a count of 0.
			if (!(ResolvedOwner is AFElement) || this.PISystem == null)
			{
				totalCount = 0;
				return null;
			}

			dcElementHeader[] headers;
			using (var serialProxy = PISystem.GetProxy())
			{
				headers = serialProxy.GetElementList(dcElementCollections.FullChildrenByElement, OwnerAFObject, null, QueryDate, DateTime.MinValue, startName, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out _, out _, out totalCount);
			}
			return new AFCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.Versioned | AFCollectionType.FullyLoaded, OwnerAFObject, headers);
		}

		/// <summary>
		/// Returns a list of parent elements ordered by the given sorting field and order and starting at startIndex.  This method is only valid for versioned elements.
		/// </summary>
		/// <param name="sortField">Specifies the field on which to sort.</param>
		/// <param name="sortOrder">Specifies the sort order - ascending or descending.</param>
		/// <param name="startIndex">The zero-based starting index of the piece of configuration to return.</param>
		/// <param name="maxCount">The maximum number of pieces of configuration to return.</param>
		/// <param name="totalCount">Total number of parents.</param>
		/// <returns>A list of parent elements.</returns>
		public IList GetParents(AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
		{
			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			Debug.Assert(startIndex >= 0, "GetParents(): startIndex must be non-negative.");

			if (!(ResolvedOwner is AFElement element))
			{
				totalCount = 0;
				return null;
			}

			// An unsaved element has no parents on the server, so the element's own list is used.
			if (element.IsNew)
			{
				return element.GetParents(sortField, sortOrder, startIndex, maxCount, out totalCount);
			}

			dcElementHeader[] headers;
			using (var serialProxy = PISystem.GetProxy())
			{
				headers = serialProxy.GetElementList(dcElementCollections.ParentsByElement, OwnerAFObject, null, QueryDate, DateTime.MinValue, null, startIndex, sortField, sortOrder, maxCount, true, out _, out _, out totalCount);
			}
			return new AFCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.Versioned | AFCollectionType.FullyLoaded, OwnerAFObject, headers);
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return AFSupport.FormatString(Properties.Resources.FMT_Version, this.EffectiveDate, this.RevisionNumber);
		}

		#endregion

		#region operator overloading

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if ((object)this == obj)
				return true;

			AFVersion afVersion = obj as AFVersion;
			if ((object)afVersion == null)
				return false;

			// Equality is by VersionID only, while the hash also mixes in the owner.
			return this.VersionID == afVersion.VersionID;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return AFSupport.CombineHashCodes(this.Owner.GetHashCode(), this.VersionID.GetHashCode());
		}

		/// <inheritdoc />
		public static bool operator ==(AFVersion lhs, AFVersion rhs)
		{
			// Null sorts before any version, matching CompareTo(null) returning 1.
			if (lhs is null)
				return rhs is null;
			return lhs.Equals(rhs);
		}

		/// <inheritdoc />
		public static bool operator !=(AFVersion lhs, AFVersion rhs)
		{
			if (lhs is null)
				return rhs is not null;
			return !lhs.Equals(rhs);
		}

		/// <inheritdoc />
		public static bool operator <(AFVersion lhs, AFVersion rhs)
		{
			if (lhs is null)
				return rhs is not null;
			return lhs.CompareTo(rhs) < 0;
		}

		/// <inheritdoc />
		public static bool operator <=(AFVersion lhs, AFVersion rhs)
		{
			// Null is at or below everything, including null.
			if (lhs is null)
				return true;
			return lhs.CompareTo(rhs) <= 0;
		}

		/// <inheritdoc />
		public static bool operator >(AFVersion lhs, AFVersion rhs)
		{
			if (lhs is null)
				return false;
			return lhs.CompareTo(rhs) > 0;
		}

		/// <inheritdoc />
		public static bool operator >=(AFVersion lhs, AFVersion rhs)
		{
			// Null is at or above only null.
			if (lhs is null)
				return rhs is null;
			return lhs.CompareTo(rhs) >= 0;
		}

		#endregion

		#region Hidden Members

		[Browsable(false)]
		[Obsolete("Replace with paged GetChildren method that accepts a startIndex and maxCount.")]
		public IList Children
		{
			get
			{
				int totalCount;
				// Unpaged: int.MaxValue items and no total count.
				return GetChildrenImpl(AFSortField.Name, AFSortOrder.Ascending, null, 0, int.MaxValue, false, out totalCount);
			}
		}

		#endregion

		#region Private Members

		AFVersionManager Manager
		{
			[DebuggerStepThrough]
			get
			{
				if (this.PISystem == null)
					return null;
				return this.PISystem.VersionManager;
			}
		}

		PISystem PISystem
		{
			[DebuggerStepThrough]
			get { return OwnerAFObject.PISystem; }
		}

		AFDatabase Database
		{
			[DebuggerStepThrough]
			get { return OwnerAFObject.MyDatabase; }
		}

		/// <summary>
		/// The AFObject to which this version belongs. Temporarily the AFDatabase of the system upon which the value is currently stored.
		/// </summary>
		internal AFObject OwnerAFObject { get; private set; }

		AFObject ResolvedOwner
		{
			get
			{
				// The first access to a placeholder owner replaces it with the item fetched from
				// the server. Any member using ResolvedOwner can therefore cause a server call.
				if (OwnerAFObject is AFDatabase) // A nonversionable type; ex AFAttributeTrait
					OwnerAFObject = CreateVersionableObject();

				return OwnerAFObject;
			}
		}

		/// <summary>
		/// True without loading when there is only one version.
		/// </summary>
		internal bool IsLatestVersion => !this.HasMultipleVersions || this.Equals(this.LatestVersion());

		void SetDirty()
		{
			ResolvedOwner.SetDirty(null, true, true);
		}

		AFObject FindObject(AFTime queryDate, Guid id)
		{
			switch (_identity)
			{
				case AFIdentity.Element:
				case AFIdentity.Model:
					return this.PISystem.Manager.Elements.FindObject(queryDate, id, true);
				case AFIdentity.Table:
					return this.PISystem.Manager.Tables.FindObject(queryDate, id, true);
				default:
					return null;
			}
		}

		void RemoveObject(AFObject item, AFTime startTime, AFTime endTime, bool raiseVersionChangeEvent)
		{
			switch (_identity)
			{
				case AFIdentity.Element:
				case AFIdentity.Model:
					this.PISystem.Manager.Elements.RemoveObject(item as AFElement, startTime, endTime, raiseVersionChangeEvent, true);
					break;
				case AFIdentity.Table:
					this.PISystem.Manager.Tables.RemoveObject(item as AFTable, startTime, endTime, raiseVersionChangeEvent, true);
					break;
				default:
					break;
			}
		}

		void UpdateVersionableObject(AFObject item, AFTime startTime, AFTime endTime, bool force = false)
		{
			switch (_identity)
			{
				case AFIdentity.Element:
				case AFIdentity.Model:
					this.PISystem.Manager.Elements.UpdateVersionableObject(item as AFElement, startTime, endTime, force, true);
					break;
				case AFIdentity.Table:
					this.PISystem.Manager.Tables.UpdateVersionableObject(item as AFTable, startTime, endTime, force, true);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Clears checkout info on every loaded version; otherwise only on this owner.
		/// </summary>
		internal void ClearCheckOutInfo()
		{
			// If item has multiple versions clear all of them otherwise just the active item
			if (this._versionItem.Versions != null)
			{
				foreach (var version in _versionItem.Versions)
				{
					if (version.OwnerAFObject.AFTransactable != null)
						version.OwnerAFObject.AFTransactable.ClearCheckOutInfo(true);
				}
			}
			else
			{
				if (this.ResolvedOwner.AFTransactable != null)
					this.ResolvedOwner.AFTransactable.ClearCheckOutInfo(true);
			}
		}

		internal bool LoadIfNeeded()
		{
			if (OwnerAFObject is AFElement element)
				return element.LoadIfNeeded();
			else if (OwnerAFObject is AFTable table)
				return table.LoadIfNeeded();
			return false;
		}

		internal bool UpdateVersion(AFObject newOwner, dcVersion dcItem)
		{
			if (OwnerAFObject.IsDeleted)
				return false;

			// Only the matching version is updated; false tells the caller nothing was applied.
			if (this._versionID != dcItem.VersionID)
				return false;

			// When updating the Version of a Database the newOwner is null. If newOwner is valid it implies the database version has been
			// updated back to Primary and this shouldn't be updated anymore.
			if (newOwner != null && OwnerAFObject is AFDatabase && !(newOwner is AFDatabase))
				return false;

			// A dirty owner keeps its local comment; other fields always take the server values.
			if (OwnerAFObject.AFTransactable == null || !OwnerAFObject.AFTransactable.IsDirty)
				this._comment = dcItem.Comment;
			this._creator = dcItem.Creator;
			this._hasMultipleVersions = dcItem.HasMultipleVersions;
			this._modifier = dcItem.Modifier;
			this.RevisionNumber = dcItem.RevisionNumber;
			// Dates are assigned only when they differ, leaving unchanged AFTime values untouched.
			if (this.CreationDate.UtcTime != dcItem.CreationDate)
				this.CreationDate = new AFTime(dcItem.CreationDate);
			if (this._effectiveDate.UtcTime != dcItem.EffectiveDate)
				this._effectiveDate = new AFTime(dcItem.EffectiveDate);
			if (this.ModifyDate.UtcTime != dcItem.ModifyDate)
				this.ModifyDate = new AFTime(dcItem.ModifyDate);
			if (this._obsoleteDate.UtcTime != dcItem.ObsoleteDate)
				this._obsoleteDate = new AFTime(dcItem.ObsoleteDate);

			return true;
		}

		internal void LoadVersions()
		{
			// Reloads when the list was never built or the owner reports it out of date.
			if (_versionItem.Versions == null || OwnerAFObject.CheckLastUpdate(this._versionItem.LastUpdate))
			{
				// Without server versioning, the list holds only this version.
				if (!this.PISystem.Supports(PISystemFeatures.Versioning))
				{
					_versionItem.SetSingleVersion(this);
					return;
				}

				dcVersion[] dcItem;
				// The database check comes first so a placeholder owner is not resolved here. An
				// unsaved owner gets a one-entry list from local fields, since the server has
				// none.
				if (!(OwnerAFObject is AFDatabase) && ResolvedOwner.AFTransactable != null && ResolvedOwner.AFTransactable.IsNew)
				{
					dcItem = new dcVersion[1];
					dcItem[0] = new dcVersion();
					dcItem[0].Comment = _comment;
					dcItem[0].CreationDate = CreationDate;
					dcItem[0].Creator = _creator;
					dcItem[0].EffectiveDate = _effectiveDate.UtcTime;
					dcItem[0].Modifier = _modifier;
					dcItem[0].ModifyDate = ModifyDate;
					dcItem[0].ObsoleteDate = _obsoleteDate.UtcTime;
					dcItem[0].ParentID = this._id;
					dcItem[0].RevisionNumber = RevisionNumber;
					dcItem[0].VersionID = _versionID;
				}
				else
				{
					using (var serialProxy = PISystem.GetProxy())
					{
						dcItem = serialProxy.GetVersions(_identity, _id, OwnerAFObject.GetMyName());
					}
				}

				_versionItem.Update(_identity, this.Database, this, dcItem);

				if (AFETWTrace.IsCacheEnabled)
				{
					AFETWTrace.WriteVersions(
						_versionItem, NonTranslatable.ETW_LOADED_VERSIONS);
					this.PISystem.Manager.DumpAllTables(true);
				}
			}
		}

		void ValidateEffectiveDate(AFTime effectiveDate)
		{
			// Re-applying the current effective date is an error here, not a no-op.
			if (this.EffectiveDate == effectiveDate)
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_EFFECTIVEDATE, effectiveDate.LocalTime));

			// With a single version there is nothing to collide with, so the versions are not
			// loaded.
			if (this.HasMultipleVersions)
			{
				AFTime origQueryTime = GetQueryDate(effectiveDate);
				this.LoadVersions();

				foreach (var version in _versionItem.Versions)
				{
					// Rejects any existing version, this one included, whose effective date lies
					// in [candidate − 0.5 s, candidate]. Example: an existing version at T blocks
					// candidates T to T + 0.5 s but allows T + 0.6 s.
					if (version.EffectiveDate >= origQueryTime && version.EffectiveDate <= effectiveDate)
						throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_EFFECTIVEDATE, effectiveDate.LocalTime));
				}
			}
		}

		internal AFTime QueryDate => GetQueryDate(OwnerAFObject);

		void SetQueryDate(AFTime newQueryDate)
		{
			// Read before the owner moves, since the cache update uses it as the old key.
			AFTime origQueryTime = QueryDate;

			if (AFETWTrace.IsCacheEnabled)
				AFETWTrace.Write(NonTranslatable.ETW_SET_QUERYDATE, OwnerAFObject, AFETWTrace.Format(this), origQueryTime, newQueryDate);

			if (OwnerAFObject is AFDatabase) //if new objects, the query date may differ from their version query dates
				OwnerAFObject = Database.FindDatabase(newQueryDate);
			else
				OwnerAFObject.MyDatabase = Database.FindDatabase(newQueryDate);
			// The owner now belongs to another dated database, so its load timestamp is reset.
			OwnerAFObject.ResetLastUpdate();
			if (!(OwnerAFObject is AFDatabase))
			{
				switch (_identity)
				{
					case AFIdentity.Element:
					case AFIdentity.Model:
						this.PISystem.Manager.Elements.UpdateQueryDate(OwnerAFObject as AFElement, origQueryTime);
						break;
					case AFIdentity.Table:
						this.PISystem.Manager.Tables.UpdateQueryDate(OwnerAFObject as AFTable, origQueryTime);
						break;
				}
			}
		}

		static AFTime GetNextQueryDate(AFVersion nextVersion, AFTime effectiveDate, AFTime obsoleteDate)
		{
			AFTime newQueryDate = obsoleteDate;
			// The end is the earlier of obsoleteDate and the next version's effective date.
			// Example: obsoleteDate is MaxValue and the next version starts at T, so the result is
			// T − 0.5 s.
			if (nextVersion != null && nextVersion.EffectiveDate < newQueryDate)
				newQueryDate = nextVersion.EffectiveDate;

			// An open-ended range keeps MaxValue, so neither the half-second shift nor the clamp
			// applies.
			if (newQueryDate < AFTime.MaxValue)
			{
				newQueryDate = GetQueryDate(newQueryDate);
				// Clamp so the query date never precedes the version's own start. Example:
				// effective T, next version at T + 0.2 s, and T + 0.2 − 0.5 = T − 0.3 s, so the
				// result is T.
				if (newQueryDate < effectiveDate)
					newQueryDate = effectiveDate;
			}

			return newQueryDate;
		}

		AFObject CreateVersionableObject()
		{
			switch (_identity)
			{
				case AFIdentity.Element:
					dcElement element;
					using (var serialProxy = PISystem.GetProxy())
					{
						element = serialProxy.GetElement(_id, OwnerAFObject.MyName, QueryDate, false, out _, out _);
					}
					// An item missing on the server still yields an owner with the unknown-name
					// text, so callers never get null for these identities.
					if (element is null)
					{
						return AFBaseElement.Create(AFIdentity.Element, OwnerAFObject as AFDatabase, _id, Properties.Resources.MSG_UNKNOWN, null, null, null, true);
					}

					return AFBaseElement.Create<AFElement>(
						this.PISystem,
						this.Database,
						null,
						element,
						element.Header,
						this.QueryDate,
						this,
						true,
						false);
				case AFIdentity.Model:
					dcModel model;
					using (var serialProxy = PISystem.GetProxy())
					{
						model = serialProxy.GetModel(_id, Guid.Empty, OwnerAFObject.MyName, QueryDate, false, out _, out _);
					}
					if (model is null)
					{
						return AFBaseElement.Create(AFIdentity.Model, OwnerAFObject as AFDatabase, _id, Properties.Resources.MSG_UNKNOWN, null, null, null, true);
					}

					return AFBaseElement.Create<AFModel>(
						this.PISystem,
						this.Database,
						null,
						model,
						model.Header,
						this.QueryDate,
						this,
						true,
						false);
				case AFIdentity.Table:
					dcTable table;
					using (var serialProxy = PISystem.GetProxy())
					{
						table = serialProxy.GetTable(_id, Guid.Empty, OwnerAFObject.MyName, QueryDate, false, out _);
					}
					if (table is null)
					{
						return AFTable.Create(this.PISystem, _id, Properties.Resources.MSG_UNKNOWN);
					}

					return AFTable.Create(
						this.PISystem,
						this.Database,
						null,
						table,
						table.Header,
						this.QueryDate,
						this,
						true,
						false);
				default:
					break;
			}

			return null;
		}

		#endregion

		#region Private Fields

		Guid _id;
		Guid _versionID;
		string _creator;
		string _modifier;
		string _comment;
		AFTime _effectiveDate;
		AFTime _obsoleteDate;
		bool _hasMultipleVersions;
		AFIdentity _identity;
		AFVersionItem _versionItem;

		#endregion

		internal void Export(AFExportInfo exportInfo)
		{
			bool defaultValues = exportInfo.DefaultValues;

			StringDictionary columns = null;
			if (exportInfo.UseCSV)
			{
				columns = CsvColumnDictionary;
				// Creation and modify dates are written only to CSV.
				if (!CreationDate.IsEmpty)
					exportInfo.WriteElementDateTime(AFCsvColumn.GetColumnName(columns, XML_CREATIONDATE_COL), CreationDate, PISystem?.ServerTimeZone);
				if (!ModifyDate.IsEmpty)
					exportInfo.WriteElementDateTime(AFCsvColumn.GetColumnName(columns, XML_MODIFYDATE_COL), ModifyDate, PISystem?.ServerTimeZone);
			}

			if (exportInfo.UniqueID)
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columns, CSV_VERSIONID_COL), XmlConvert.ToString(VersionID));

			if (!string.IsNullOrEmpty(Modifier) & defaultValues)
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columns, XML_MODIFIER_COL), Modifier);

			// The comment is written when non-empty or when defaults are requested.
			if (!string.IsNullOrEmpty(Comment) | defaultValues)
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columns, XML_COMMENT_COL), Comment);

			// CSV always writes the effective date. XML writes it when set or when defaults are
			// requested.
			if (!EffectiveDate.IsEmpty || defaultValues && exportInfo.UseXML || exportInfo.UseCSV)
				exportInfo.WriteElementDateTime(AFCsvColumn.GetColumnName(columns, XML_EFFECTIVEDATE_COL), EffectiveDate, this.PISystem?.ServerTimeZone);

			// An open-ended MaxValue obsolete date is left out of CSV. Import reads an empty CSV
			// cell back as MaxValue.
			if (ObsoleteDate < AFTime.MaxValue || defaultValues && exportInfo.UseXML)
				exportInfo.WriteElementDateTime(AFCsvColumn.GetColumnName(columns, XML_OBSOLETEDATE_COL), ObsoleteDate, this.PISystem?.ServerTimeZone);
		}

		internal void Import(AFImportInfo importInfo, IDictionary nodeValues)
		{
			StringDictionary columns = null;
			if (importInfo.UseCSV)
				columns = CsvColumnDictionary;

			// The version ID is taken only when creating with preserved IDs, and only for a new
			// owner or one without a transactable. An empty GUID keeps the current ID.
			if (importInfo.AllowCreate && importInfo.PreserveUniqueIDs && !importInfo.SetUniqueIDDisabled)
			{
				if (OwnerAFObject.AFTransactable?.IsNew ?? true)
				{
					Guid versionID = AFImportInfo.ToGuid(nodeValues[AFCsvColumn.GetColumnName(columns, CSV_VERSIONID_COL)] as string);
					if (versionID != Guid.Empty)
						_versionID = versionID;
				}
			}

			string theValue;
			// Goes through the Comment setter, so length validation and checkout apply.
			theValue = nodeValues[AFCsvColumn.GetColumnName(columns, XML_COMMENT_COL)] as string;
			if (theValue != null)
				Comment = theValue;

			theValue = nodeValues[AFCsvColumn.GetColumnName(columns, XML_EFFECTIVEDATE_COL)] as string;
			string strEffectiveDate = theValue ?? string.Empty;
			if (!string.IsNullOrEmpty(strEffectiveDate) || importInfo.UseCSV && strEffectiveDate != null)
			{
				AFTime effectiveDate = importInfo.ReadDateTime(strEffectiveDate);
				// An empty CSV effective date leaves the current date unchanged.
				if (!importInfo.UseCSV || effectiveDate != null && !effectiveDate.IsEmpty)
				{
					if (this.EffectiveDate != effectiveDate)
						SetEffectiveDate(effectiveDate);
				}
			}

			theValue = nodeValues[AFCsvColumn.GetColumnName(columns, XML_OBSOLETEDATE_COL)] as string;
			string strObsoleteDate = theValue ?? string.Empty;
			if (!string.IsNullOrEmpty(strObsoleteDate) || importInfo.UseCSV && strObsoleteDate != null)
			{
				AFTime obsoleteDate = importInfo.ReadDateTime(strObsoleteDate);
				// An empty CSV obsolete date means open-ended.
				if (importInfo.UseCSV && obsoleteDate != null && obsoleteDate.IsEmpty)
					obsoleteDate = AFTime.MaxValue;
				if (this.ObsoleteDate != obsoleteDate)
					SetObsoleteDate(obsoleteDate);
			}
		}

		#region Nested Types

		/// <summary>
		/// Holds what Create applies to the cache after the lock, once IsNew is cleared.
		/// </summary>
		class UpdateVersionItem
		{
			public AFObject NewObject { get; private set; }
			public AFTime StartTime { get; private set; }
			public AFTime EndTime { get; private set; }

			public UpdateVersionItem(AFObject newObject, AFTime startTime, AFTime endTime)
			{
				this.NewObject = newObject;
				this.StartTime = startTime;
				this.EndTime = endTime;
			}
		}

		#endregion
	}
}
