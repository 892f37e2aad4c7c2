using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Permissions;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Service;

#pragma warning disable 1591		//Disable warning messages on missing XML Comments

namespace OSIsoft.AF.Asset
{
	/// <summary>
	/// 	<para>
	/// 		The <see cref="AFElement"/> class represents an Asset Framework element in the <c>Asset</c> module.
	/// 		Elements represent objects in the real world, such as a pump or a batch process.
	/// 		Elements contain attributes, that is <see cref="AFAttribute"/> objects, that store information about the element in the form of 
	/// 		name-value pairs.
	/// 		Attributes are the basic element of tagging objects in Asset Framework and 
	/// 		represent a PI Point in the PI Data Server, constants, other external data sources, or the results of calculations over these data sources.
	/// 		Elements also encapsulate analyses in the form of <see cref="AFAnalysis"/> objects.
	/// 		Analyses associated with an element define relationships between the attributes on the element in terms of equations.
	/// 		Finally, elements can contain other elements, and can be contained by other elements, thus forming an object hierarchy.
	/// 	</para>
	/// 	<para>
	/// 		The data provided by the <see cref="AFElement"/> class in turn provides information about the real-world object is the element is
	/// 		model of, and also about the data sources needed to assess these objects. 
	/// 	</para>
	/// </summary>
	public partial class AFElement : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFVersionable, IComparable<AFElement>
	{
		#region Private methods

		/// <summary>
		/// 	The inner logic of <see cref="UndoCheckOut"/> and <see cref="UndoCheckOutAndChildren"/>.
		/// </summary>
		private void UndoCheckOutInternal(bool force)
		{
			// CQ00179489
			AFNamedCollectionList<AFElement> parents = GetParents(AFSortField.ID, AFSortOrder.Ascending, Int32.MaxValue);
			_transactable.UndoCheckOut(force, parents);
			// The flag is cleared before the refresh is attempted, so a refresh that throws is not
			// retried on the next undo.
			if (DatabaseRefreshRequired)
			{
				DatabaseRefreshRequired = false;
				if (Database != null)
				{
					// The database refresh runs only when something during the undo asked for it,
					// and it is skipped when the element has no database.
					Database.RefreshDatabase(false, false, true);
				}
			}
		}

		#endregion

		#region IAFTransactable Members

		/// <summary>
		/// 	Applies all edits made to the <see cref="AFElement"/> and it's child objects
		/// 	since the most recent call to 
		/// 	<see cref="IAFTransactable.CheckIn()"/>, including deletes.
		/// </summary>
		public virtual void ApplyChanges()
		{
			_transactable.ApplyChanges();
		}

		/// <summary>
		/// Updates this element from the data stored in its database.
		/// </summary>
		public void Refresh()
		{
			_transactable.Refresh(false, false);
		}
		#endregion

		#region Internal IAFTransactable and IAFBaseImplementation Members

		/// <summary>
		/// Action taken after ApplyChanges is successful.  Used to reset variables and other tracked data.
		/// </summary>
		/// <param name="modifyDate">The last modified time for this AFElement</param>
		internal override void AfterApplyChanges(DateTime modifyDate)
		{
			base.AfterApplyChanges(modifyDate);
			_parentSetBySDK = false;
			// The two flags differ among apply, check-in and undo: apply passes (false, true),
			// check-in (false, false), and undo and refresh pass (true, false).
			ClearElementReferences(false, true);
			ClearDeletedAnalyses(false);
			ClearDeletedNotificationRules(false);
		}

		/// <summary>
		/// Action taken after CheckIn is successful.  Used to reset variables and other tracked data.
		/// </summary>
		/// <param name="updateCheckedOutItems">If true, indicates that we want to retrieve Guids for attributes this is checked out currently.</param>
		/// <param name="modifyDate">The last modified time for this AFElement</param>
		internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
		{
			base.AfterCheckIn(updateCheckedOutItems, modifyDate);
			_parentSetBySDK = false;
			ClearElementReferences(false, false);
			ClearDeletedAnalyses(false);
			ClearDeletedNotificationRules(false);
		}

		/// <summary>
		/// Action taken after UndoCheckOut is successful.  Used to reset variables and other tracked data.
		/// </summary>
		/// <param name="databaseLevel">
		///		Indicates whether the undo checkout process is being performed at the database level (vs. element level)
		/// </param>
		///	<param name="updateCheckedOutItems">
		///		When <c>true</c> indicates that items in the checked out collection should be automatically reloaded from the server.
		///	</param>
		/// <param name="force">Indicates whether the check in was forced by the AF administrator.</param>
		/// <param name="context">
		///		The context (if any) out of which this operation is to be perfomed.
		///		Providing a context can avoid unnecessary database queries.
		///	</param>
		internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
		{
			base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

			if (updateCheckedOutItems)
			{
				// The element is reloaded before the compositional references are reset, so those
				// references see the server state after the undo.
				Load(false);
				AfterUndoCheckoutCompositionalReferences();
			}
			// only reload if elements are already loaded.
			if (Elements.IsLoaded)
			{
				Elements.ResetLastCollUpdate();
			}

			// An element deleted inside the undone checkout reappears on the server, so its parent
			// collections must be told about it again.
			if (IsDeleted)
				ReloadParents(true, context);

			_parentSetBySDK = false;
			ClearElementReferences(true, false);
			ClearDeletedAnalyses(true);
			ClearDeletedNotificationRules(true);
		}

		/// <summary>
		/// Performs post <see cref="IAFTransactable.Refresh()"/>.
		/// </summary>
		/// <param name="wasUpdated">Indicates that the refreshed object has different data from the current, as well.</param>
		internal override void AfterRefresh(bool wasUpdated)
		{
			base.AfterRefresh(wasUpdated);

			// only load elements if elements are already loaded.
			if ((null != _elements) && _elements.IsLoaded)
			{
				// An element that reports no children and holds none is stamped as current, which
				// avoids a pointless reload. Otherwise the stamp is reset so the next access
				// reloads from the server.
				if (!_hasChildElements && 0 == _elements.GetCount())
				{
					_elements.SetLastCollUpdate();
				}
				else
				{
					_elements.ResetLastCollUpdate();
				}
			}
			_parentSetBySDK = false;
			ClearElementReferences(true, false);


			// Analyses and notification rules follow the same rule as child elements: empty with
			// no known children means current, anything else means reload on the next access.
			if (IsAnalysesLoaded)
			{
				if (!_hasAnalyses && 0 == _analyses.GetCount())
				{
					_analyses.SetLastCollUpdate();
				}
				else
				{
					_analyses.ResetLastCollUpdate();
				}
			}
			if (IsNotificationRulesLoaded)
			{
				if (!_hasNotifications && 0 == _notificationRules.GetCount())
				{
					_notificationRules.SetLastCollUpdate();
				}
				else
				{
					_notificationRules.ResetLastCollUpdate();
				}
			}
		}

