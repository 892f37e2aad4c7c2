/*
 * Keeps a notification rule subscriber in step with service data, and finds subscribers by ID.
 * GetChanges writes this subscriber's settings into a dcNotificationRuleSubscriber header and then
 * walks the child collection. UpdateHeaderImplementation and UpdateData read headers back, flag
 * each difference through SetBool, and drop subscribers whose contact template cannot be found.
 * Child subscribers live in _subscribers, which CreateSubCollections must create before UpdateData
 * loads them. GetContactTemplate resolves and caches the contact template, and the static
 * FindNotificationRuleSubscriber overloads search a rule's or template's subscriber tree
 * depth-first, optionally under a given parent.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using AF = OSIsoft.AF;
using System.Linq;

namespace OSIsoft.AF.Notification
{
	public sealed partial class AFNotificationRuleSubscriber
	{


		/// <summary>
		/// Applies the action to this object first and then passes the same action to the child
		/// collection, so the whole subtree receives it.
		/// </summary>
		internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);
			if (_subscribers != null)
			{
				_subscribers.UpdateObjectAndChildren(action, newValue);
			}
		}

		/// <summary>
		/// A header is appended to SubscribersList only for a standalone top-level subscriber or an
		/// overridden one. Children are walked unless this subscriber is deleted. Nothing at all is
		/// emitted when the parent collection is a reference collection.
		/// </summary>
		internal override void GetChanges(OSIsoft.AF.Service.IdcObjectData changes,
			OSIsoft.AF.Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			OSIsoft.AF.Service.IdcObjectHeader sendingHeader = new OSIsoft.AF.Service.dcNotificationRuleSubscriber();  //this is the header in the data we are going to send.
			base.GetChanges(changes, sendingHeader, parentCollection, idx);    //go to base class to get updates on main class
																			   // Do not want to append the children of refColl objects into the array.  Only the parent.
			if (parentCollection == null || !parentCollection.IsRefCollection)
			{
				if ((!IsDefinedByTemplate && Parent == null) || IsOverridden) // add if overridden direct subscribers such as individuals.  Templates list will not be overridden.
				{
					OSIsoft.AF.Service.dcNotificationRuleSubscriber myheader = sendingHeader as OSIsoft.AF.Service.dcNotificationRuleSubscriber;
					myheader.ContactTemplateID = _contactTemplateID;
					myheader.ConfigString = _configString;
					// Unset nullable settings are sent as -1, which UpdateHeaderImplementation
					// reads as "keep the current value". A set value is sent in ticks; for
					// example, a 5-minute escalation timeout is sent as 3000000000.
					myheader.EscalationTimeout = _escalationTimeout != null ? ((TimeSpan)_escalationTimeout).Ticks : -1;
					myheader.MaximumRetries = _maximumRetries != null ? (int)_maximumRetries : -1;
					myheader.NotifyOption = (short)_notifyOption;
					// Guid.Empty marks a subscriber that sits directly under the rule or template
					// rather than under another subscriber.
					myheader.ParentSubscriberID = Parent != null ? Parent.ID : Guid.Empty;
					myheader.RetryInterval = _retryInterval != null ? ((TimeSpan)_retryInterval).Ticks : -1;
					myheader.DeliveryFormat = _deliveryFormat;

					if (IsDefinedByTemplate)
					{
						myheader.ID = _subscriberDefinedOnTemplateID; //other side will get this id and try to find the template based on this. see AFObject.UpdateData
					}
					myheader.Order = this.Order;

					((OSIsoft.AF.Service.IdcNotificationRuleObjectData)changes).SubscribersList.Add(myheader); //add to subscriberlist. This is subscribers that belongs to notification/subscribers list
				}
                // Children receive the header built above as their context, so their entries are
                // emitted even when this subscriber's own header was not added to the list.
                if (!IsDeleted && _subscribers != null)
				{
					_subscribers.GetChanges(changes, sendingHeader);   //This is subscribers that belongs to supbscribers. 			
				}
			}
		} //end GetChanges


		/// <summary>
		/// Copies each field from the incoming header when it differs and calls SetBool, so the
		/// return value reports whether anything changed. When the header is not a subscriber
		/// header, the method returns the base result unchanged.
		/// </summary>
		internal override bool UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
		{
			bool bUpdate = base.UpdateHeaderImplementation(data, header);

			OSIsoft.AF.Service.dcNotificationRuleSubscriber myheader = header as OSIsoft.AF.Service.dcNotificationRuleSubscriber;
			if (myheader == null) { return bUpdate; };
			if (_contactTemplateID != myheader.ContactTemplateID)
			{
				SetBool(ref bUpdate);
				_contactTemplateID = myheader.ContactTemplateID;
			}

			//if we can not find the contacttemplate or template, remove this subscriber since it's no valid, otherwise interface will crash.
			if (ContactTemplate == null || (IsDefinedByTemplate && SubscriberDefinedOnTemplate == null))
			{
				// The subscriber is removed in load mode, but the remaining fields below are still
				// copied onto this instance.
				this.ParentCollection<AFNotificationRuleSubscribers>().RemoveItemInternal(this, AFCollectionMode.InLoad);
			}

			if (!AFSupport.StringCompare(_configString, myheader.ConfigString))
			{
				SetBool(ref bUpdate);
				_configString = myheader.ConfigString;
			}

			// A value of -1 means the sender had no value, so the local setting is kept rather
			// than cleared.
			if (myheader.EscalationTimeout != -1)
			{
				if (EscalationTimeout.Ticks != myheader.EscalationTimeout)
				{
					SetBool(ref bUpdate);
					_escalationTimeout = new TimeSpan(myheader.EscalationTimeout);
				}
			}

			// The same -1 rule applies here: an unset retry count never overwrites a local one.
			if (myheader.MaximumRetries != -1 && MaximumRetries != myheader.MaximumRetries)
			{
				SetBool(ref bUpdate);
				_maximumRetries = myheader.MaximumRetries;
			}

			// GetChanges always fills NotifyOption, DeliveryFormat and Order, so these fields are
			// compared and copied without a sentinel.
			if ((short)_notifyOption != myheader.NotifyOption)
			{
				SetBool(ref bUpdate);
				_notifyOption = (AFNotifyOption)myheader.NotifyOption;
			}

			if (myheader.RetryInterval != -1)
			{
				if (RetryInterval.Ticks != myheader.RetryInterval)
				{
					SetBool(ref bUpdate);
					_retryInterval = new TimeSpan(myheader.RetryInterval);
				}
			}

			if (myheader.DeliveryFormat != _deliveryFormat)
			{
				SetBool(ref bUpdate);
				_deliveryFormat = myheader.DeliveryFormat;
			}

			if (myheader.Order != _order)
			{
				SetBool(ref bUpdate);
				_order = myheader.Order;
			}

			return bUpdate;
		}

		/// <summary>
		/// After the base update, this method loads child subscribers from this subscriber's
		/// dictionary in ChildSubscribers. For a subscriber not defined by a template, the
		/// dictionary is first reconciled against the contact template's children. Entries whose
		/// contact template is no longer a child are dropped, and a default entry is added for each
		/// child that has none.
		/// </summary>
		internal override bool UpdateData(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool bUpdate = base.UpdateData(data, header, raiseEvents, inLoad);

			if (!IsDeleted)
			{
				// Null-conditional access gives null when there is no parent collection or no
				// entry with this name. Null does not equal true, so in that case nothing is
				// removed.
				bool? isdefinedonparent = this.ParentCollection<AFNotificationRuleSubscribers>()?[Name]?.IsDefinedByTemplate;
				if (isdefinedonparent == true)  //remove it if name exist conflicts with parent template subscriber
				{
					this.ParentCollection<AFNotificationRuleSubscribers>().RemoveItemInternal(this, AFCollectionMode.InLoad);
				}

				// Ensures that _subscribers exists before it is loaded below.
				CreateSubCollections();

				OSIsoft.AF.Service.IdcNotificationRuleObjectData myheader = data as OSIsoft.AF.Service.IdcNotificationRuleObjectData;
				AFCollectionMode addMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
				// When the data has no dictionary for this subscriber, an empty one is created and
				// registered so the loop below can fill it.
				if (!myheader.ChildSubscribers.TryGetValue(header.UniqueID, out var subheaders))
				{
					subheaders = new System.Collections.Generic.Dictionary<Guid, OSIsoft.AF.Service.dcNotificationRuleSubscriber>();
					myheader.ChildSubscribers.Add(ID, subheaders);
				}
				if (!IsDefinedByTemplate) // if it's defined by template, it will use template's subscriber folder directly, otherwise need to loaded from data.
				{
					// StartLoadInProgress guards against re-entry; when it returns false, the
					// children are not reloaded. FinishLoadInProgress in the finally block
					// releases the guard even if loading throws.
					if (ContactTemplate.StartLoadInProgress())
					{
						try
						{
							// ToList takes a snapshot of the values so entries can be removed from
							// the dictionary during the loop.
							foreach (OSIsoft.AF.Service.dcNotificationRuleSubscriber h in subheaders.Values.ToList())
							{
								if (!ContactTemplate.NotificationContactTemplates.Contains(h.ContactTemplateID))
								{
									subheaders.Remove(h.ID);    //child has been removed
								}
							}
							for (var idx = 0; idx < ContactTemplate.NotificationContactTemplates.Count; idx++)   //simulate template's AFDict data if missing these, as SubscriberDefinedOnTemplate need a cached subscriberheader dict on the template
							{
								AFNotificationContactTemplate sub = ContactTemplate.NotificationContactTemplates[idx];
								Guid id = AFGuid.GenerateNotificationRuleSubscriberID(_subscribers, sub);
								// An entry is added only when no entry with this ID exists. Its
								// Order is the child's index, so the third child gets Order 2, and
								// -1 marks unset timing and retry values.
								if (!subheaders.ContainsKey(id))
								{
									subheaders.Add(id, new OSIsoft.AF.Service.dcNotificationRuleSubscriber() { ConfigString = "", ContactTemplateID = sub.ID, EscalationTimeout = -1, ID = id, MaximumRetries = -1, NotifyOption = (short)AFNotifyOption.Default, Order = idx, ParentSubscriberID = ID, RetryInterval = -1 });
								}
							}
							// Entries are loaded in ascending Order. SetBool records a change when
							// Load reports one.
							if (_subscribers.Load(data, subheaders.Values.OrderBy(c => c.Order).Cast<OSIsoft.AF.Service.IdcObjectHeader>().ToList(), addMode))
							{
								SetBool(ref bUpdate);
							}
						}
						finally
						{
							ContactTemplate.FinishLoadInProgress();
						}
					}
				}
			}
			return bUpdate;
		}

		/// <summary>
		/// Only the parent collection is told the new name. Without a parent collection, the call
		/// does nothing.
		/// </summary>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			AFNotificationRuleSubscribers parent = this.ParentCollection<AFNotificationRuleSubscribers>();
			if (parent != null)
			{
				parent.ChangeItemName(this, newName);
			}
		}

		/// <summary>
		/// Checks the new name against the other members of the parent collection and reports
		/// problems under the parameter name "name".
		/// </summary>
		protected override void ValidateNameInParentCollection(string newName)
		{
			this.ValidateName<AFNotificationRuleSubscriber>((AFCollection)this.ParentCollection<AFNotificationRuleSubscribers>(), newName, "name");
		}

		/// <summary>
		/// A template-defined subscriber defers to its template subscriber. Otherwise the cached
		/// _contactTemplate is used, and outside load it is cleared first if it has been deleted.
		/// When nothing is cached and an ID is known, load mode searches the manager's contact
		/// templates. Normal mode calls FindNotificationContactTemplate instead; if that fails,
		/// this subscriber is marked deleted and its ID is cleared, so later calls return null
		/// without searching.
		/// </summary>
		internal AFNotificationContactTemplate GetContactTemplate(bool inLoad)
		{
			if (IsDefinedByTemplate && SubscriberDefinedOnTemplate != null)
			{
				return SubscriberDefinedOnTemplate.GetContactTemplate(inLoad);
			}
			if (!inLoad && _contactTemplate != null && _contactTemplate.IsDeleted)
			{
				_contactTemplate = null;
			}
			if (_contactTemplate == null && _contactTemplateID != Guid.Empty && this.PISystem != null)
			{
				if (inLoad)
				{
					_contactTemplate = this.PISystem.Manager.NotificationContactTemplates.FindObject((AFObject)this.PISystem, _contactTemplateID, true);
				}
				else
				{
					_contactTemplate = AFNotificationContactTemplate.FindNotificationContactTemplate(this.PISystem, _contactTemplateID);
					if (_contactTemplate == null)
					{
						IsDeleted = true;
						_contactTemplateID = Guid.Empty;
					}
				}
			}
			return _contactTemplate;
		}

		/// <summary>
		/// Throws InvalidOperationException when the property is fixed by a template. With
		/// checkContactTemplate set, having any contact template ID also counts as fixed.
		/// </summary>
		private void CheckIsDefinedOnTemplate(string propertyName, bool checkContactTemplate = false)
		{
			if (IsDefinedByTemplate || (checkContactTemplate && _contactTemplateID != Guid.Empty))
			{
				throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, propertyName, FriendlyName()));
			}
		}

		/// <summary>
		/// Creates the copy under parentCollection without auto-created children, then copies the
		/// settings and the database or system link. Each child is then copied recursively into the
		/// copy's own collection, and only after that is the copy added in load mode.
		/// </summary>
		internal void CopyTo(AFNotificationRuleSubscribers parentCollection)
		{
			AFNotificationRuleSubscriber copy = new AFNotificationRuleSubscriber(parentCollection, ContactTemplate, false);
			copy._configString = _configString;
			copy._contactTemplate = _contactTemplate;
			copy._contactTemplateID = _contactTemplateID;
			copy._deliveryChannel = _deliveryChannel;
			copy._description = _description;
			copy._escalationTimeout = _escalationTimeout;
			copy._maximumRetries = _maximumRetries;
			copy._notifyOption = _notifyOption;
			copy._order = _order;
			copy._retryInterval = _retryInterval;
			copy._deliveryFormat = _deliveryFormat;
			if (MyDatabase != null)
			{
				copy.MyDatabase = MyDatabase;
			}
			else if (this.PISystem != null)
			{
				copy.PISystem = this.PISystem;
			}
			foreach (AFNotificationRuleSubscriber child in Subscribers)
			{
				child.CopyTo(copy.Subscribers);
			}
			parentCollection.AddItemInternal(copy, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
		}

		/// <summary>
		/// A plain re-entry flag for delivery channel loading, unlike the interlocked flag below.
		/// It returns false while a load is already running, and FinishLoadingDeliveryChannel must
		/// be called to clear it.
		/// </summary>
		private bool StartLoadingDeliveryChannel()
		{
			if (_isLoadingDeliveryChannel)
			{
				return false;
			}
			_isLoadingDeliveryChannel = true;
			return true;
		}

		private void FinishLoadingDeliveryChannel()
		{
			_isLoadingDeliveryChannel = false;
		}

		private bool StartSettingDeliveryChannelConfigString()
		{
			// Swaps 0 to 1 atomically. Only the caller that made the swap gets true, and any other
			// caller gets false until FinishSettingDeliveryChannelConfigString stores 0 again.
			return System.Threading.Interlocked.CompareExchange(ref _isSettingDeliveryChannelConfigString, 1, 0) == 0;
		}

		private void FinishSettingDeliveryChannelConfigString()
		{
			System.Threading.Interlocked.Exchange(ref _isSettingDeliveryChannelConfigString, 0);
		}

		public static AFNotificationRuleSubscriber FindNotificationRuleSubscriber(AFNotificationRuleTemplate template, Guid id)
		{
			return FindNotificationRuleSubscriber(template, id, Guid.Empty);
		}

		public static AFNotificationRuleSubscriber FindNotificationRuleSubscriber(AFNotificationRuleTemplate template, Guid id, Guid parentID)
		{
			// CheckNullOrDeleted validates the template before the private overload searches with
			// inLoad set to false.
			AFObject.CheckNullOrDeleted("template", template);
			return FindNotificationRuleSubscriber(template, id, parentID, false);
		}

		public static AFNotificationRuleSubscriber FindNotificationRuleSubscriber(AFNotificationRule notificationRule, Guid id)
		{
			return FindNotificationRuleSubscriber(notificationRule, id, Guid.Empty);
		}

		public static AFNotificationRuleSubscriber FindNotificationRuleSubscriber(AFNotificationRule notificationRule, Guid id, Guid parentID)
		{
			AFObject.CheckNullOrDeleted("notificationRule", notificationRule);
			if (id == Guid.Empty || notificationRule == null)
			{
				return null;
			}
			// With parentID set, the parent is found first anywhere in the tree, and id is then
			// looked up only among its direct children. Otherwise id is searched for through the
			// whole tree.
			if (parentID != Guid.Empty)
			{
				AFNotificationRuleSubscriber parent = FindNotificationRuleSubscriber(notificationRule.Subscribers, parentID, false);
				if (parent == null)
				{
					return null;
				}
				return parent.Subscribers[id];
			}
			return FindNotificationRuleSubscriber(notificationRule.Subscribers, id, false);
		}

		/// <summary>
		/// Uses the same lookup as the rule overload, but reads the template's subscribers through
		/// GetNotificationRuleSubscribers(inLoad).
		/// </summary>
		private static AFNotificationRuleSubscriber FindNotificationRuleSubscriber(AFNotificationRuleTemplate template, Guid id, Guid parentID, bool inLoad)
		{
			if (id == Guid.Empty || template == null)
			{
				return null;
			}
			if (parentID != Guid.Empty)
			{
				AFNotificationRuleSubscriber parent = FindNotificationRuleSubscriber(template.GetNotificationRuleSubscribers(inLoad), parentID, inLoad);
				if (parent == null)
				{
					return null;
				}
				return parent.Subscribers[id];
			}
			return FindNotificationRuleSubscriber(template.GetNotificationRuleSubscribers(inLoad), id, inLoad);
		}

		/// <summary>
		/// Depth-first search. It checks the collection's own index first, then descends into each
		/// non-deleted child's subscribers in enumeration order and returns the first match. A
		/// deleted match found in a subtree is returned as null, and a null collection also yields
		/// null.
		/// </summary>
		private static AFNotificationRuleSubscriber FindNotificationRuleSubscriber(AFNotificationRuleSubscribers subscribers, Guid id, bool inLoad)
		{
			if (subscribers == null)
			{
				return null;
			}
			// inLoad selects between the two lookup flags: outside load the third argument is
			// true, and during load the fourth is true.
			AFNotificationRuleSubscriber found = subscribers.GetItemTyped(id, false, !inLoad, inLoad);
			if (found != null)
			{
				return found;
			}
			System.Collections.Generic.IEnumerator<AFNotificationRuleSubscriber> en = subscribers.GetEnumerator(!inLoad, inLoad);
			while (en.MoveNext())
			{
				AFNotificationRuleSubscriber child = en.Current;
				if (child != null && !child.IsDeleted)
				{
					found = FindNotificationRuleSubscriber(child.Subscribers, id, inLoad);
					if (found != null)
					{
						if (found.IsDeleted)
						{
							return null;
						}
						return found;
					}
				}
			}
			return null;
		}
	}
}