		/// <summary>
		/// Resets the collection refresh dates so that this object and its loaded child collections get reloaded.
		/// </summary>
		internal override void ResetLastUpdate()
		{
			base.ResetLastUpdate();
			if ((null != _elements) && _elements.IsLoaded)
			{
				_elements.ResetLastCollUpdate();
			}
			if (IsAnalysesLoaded)
			{
				_analyses.ResetLastCollUpdate();
			}
			if (IsNotificationRulesLoaded)
			{
				_notificationRules.ResetLastCollUpdate();
			}
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// 	Indicates if this instance of <see cref="AFElement"/> was loaded from the server. Calling
		/// 	<see cref="AFObject.FromKnownParent{T}"/> does not load the object from the server.
		/// </summary>
		internal bool IsLoaded
		{
			get { return _transactable.IsLoaded; }
		}

		/// <summary>
		/// Indicates if this instance of <see cref="AFElement"/> needs to be reloaded from the server
		/// </summary>
		internal bool NeedsToReload
		{
			get { return _transactable.NeedToReload(); }
		}

		internal override void DeleteNewObject(AFCollectionMode mode)
		{
			AFElements parentColl = ParentCollection<AFElements>();
			// An element with no owning collection, or whose collection has no parent object, is
			// removed through its transactable directly. The flags passed along follow the
			// collection mode's RaiseEvents and InLoad bits.
			if (parentColl == null || parentColl.ParentObject == null)
			{
				_transactable.Delete(null, mode.IsFlagSet(AFCollectionMode.RaiseEvents), mode.IsFlagSet(AFCollectionMode.InLoad), true, true);
				return;          
			}

			// The element is deleted explicitly only when the parent collection did not take it
			// out itself.
			if (!parentColl.RemoveItemInternal(this, mode))
				DeleteElement(true, true, false, true);
		}

		/// <summary>
		/// [Internal]  Performs a shallow load on the object.
		/// </summary>
		/// <returns>Value of <see cref="IsNew"/> when starting Load().</returns>
		[DebuggerStepThrough]
		protected override bool LoadHeader(bool checkDeleted)
		{
			bool wasNew = false;
			if (_transactable != null)
			{
				// Remember the revision number so that a change can be detected after the header is reloaded
				int revisionNo = _transactable.RevisionNumber;

				// load the header
				wasNew = _transactable.LoadHeader(checkDeleted);

				// if the revision number has changed and this element has no known child elements,
				// then clear the elements collection so that it is reloaded in order to sync the cache with the server. 
				if (revisionNo != _transactable.RevisionNumber && !_hasChildElements)
				{
					Elements.SetLastCollUpdate();
					Elements.RemoveAll(true);
				}
			}
			return wasNew;
		}

		/// <summary>
		/// [Internal]  Performs the load operation.
		/// </summary>
		/// <returns></returns>
		[DebuggerStepThrough]
		protected override bool Load()
		{
			return Load(true);
		}

		/// <summary>
		/// [Internal] Performs the load operation with a checkDeleted option
		/// </summary>
		/// <param name="checkDeleted">
		///		If checkDeleted is set to true, an AFObjectDeletedException is thrown if the AFElement has been deleted
		///	</param>
		/// <returns></returns>
		internal bool Load(bool checkDeleted)
		{
			if (_transactable == null)
				return false;

			// Loading is serialized on the transactable object, so two threads never load the same
			// element at the same time.
			lock (_transactable)
			{
				return _transactable.Load(checkDeleted);
			}
		}

		/// <summary>
		/// Updates the ID in the parent collection of an AFElement
		/// </summary>
		/// <param name="oldId"></param>
		/// <param name="newId"></param>
		internal override void UpdateIdInParentCollection(Guid oldId, Guid newId)
		{
			// The root check runs once before paging, so a root element gets its new ID recorded
			// even when it has no parents at all.
			bool markAsRoot = GetIsRoot(true);
			string lastElementNameForPaging = null;
			int pageSize = AFGlobalSettings.CollectionPageSize;
			int startIndex = 0;
			while (true)
			{
				int toDelete;
				AFNamedCollectionList<AFElement> parents = GetParentsImpl(AFSortField.ID, AFSortOrder.Ascending, lastElementNameForPaging, startIndex, pageSize, false, out toDelete);
				lastElementNameForPaging = UpdateIdInParentCollection(oldId, newId, markAsRoot, parents);

				// after the first pass, never try to mark it as root as an optimization
				markAsRoot = false;

				// Paging stops on a short page, so a final page of exactly pageSize parents costs
				// one more query that comes back short or null. Each pass hands the helper the
				// last element name from the previous page as a paging key alongside startIndex.
				if (parents == null || parents.Count < pageSize)
					break;

				startIndex += pageSize;
			}
		}
	
		/// <summary>
		/// Re-synchronizes the parent collections of this element with the parents known on the server,
		/// one page of parents at a time.
		/// </summary>
		/// <param name="removeReference">If true, removes the objects in the old list if they are in the new list.</param>
		/// <param name="context">
		///		The context (if any) out of which this operation is to be perfomed.
		///		Providing a context can avoid unnecessary database queries.
		///	</param>
		internal override void ReloadParents(bool removeReference, object context)
		{
			bool markAsRoot = GetIsRoot(true);
			bool isDeleted = this.IsDeleted;
			bool removeReferenceForContext = false;

			// A context that is a parent list supplies the parents directly and saves a server
			// query; any other context type is ignored here.
			AFNamedCollectionList<AFElement> parents = context as AFNamedCollectionList<AFElement>;
			if (parents != null)
			{
				// Only when the cached root check said "not root" and the element is alive is the
				// root state asked again with the other flag, because a live element may have
				// become a root since the cache was filled.
				if (!markAsRoot && !isDeleted)
				{
					markAsRoot = GetIsRoot(false); // CQ01001C9
				}
				UpdateParents(removeReference, isDeleted, markAsRoot, parents);

				// after the first pass, never try to mark it as root as an optimization
				markAsRoot = false;
				// For a deleted element the context list already holds the parents it was removed
				// from, so paging below treats every page as a removal as well.
				removeReferenceForContext = isDeleted;
			}

			// For an active element, we also want to enumerate all its parents (to handle the case of multi-homing)
			if (!isDeleted || parents == null)
			{
				string lastElementNameForPaging = null;
				int pageSize = AFGlobalSettings.CollectionPageSize;
				int startIndex = 0;
				while (true)
				{
					int toDelete;
					parents = GetParentsImpl(AFSortField.ID, AFSortOrder.Ascending, lastElementNameForPaging, startIndex, pageSize, false, out toDelete);
					lastElementNameForPaging = UpdateParents(removeReference, removeReferenceForContext, markAsRoot, parents);

					// after the first pass, never try to mark it as root as an optimization
					markAsRoot = false;

					if (parents == null || parents.Count < pageSize)
						break;

					startIndex += pageSize;
				}
			}
		}

		/// <summary>
		/// <para>
		/// 	Finds the composition parent of <see cref="AFElement"/>.
		/// <list type="bullet">
		/// 	<item>
		/// 		If the <see cref="AFElement"/> has a composition parent, that parent is asked to find its own
		/// 		composition parent, and so on up the chain.
		/// 	</item>
		/// 	<item>
		/// 		Otherwise the base implementation determines the result.
		/// 	</item>
		/// </list>
		/// </para>
		/// </summary>
		/// <param name="checkedOutOnly">Used internally by CheckIn().  When set, the chain is only followed through
		///		parents that are checked out.</param>
		/// <returns>Returns the object that is the composition parent of the <see cref="AFElement"/>.</returns>
		internal override AFObject FindCompositionParent(bool checkedOutOnly)
		{
			// Composition auto-checkout is only supported in 2.7+, so don't bother checking if we are not on 2.7+
			if (this.PISystem?.SupportsCompositionAutoCheckOut() == true
				&& this.ParentStrength == AFReferenceStrength.Composition)
			{
				// Only go up the chain if the parent is also checked out (or has no transactable)
				AFElement parent = this.GetParent(true);
				if (parent != null
					&& (!checkedOutOnly || parent.AFTransactable == null || parent.AFTransactable.GetCheckOutInfo(true) != null))
				{
					return parent.FindCompositionParent(checkedOutOnly);
				}
			}
			return base.FindCompositionParent(checkedOutOnly);
		}
		#endregion

		#region IAFSecurable Members

		/// <summary>
		/// 	The location of the security ACL.
		/// </summary>
		internal override AFSecurity AFSecurity
		{
			get { return _security; }
		}

		/// <summary>
		/// Forces the object to load from the server, if not already loaded.  Useful for patterns such as AFObject.FromKnownParent{T},
		/// which do not immediately load objects from the server.
		/// </summary>
		internal override void LoadSecurity()
		{
			LoadHeader(true);
		}
		/// <summary>
		/// 	Gets the security information for an element.
		/// </summary>
		/// <value>The security information.</value>
		public AFSecurity Security
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return _security;
			}
		}

		/// <summary>
		/// 	Gets the security information of the specific security item type.
		/// </summary>
		/// <param name="securityItem">The security item associated with the Get Security operation.</param>
		/// <returns>The security information associated with the <c>securityItem</c>.</returns>
		[DebuggerStepThrough]
		public AFSecurity GetSecurity(AFSecurityItem securityItem)
		{
			// Only object-level security exists on an element; any other security item yields null
			// rather than an error.
			if (securityItem != AFSecurityItem.Object)
			{
				return null;
			}
			return this.Security;
		}
		#endregion

		#region IAFVersionable

		internal override AFVersion AFVersion
		{
			[DebuggerStepThrough]
			get
			{
				if (null == _versionable)
				{
					return null;
				}
				return _versionable.Version;
			}
		}

		/// <summary>
		/// Returns information about the version of the object. Returns null if the object does not
		/// support versioning.
		/// </summary>
		public AFVersion Version
		{
			[DebuggerStepThrough]
			get
			{
				this.LoadHeader(true);
				return this.AFVersion;
			}
		}

		/// <summary>
		/// 	Returns the date at which the element is known to exist in the query time frame.
		/// 	The value is used to guide <see cref="IAFVersionable.ApplyQueryDate"/>.
		/// </summary>
		public AFTime QueryDate
		{
			[DebuggerStepThrough]
			get
			{
				// This reads the versionable object without loading the header or checking for
				// null first, unlike the AFVersion property.
				return _versionable.QueryDate;
			}
		}

		/// <summary>
		/// 	Sets the query date (current version) of the element.  
		/// 	Changing the query date changes all sub element, categories, attributes, and child objects.
		/// </summary>
		/// <param name="queryDate">
		///		See <see cref="AFTime.ResolveQueryDate"/> for the valid types for this parameter.
		/// </param>
		/// <returns>Returns the new <see cref="IAFVersionable"/>.
		/// <para>Note: This method does not make any changes to the calling object.</para></returns>
		/// <exception cref="InvalidOperationException">
		/// 	Thrown if the Element to which the method
		/// 	is being called on is NOT saved to the
		/// 	Asset Framework server.
		/// </exception>
		public IAFVersionable ApplyQueryDate(object queryDate)
		{
			PISystem.CheckFeatureSupported(PISystemFeatures.Versioning, true);

			// A new element has no server ID to look up at another date, so the call fails before
			// any query is made.
			if (_transactable.IsNew)
			{
				throw new InvalidOperationException(
					AFSupport.FormatString(Properties.Resources.ERR_NEW_OBJECT_NOT_SAVED,
						FriendlyName(true, false)));
			}
			AFElement result = FindElement(PISystem, ID, queryDate);
			// The version list of the result is loaded eagerly, so the returned element can be
			// browsed by version without another call.
			if (null != result) { result.AFVersion.LoadVersions(); }
			return result;
		}
		
		#endregion

		#region IComparable<AFElement> Members

		/// <summary>
		/// 	<see cref="IComparable{AFElement}.CompareTo(AFElement)"/>
		/// 	<para />
		/// 	Compares based on <see cref="P:Name">Name</see>.
		/// </summary>
		/// <param name="other">The <see cref="AFElement"/> to compare against.</param>
		/// <returns>
		/// 	Returns less than zero if this object is less than the object specified by the CompareTo method.<para />
		/// 	Returns zero if this object is equal to the object specified by the CompareTo method.<para />
		/// 	Returns greater than zero if this object is greater than the object specified by the CompareTo method.
		/// </returns>
		int IComparable<AFElement>.CompareTo(AFElement other)
		{
			if (other == null)
			{
				// A null other sorts before every element, which is the usual IComparable
				// convention.
				return 1;
			}

			// PBI 51487 - Make comparison based on name case-insensitive
			return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}
		#endregion

		#region Factory methods

		/// <summary>
		/// 	Returns the 'None' <see cref="AFElement"/>.
		/// </summary>
		public static AFElement None
		{
			get
			{
				// The lazy initialization here takes no lock, so two threads arriving at once may
				// each build an instance; the last one written is the one kept.
				if (_none == null)
				{
					_none = new AFElement("None");	// untranslated localizable constant
					_none.ID = dcServerCommon.NoneID;
				}

				return _none;
			}
		}

		/// <summary>
		/// 	Checks an element out for the local Security Identity running the process.
		/// 	If this method is called from within <see cref="AFContext.DoImpersonated">Impersonation</see>,
		/// 	then the impersonated token's identity is used for the check out. 
		/// </summary>
		/// <param name="system">The AF Server targeted for this operation.</param>
		/// <param name="ids">The IDs of the <see cref="AFElement"/>'s to be checked out.</param>
		/// <param name="queryDate">
		///		The query date for which the operation is to be performed. The default is null.
		///		See <see cref="AFTime.ResolveQueryDate"/> for the valid types for this parameter.
		/// </param>
		/// <returns>A collection of loaded <see cref="AFElement"/> objects is returned.</returns>
		/// <remarks>
		/// 	Any failure causes the entire check out action to fail.
		/// </remarks>
		/// <exception cref="AFInvalidTimeException">Thrown if <c>queryDate</c> represents an invalid query time.</exception>
		public static AFNamedCollectionList<AFElement> CheckOutElements(PISystem system, IList<Guid> ids, object queryDate = null)
		{
			AFObject.CheckNullOrDeleted("system", system);

			// Return empty list if nothing requested
			if (ids == null || ids.Count == 0)
			{
				return new AFNamedCollectionList<AFElement>(AFIdentity.Element, system);
			}
			
			bool event_push = system.InitEventItems();
			try
			{
				// The server compatibility number picks between three paths. Below 2600000
				// elements are checked out one at a time; below 210000000 the whole batch is found
				// first and then each one is checked out; newer servers do it all in one proxy
				// call.
				if (system.ServerCompatibilityNumber < 2600000)
				{
					// Older algorithm to check out each element one by one
					AFNamedCollectionList<AFElement> list = new AFNamedCollectionList<AFElement>();
					foreach (Guid eleId in ids)
					{
						AFElement elem = AFElement.FindElement(system, eleId);
						if (elem != null)
						{
							list.Add(elem);
							elem.CheckOut();
							// CheckOut is a no-op if the element has already been checkout/checkin once in this session. Forcing
							// it to update here.
							if (!(elem.CheckOutInfo?.IsCheckedOutThisSession ?? true))
							{
								elem.AFTransactable?.UpdateCheckOutInfoThisThread(false);
							}
						}
					}
					return list;
				}
				else if (system.ServerCompatibilityNumber < 210000000)
				{
					// use older algorithm for checking out batches of elements
					AFNamedCollectionList<AFElement> list = AFElement.FindElements(system, ids.ToArray(), queryDate);
					
					foreach (AFElement elem in list)
					{
						elem.CheckOut();
						// CheckOut is a no-op if the element has already been checkout/checkin once in this session. Forcing
						// it to update here.
						if (!(elem.CheckOutInfo?.IsCheckedOutThisSession ?? true))
						{
							elem.AFTransactable?.UpdateCheckOutInfoThisThread(false);
						}
					}
					return list;
				}

				// CQ01005DF - in order to return the requested check out time, use proper query date
				AFTime date = AFTime.ResolveQueryDate(queryDate);

				// Massive AF2: CheckOutByID
				dcModel[] checkedOutModels = null;
				using (AFSerialProxy proxy = system.GetProxy(false))
				{
					checkedOutModels = proxy.GetModels(ids.ToArray(), date, true);
				}

				const AFIdentity type = AFIdentity.Element;
				const AFCollectionType cType = AFCollectionType.NoAutoCheckOutUserDefined;
				PISystem system2 = system;
				IdcObjectData[] data = checkedOutModels;
				AFNamedCollectionList<AFElement> modelList = 
					new AFNamedCollectionList<AFElement>(type, cType, system2, data, date);

				// The new list is registered with the cache so the elements it holds stay alive
				// while the caller uses it.
				AFCache.SponsorCreated(modelList);
				// CheckOutElements should return the checked out items
				return modelList;
			}
			finally
			{
				// Events collected while the operation ran are raised in finally, so listeners are
				// told about any partial work even when a step throws.
				system.RaiseEventItems(event_push);
			}
		}

		/// <summary>
		/// 	Deletes <see cref="AFElement"/>'s for a given list of IDs.
		/// </summary>
		/// <param name="system">The AF Server targeted for this operation.</param>
		/// <param name="ids">The element IDs to be deleted.</param>
		public static void DeleteElements(PISystem system, IList<Guid> ids)
		{
			AFObject.CheckNullOrDeleted("system", system);

			// Return empty list if nothing requested
			if (ids == null || ids.Count == 0)
			{
				return;
			}

			bool event_push = system.InitEventItems();
			try
			{
				if (system.ServerCompatibilityNumber < 2600000)
				{
					// Older algorithm to check out/delete/check in each element one by one
					List<IAFTransactable> tran = new List<IAFTransactable>(ids.Count);
					foreach (Guid eleId in ids)
					{
						AFElement elem = AFElement.FindElement(system, eleId);
						if (elem != null)
						{
							// If the element is checked out to somebody else, undo that check out first
							// before deleting it.
							if (!(elem.CheckOutInfo?.IsCheckedOutToMe ?? true))
							{
								elem.UndoCheckOut(true);
							}
							elem.Delete();
							tran.Add(elem);
						}
					}
					// The deletes of older servers take effect only at this single check-in. A
					// failure here leaves them pending in memory.
					system.CheckIn(tran);
				}
				else if (system.ServerCompatibilityNumber < 210000000)
				{
					// use older algorithm for deleting batches of elements
					AFNamedCollectionList<AFElement> elemList = AFElement.FindElements(system, ids.ToArray(), null);
					List<IAFTransactable> tran = new List<IAFTransactable>(elemList.Count);

					foreach (AFElement elem in elemList)
					{
						// Only undo if it is checked out to someone other than myself
						if (!(elem.CheckOutInfo?.IsCheckedOutToMe ?? true))
						{
							elem.UndoCheckOut(true);
						}
						elem.Delete();
						tran.Add(elem);
					}

					system.CheckIn(tran);
				}
				else
				{
					using (AFSerialProxy proxy = system.GetProxy(false))
					{
						// Newer servers delete in one call. The cached copies are then marked
						// deleted locally, with a change event raised, and no further server round
						// trip is made.
						proxy.DeleteElements(ids.ToArray());
					}

					// Update in-memory elements to be deleted
					foreach (Guid id in ids)
					{
						AFElement elem = system.Manager.Elements.FindObject(id, Guid.Empty, true) as AFElement;
						// IDs with no cached copy, or whose copy is already deleted, are skipped
						// because there is nothing in memory to update.
						if (elem != null && !elem.IsDeleted)
						{
							elem.AFTransactable.AddChangedEvent(AFChangeAction.Delete, elem.ParentID);
							elem.DeleteElement(false, false, true, false);
						}
					}
				}
			}
			finally
			{
				system.RaiseEventItems(event_push);
			}
		}

		/// <summary>
		/// 	Finds an <see cref="AFElement"/> in an Asset Framework server given its <see cref="AFElement.ID"/>.
		/// </summary>
		/// <param name="system">The AF Server targeted for this operation.</param>
		/// <param name="id">The ID of the <see cref="AFElement"/> to find.</param>
		/// <returns>
		/// 	The <see cref="AFElement"/> corresponding to the given ID. 
		/// 	<para />If the <see cref="AFElement"/> cannot be found, the method returns <c>null</c>.
		/// </returns>
		public static AFElement FindElement(PISystem system, Guid id)
		{
			// AFTime.MaxValue asks for the current version of the element.
			return FindElement(system, id, (object)AFTime.MaxValue);
		}
		/// <summary>
		/// 	Finds an <see cref="AFElement"/> in an Asset Framework server given its <see cref="AFElement.ID"/>.
		/// </summary>
		/// <param name="system">The AF Server targeted for this operation.</param>
		/// <param name="id">The ID of the <see cref="AFElement"/> to find.</param>
		/// <param name="queryDate">
		///		The query date for which the operation is to be performed.
		///		See <see cref="AFTime.ResolveQueryDate"/> for the valid types for this parameter.
		/// </param>
		/// <returns>
		/// 	The <see cref="AFElement"/> corresponding to the given ID at the given query date.
		/// </returns>
		/// <exception cref="AFInvalidTimeException">Thrown if <c>queryDate</c> represents an invalid query time.</exception>
		public static AFElement FindElement(PISystem system, Guid id, object queryDate)
		{
			AFTime time = AFTime.ResolveQueryDate(queryDate);
			return FindElement(system, id, Guid.Empty, time);
		}

		/// <summary>
		/// 	Finds an <see cref="AFElement"/> in an Asset Framework server given its <see cref="AFElement.ID"/>.
		/// </summary>
		/// <param name="system">The AF Server targeted for this operation.</param>
		/// <param name="id">The ID of the <see cref="AFElement"/> to find.</param>
		/// <param name="versionID">Unique ID of the version of the <see cref="AFElement"/> to find.</param>
		/// <returns>
		/// 	The <see cref="AFElement"/> corresponding to the given ID and version.
		/// 	<para />If the <see cref="AFElement"/> cannot be found or is deleted, the method returns <c>null</c>.
		/// </returns>
		public static AFElement FindElement(PISystem system, Guid id, Guid versionID)
		{
			AFObject.CheckNullOrDeleted("system", system);

			// For performance, call optimized find element when the versioning is not requested
			if (versionID == Guid.Empty)
				return FindElement(system, id);

			AFElement elem = FindElement(system, id, versionID, AFTime.MaxValue);

			// When the current version is not the one asked for, the versions are listed and
			// searched one by one. If none matches, the result is null.
			if (elem != null && elem.AFVersion.VersionID != versionID)
			{
				// query each version of this element to find the matching root element
				IList<AFVersion> versions = elem.AFVersion.FindVersions();
				elem = null;
				foreach (AFVersion version in versions)
				{
					if (version.VersionID == versionID)
					{
						elem = version.Owner as AFElement;
						break;
					}
				}
			}

			if (elem != null && !elem.IsDeleted)
				return elem;

			return null;
		}

		/// <summary>
		/// Finds and instantiates elements given an extended property value.
		/// </summary>
		/// <param name="database">Database containing the elements</param>
		/// <param name="propertyName">The name of the extended property.</param>
		/// <param name="values">The values of the extended property.</param>
		/// <param name="maxCount">The max number of objects returned for each value.</param>
		/// <returns>
        /// List of key/value pairs of key (extended property value) and element.
        /// </returns>
		/// <exception cref="ArgumentNullException">Thrown if propertyName or values are null/empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if maxCount is not > 0.</exception>
        public static IList<KeyValuePair<string, AFElement>> FindElementsByExtendedProperty(AFDatabase database, string propertyName, IEnumerable<string> values, int maxCount)
		{
			AFObject.CheckNullOrDeleted("database", database);

			if (String.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException("propertyName");

			if (values == null)
				throw new ArgumentNullException("values");

			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

			IList<KeyValuePair<string, AFElement>> list;
			// The values are copied once, so a lazily evaluated sequence is enumerated only a
			// single time, and an empty input returns an empty list without calling the server.
			List<string> copy = new List<string>(values);
				
			if (copy.Count <= 0)
			{
				list = new List<KeyValuePair<string, AFElement>>();
			}
			else
			{	
				dcElementStringKeyHeader[] elementHeaders;
				using (AFSerialProxy proxy = database.GetProxy(false))
				{
					// maxCount caps the matches for each value, not the total; for example, 3
					// values with maxCount 2 can return up to 6 pairs.
					elementHeaders = proxy.GetElementHeadersByExtendedPropertyStrings(database.ID, propertyName, copy.ToArray(), database.QueryDate, maxCount);
				}

				// The capacity is read from elementHeaders before the null check on the next line,
				// so a null array from the proxy throws here.
				list = new List<KeyValuePair<string, AFElement>>(elementHeaders.Length);
				if (elementHeaders != null && elementHeaders.Length > 0)
				{
					foreach (dcElementStringKeyHeader elementHeader in elementHeaders)
					{
						AFElement element = AFElements.CreateLoadItem(database.PISystem, database, null, null, elementHeader, AFCollectionType.NoAutoCheckOutUserDefined, database.QueryDate);

						list.Add(new KeyValuePair<string, AFElement>(elementHeader.Key, element));
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Finds and instantiates elements given an extended property value.
		/// </summary>
		/// <param name="database">Database containing the elements</param>
		/// <param name="propertyName">The name of the extended property.</param>
		/// <param name="values">The values of the extended property.</param>
		/// <param name="maxCount">The max number of objects returned for each value.</param>
		/// <returns>
		/// List of key/value pairs of key (extended property value) and element.
		/// </returns>
		/// <exception cref="ArgumentNullException">Thrown if propertyName or values are null/empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if maxCount is not > 0.</exception>
		public static IList<KeyValuePair<Guid, AFElement>> FindElementsByExtendedProperty(AFDatabase database, string propertyName, IEnumerable<Guid> values, int maxCount)
		{
			AFObject.CheckNullOrDeleted("database", database);

			if (String.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException("propertyName");

			if (values == null)
				throw new ArgumentNullException("values");

			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			
			IList<KeyValuePair<Guid, AFElement>> list;
			List<Guid> copy = new List<Guid>(values);

			if (copy.Count <= 0)
			{
				list = new List<KeyValuePair<Guid, AFElement>>();
			}
			else
			{
				dcElementGuidKeyHeader[] elementHeaders;
				using (AFSerialProxy proxy = database.GetProxy(false))
				{
					elementHeaders = proxy.GetElementHeadersByExtendedPropertyGuids(database.ID, propertyName, copy.ToArray(), database.QueryDate, maxCount);
				}

				list = new List<KeyValuePair<Guid, AFElement>>(elementHeaders.Length);
				if (elementHeaders != null && elementHeaders.Length > 0)
				{
					foreach (dcElementGuidKeyHeader elementHeader in elementHeaders)
					{
						AFElement element = AFElements.CreateLoadItem(database.PISystem, database, null, null, elementHeader, AFCollectionType.NoAutoCheckOutUserDefined, database.QueryDate);

						list.Add(new KeyValuePair<Guid, AFElement>(elementHeader.Key, element));
					}
				}
			}

			return list;
		}

		/// <summary>
		/// 	Returns a collection of subelements by template for the given search root.  
		/// </summary>
		/// <param name="database">Database on which the operation is to be performed.</param>
		/// <param name="searchRoot">Element or Database from where the search is rooted.</param>
		/// <param name="template">Template that the elements are derived from.</param>
		/// <param name="includeDerived">An indicator of whether to include elements derived from the template.</param>
		/// <param name="sortField">Indicates field to sort by.</param>
		/// <param name="sortOrder">Indicates whether elements should be sorted in ascending or descending order.</param>
		/// <param name="maxCount">Maximum number of elements to return when browsing for elements.</param>
		/// <returns>Returns a collection of subelements.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if maxCount is not > 0.</exception>
		public static AFNamedCollectionList<AFElement> FindElementsByTemplate(AFDatabase database, AFObject searchRoot, AFElementTemplate template, bool includeDerived, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
            int totalCount;
            return FindElementsByTemplateImpl(database, searchRoot, template, includeDerived, sortField, sortOrder, null, 0, maxCount, false, out totalCount);
        }

        /// <summary>
        /// 	Returns a collection of subelements by template for the given search root.  
        /// </summary>
        /// <param name="database">Database on which the operation is to be performed.</param>
        /// <param name="searchRoot">Element or Database from where the search is rooted.</param>
        /// <param name="template">Template that the elements are derived from.</param>
        /// <param name="includeDerived">An indicator of whether to include elements derived from the template.</param>
        /// <param name="sortField">Indicates field to sort by.</param>
        /// <param name="sortOrder">Indicates whether elements should be sorted in ascending or descending order.</param>
        /// <param name="startIndex">Indicates the item to start with at the top, when paging purposes</param>
        /// <param name="maxCount">Maximum number of elements to return when browsing for elements</param>
        /// <param name="totalCount">Outs the total items</param>
        /// <returns>Returns a collection of subelements.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if maxCount is not > 0.</exception>
        public static AFNamedCollectionList<AFElement> FindElementsByTemplate(AFDatabase database, AFObject searchRoot, AFElementTemplate template, bool includeDerived, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount, out int totalCount)
        {
            return FindElementsByTemplateImpl(database, searchRoot, template, includeDerived, sortField, sortOrder, null, startIndex, maxCount, true, out totalCount);
        }

        /// <summary>
        /// 	Returns a collection of subelements by template for the given search root.  
        /// </summary>
        /// <param name="database">Database on which the operation is to be performed.</param>
        /// <param name="searchRoot">Element or Database from where the search is rooted.</param>
        /// <param name="template">Template that the elements are derived from.</param>
        /// <param name="includeDerived">An indicator of whether to include elements derived from the template.</param>
        /// <param name="sortField">Indicates field to sort by.</param>
        /// <param name="sortOrder">Indicates whether elements should be sorted in ascending or descending order.</param>
        /// <param name="startName">Indicates the item to start with at the top, when paging purposes</param>
        /// <param name="startIndex">Indicates the item to start with at the top, when paging purposes</param>
        /// <param name="maxCount">Maximum number of elements to return when browsing for elements</param>
        /// <param name="totalCount">Outs the total items</param>
        /// <returns>Returns a collection of subelements.</returns>
        private static AFNamedCollectionList<AFElement> FindElementsByTemplateImpl(AFDatabase database, AFObject searchRoot, AFElementTemplate template, bool includeDerived, AFSortField sortField, AFSortOrder sortOrder, string startName, int startIndex, int maxCount, bool returnTotalCount, out int totalCount)
		{
			AFObject.CheckNullOrDeleted("database", database);

			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

			AFObject.VerifyDatabaseParameter<AFObject>("searchRoot", database, searchRoot, false);
			AFObject.VerifyDatabaseParameter<AFObject>("template", database, template, false);

			const AFIdentity type = AFIdentity.Element;
			const AFCollectionType cType = AFCollectionType.NoAutoCheckOutUserDefined;

			// If no template is specified, then just call FindElements(..) instead
			if (template == null)
			{
				dcElementHeader[] headers;
				using (AFSerialProxy proxy = database.GetProxy(false))
				{
					// When no template is given this becomes a plain element search. It runs from
					// the database root only when searchRoot is null.
					headers = proxy.FindElements(database, searchRoot, false, null, AFSearchField.Template, searchRoot == null, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
				}

				AFObject rootObject = (searchRoot == null) ? database : searchRoot;

				AFNamedCollectionList<AFElement> resultList1 =
                    new AFNamedCollectionList<AFElement>(type, cType, (AFObject)rootObject, (IdcObjectHeader[])headers);
				return resultList1;
			}

			// Do call FindElementsByTemplate if template is specified
			dcElementCollections depend = includeDerived ? dcElementCollections.DerivedElementsIndirect : dcElementCollections.DerivedElements;
			dcElementHeader[] headers1;
			using (AFSerialProxy proxy1 = database.GetProxy(false))
			{
				bool moreRows;
				DateTime versionsLastUpdate = DateTime.MinValue;

				headers1 = proxy1.GetElementList(depend, template, searchRoot, AFVersion.GetQueryDate(template), DateTime.MinValue, startName, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out moreRows, out versionsLastUpdate, out totalCount);
			}
			const AFIdentity type1 = AFIdentity.Element;
			const AFCollectionType cType1 = AFCollectionType.NoAutoCheckOutUserDefined;
			IdcObjectHeader[] stData = headers1;
			AFElementTemplate stRoot = template;

            AFNamedCollectionList<AFElement> resultList =
                new AFNamedCollectionList<AFElement>(type1, cType1, (AFObject)stRoot, stData);
			return resultList;
		}

		
		/// <summary>
		/// 	Takes a collection of strings, each representing an AF path (/PISERVER\DG1:ELEM1\SUBELEM1) to an 
		/// 	AFElement, and returns a collection of AFElements.
		/// </summary>
		/// <param name="paths">The set of AF Element paths to find.</param>
		/// <param name="relativeFrom">
		///		If the items being searched for are relative, provide a base object.
		///	</param>
		/// <returns>
		///		A keyed results object mapping input paths to AFElement objects.
		///	</returns>
		public static AFKeyedResults<string, AFElement> FindElementsByPath(IEnumerable<string> paths, AFObject relativeFrom)
		{
			return AFPath.FindObjectsByPaths<AFElement>(paths, relativeFrom);
		}

        /// <summary>
        /// Takes a collection of strings, each representing an AF path (/PISERVER\DB1:Elem1:SubElem1) to an 
        /// AFElement, and returns a collection of AFElements. Any errors occurring while 
        /// retrieving these objects are returned.
        /// </summary>
        /// <param name="paths">The set of AF Element paths to find.</param>
        /// <param name="relativeFrom">
        ///		If the items being searched for are relative, provide a base object.
        ///	</param>
        /// <param name="errors">
        ///		A dictionary mapping the path name to errors. Will be null if there are no errors.
        ///</param>
        /// <returns>
        ///		A collection of AFElements.
        ///	</returns>
        public static AFNamedCollectionList<AFElement> FindElementsByPath(IEnumerable<string> paths, AFObject relativeFrom,
			out IDictionary<string, string> errors)
		{
			AFKeyedResults<string, AFElement> search = AFPath.FindObjectsByPaths<AFElement>(paths, relativeFrom);

			if (!search.HasErrors)
			{
				errors = null;
			}
			else
			{
				// The capacity comes from search.Errors before that property is null-checked
				// below. An error entry whose exception is null is dropped from the dictionary.
				errors = new Dictionary<string, string>(search.Errors.Count);
				if (search.Errors != null)
				{
					foreach (KeyValuePair<string, Exception> item in search.Errors)
					{
						if (item.Value != null)
						{
							errors.Add(item.Key, item.Value.Message);
						}
					}
				}
			}

			return new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.NoAutoCheckOutUserDefined, search, null);
		}

		/// <summary>
		/// 	Takes a list of IDs and returns a new list of AFElements matching 
		/// 	the ids. If the ID in the list does not match an AFElement, then
		/// 	the returned list will not contain an AFElement corresponding to
		/// 	the ID.  E.g., the new list might contain only 30 of 40 IDs.
		/// </summary>
		/// <param name="system">The AF Server targeted for this operation.</param>
		/// <param name="ids">List of Element IDs to find.</param>
		/// <param name="queryDate">
		///		The query date for which the operation is to be performed. The default is null.
		///		See <see cref="AFTime.ResolveQueryDate"/> for the valid types for this parameter.
		///	</param>
		/// <returns>
		///		A subset of the given ids as realized <see cref="AFElement"/> objects. Deleted elements are not added to the result.
		///	</returns>
		/// <exception cref="AFInvalidTimeException">Thrown if <c>queryDate</c> represents an invalid query time.</exception>
		public static AFNamedCollectionList<AFElement> FindElements(PISystem system, Guid[] ids, object queryDate = null)
		{
			AFObject.CheckNullOrDeleted("system", system);

			// Always return an empty collection, never null
			AFNamedCollectionList<AFElement> elements = new AFNamedCollectionList<AFElement>(AFIdentity.Element, system);

			if (ids == null || ids.Length == 0)
			{
				// Special case if no are requested to be found.
				return elements;
			}

			AFTime date = AFTime.ResolveQueryDate(queryDate);

			// Search in the AF application cache first
			HashSet<Guid> toFind = null;
			foreach (Guid id in ids)
			{
				// The cache is checked first at the resolved date. Deleted cached elements are
				// left out and are not asked from the server either.
				AFElement element = system.Manager.Elements.FindObject(date, id, true) as AFElement;

				if (element == null)
				{
					// Missing
					LazyCollection.Get(ref toFind).Add(id);
					continue;
				}

				if (element.IsDeleted)
				{
					// Ignore object that has been deleted
					continue;
				}

				elements.Add(element);
			}

			// Retrieve the remaining from a proxy using the query date provided.
			if (toFind != null)
			{
				Guid[] idsToFind = toFind.ToArray();
				dcElementHeader[] elementHeaders;
				using (AFSerialProxy proxy = system.GetProxy(false))
				{
					elementHeaders = proxy.GetElementHeaders(idsToFind, date);
				}

				if (elementHeaders != null)
				{
					foreach (dcElementHeader elementHeader in elementHeaders)
					{
						// Skip headers that were not found or that carry an empty ID.
						if (elementHeader == null || elementHeader.ID == Guid.Empty)
							continue;

                        // Each ID is removed when handled, so duplicate input IDs and repeated
                        // headers still add an element only once.
                        if (!toFind.Remove(elementHeader.ID))
						{
							// This element was not requested or was already handled.
							continue;
						}
						
						// The cache is checked a second time because another call may have created
						// the element while the proxy request was out.
						AFElement elementObject = system.Manager.Elements.FindObject(date, elementHeader.ID, true) as AFElement;
                        if (elementObject == null)
                        {
                            // Headers for models are built as AFModel so the cached object has the
                            // right subtype.
                            if (elementHeader.ElementType == dcBaseElementType.Model)
                            {
                                elementObject = AFBaseElement.Create<AFModel>(system, null, null, null, elementHeader, date, null, true, true);
                            }
                            else
                            {
                                elementObject = AFBaseElement.Create<AFElement>(system, null, null, null, elementHeader, date, null, true, true);
                            }
                        }
                        
                        if(!elementObject.IsDeleted)
    						elements.Add(elementObject);
                    }
                }
			}

			AFCache.SponsorCreated(elements);


			return elements;
		}

		/// <summary>
		/// 	Takes a list of <see cref="AFElement"/> objects and loads them (including
		/// 	its attributes).
		/// </summary>
		/// <param name="elements">A list of elements to load.</param>
		public static void LoadElements(IList<AFElement> elements)
		{
			// LoadObjects loads what it can and returns the IDs it could not find in memory,
			// together with the shared system and time; only those IDs go to the server.
			IList<Guid> missingElements = AFObject.LoadObjects(elements, "elements", out PISystem system, out AFTime time);

			if (missingElements.Count > 0)
			{
				LoadReferencedObjects(system, missingElements, time, null, null, false);
			}
		}

		/// <summary>
		/// 	Takes a superset of ids that correspond to <see cref="AFElement"/> objects, sorts the list of ids into sets already in
		/// 	memory and sets not already in memory.  The the missing items are loaded from the server whilst the items in memory on the
		/// 	local machine are loaded.  The method returns a list of all the elements requested whether they were previously loaded or not.
		/// </summary>
		/// <param name="system">The AF Server targeted for this operation.</param>
		/// <param name="ids">List of ids to load.</param>
		/// <param name="queryDate">
		///		The query date for which the operation is to be performed.
		///		See <see cref="AFTime.ResolveQueryDate"/> for the valid types for this parameter.
		///	</param>
        /// <returns>An <see cref="AFNamedCollectionList{AFElement}"/> of all the <see cref="AFElement"/> objects found and / or loaded.</returns>
		/// <exception cref="AFInvalidTimeException">Thrown if <c>queryDate</c> represents an invalid query time.</exception>
		public static AFNamedCollectionList<AFElement> LoadElements(PISystem system, Guid[] ids, object queryDate)
		{
			IList<AFElement> foundElements = AFObject.LoadObjects<AFElement>(system, AFIdentity.Element, 
                ids, queryDate, out AFTime time, out IList<Guid> missingIds);

			if (missingIds != null && missingIds.Count > 0)
			{
				LoadReferencedObjects(system, missingIds, time, null, foundElements, false);
			}
			AFCache.SponsorCreated(foundElements);
			return new AFNamedCollectionList<AFElement>(AFIdentity.Element, AFCollectionType.NoAutoCheckOutUserDefined, foundElements, null);
		}

		/// <summary>
		/// 	Takes a list of <see cref="AFElement"/> objects and loads them (including
		/// 	its attributes) to the depth indicated.  In other words, elements that
		/// 	are children of the given elements are also loaded (a depth of 1).  From there, a depth of 2
		/// 	would load all the children's children.
		/// </summary>
		/// <param name="elements">The <see cref="AFElement"/>s to load.</param>
		/// <param name="fullLoad">If true, the element header is loaded also.</param>
		/// <param name="depth">The depth of child elements to load.</param>
		/// <param name="maxCount">The maximum number of elements to return.</param>
		/// <returns>An <see cref="AFNamedCollectionList{AFElement}"/> of all the <see cref="AFElement"/> objects found and / or loaded.
        /// <para />This set contains the depth of elements specified by <c>depth</c>.</returns>
		public static AFNamedCollectionList<AFElement> LoadElementsToDepth(IList<AFElement> elements, bool fullLoad, int depth, int maxCount)
		{
			if (fullLoad)
			{
				LoadElements(elements);
			}
			AFNamedCollectionList<AFElement> list = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
			if (elements == null || elements.Count == 0)
			{
				return list;
			}

			int i = 0;
			int total = 0;
			IList<AFElement> toBeLoaded = elements;
			// The walk stops at the depth limit, at maxCount, or when a level brings no new
			// elements. For example, depth 2 loads the children and then the grandchildren.
			while (i < depth && total < maxCount && toBeLoaded.Count > 0)
			{
				AFNamedCollectionList<AFElement> sublist = LoadElementReferences(toBeLoaded);

				// Create a simple List to include elements that had 
				// alerady referenced elements which we have fully loaded now.
				toBeLoaded = new List<AFElement>(sublist.Count);

				// Add loaded reference elements to the total list
				foreach (AFElement childelem in sublist)
				{
					// The Contains check on a growing list keeps elements reached by two paths
					// from being counted twice, at a cost linear in the size of the list.
					if (!list.Contains(childelem))
					{
						list.Add(childelem);
						toBeLoaded.Add(childelem);
						total++;
						// maxCount limits only the number of elements added to the result; the
						// level that was already fetched is not cut short at the server.
						if (total >= maxCount)
						{
							break;	// stop adding elements
						}
					} 
				}

				// everthime add slightly deeper elements
				if (fullLoad)
				{
					// Only the newly added elements are fully loaded, so the next level starts
					// from objects whose data is already present.
					LoadElements(toBeLoaded);
				}
				i++;	// increment to next depth
			}

			AFCache.SponsorCreated(list);

			return list;
		}

		#endregion
	}
}
