/*
 * Keeps an editable, in-memory view of a PI System's delivery formats and holds additions and
 * deletions back until Save writes them. _formats holds both loaded and added formats and is what
 * renames search. _addedFormats and _deletedFormats record the pending changes. Save applies
 * deletions first, then creates the added formats in the PI System and pushes names and properties
 * for the rest. Subscriber and inherited lookups return null, and the default-setting methods do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Formatting
{
	internal class GlobalDeliveryFormats : IDeliveryFormats
	{
		public GlobalDeliveryFormats(PISystem piSystem)
		{
			_piSystem = piSystem;
			_formats = new ObservableCollection<DeliveryFormat>();
			_addedFormats = new List<DeliveryFormat>();
			_deletedFormats = new List<DeliveryFormat>();
		}

		public DeliveryFormat AddFormat(string name, Guid deliveryChannelPluginId)
		{
			DeliveryFormat newFormat = null;
			// The format is created with an empty ID and no owner; Save replaces both once the PI
			// System has created the matching format.
			newFormat = new DeliveryFormat(name, deliveryChannelPluginId, null, _piSystem, Guid.Empty, null, false);
			_addedFormats.Add(newFormat);
			_formats.Add(newFormat);
			return newFormat;
		}

		public DeliveryFormat AddFormatCopy(DeliveryFormat format, string name)
		{
			var deliveryChannel = _piSystem.DeliveryChannelPlugIns[format.DeliveryChannelPluginID];
			DeliveryFormat newFormat = null;
			newFormat = AddFormat(name, format.DeliveryChannelPluginID);
			foreach (var property in format.Properties)
			{
				newFormat.Properties.Add(property.Key, property.Value);
			}
			return newFormat;
		}

		public void RemoveFormat(DeliveryFormat format)
		{
			// A format added since the last Save is simply dropped. A loaded format is queued so
			// that Save deletes it from the PI System.
			if (_addedFormats.Contains(format))
				_addedFormats.Remove(format);
			else
				_deletedFormats.Add(format);
			_formats.Remove(format);
		}

		public DeliveryFormat GetDefaultDeliveryFormat(Guid deliveryChannelPluginId)
		{
			// A channel's default format is the one whose own ID equals the plugin ID.
			// SingleOrDefault throws if more than one format matches.
			var defaultFormat = (from f in _piSystem.DeliveryFormats
								 where f.DeliveryChannelPlugIn.ID == deliveryChannelPluginId && f.ID == deliveryChannelPluginId
								 select f).SingleOrDefault();
			if (defaultFormat == null)
				return null;
			return new DeliveryFormat(defaultFormat, false);
		}

		public DeliveryFormat GetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber)
		{
			// Returns null for every subscriber; the inherited and explicit subscriber lookups
			// below return null in the same way.
			return null;
		}

		public IReadOnlyList<DeliveryFormat> GetDeliveryFormatsForDeliveryChannel(Guid deliveryChannelPluginGuid)
		{
			IReadOnlyList<DeliveryFormat> formats = new List<DeliveryFormat>();
			// Loaded formats are tracked once per ID; a format already tracked is returned as the
			// tracked instance.
			formats = (from f in _piSystem.DeliveryFormats
					   where f.DeliveryChannelPlugIn.ID == deliveryChannelPluginGuid
					   select new DeliveryFormat(f.Name, deliveryChannelPluginGuid, f.Properties, _piSystem, f.ID, f.Owner, false)).ToList();
			foreach (var format in formats)
				if (!_formats.Any(t => t.ID == format.ID))
					_formats.Add(format);
			return formats.Select(f => _formats.First(t => t.ID == f.ID)).ToList();
		}

		public void SetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, DeliveryFormat format)
		{ }

		public DeliveryFormat GetInheritedDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, out AFObject inheritedFrom)
		{
			inheritedFrom = null;
			return null;
		}

		public DeliveryFormat GetExplicitDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber)
		{
			return null;
		}

		public void SetDefaultDeliveryFormat(Guid formatId)
		{ }

		public void ClearDefaultDeliveryFormat(string deliveryChannelName)
		{ }

		public DeliveryFormat GetExplicitDefaultDeliveryFormat(Guid deliveryChannelPluginGuid)
		{
			return GetDefaultDeliveryFormat(deliveryChannelPluginGuid);
		}

		public DeliveryFormat GetInheritedDefaultDeliveryFormat(Guid deliveryChannelPluginGuid, out AFObject defaultFrom)
		{
			defaultFrom = null;
			return null;
		}

		public bool RenameDeliveryFormat(Guid id, string newName)
		{
			var trimmedNewName = newName.Trim();
			// The rename fails if another tracked format already has the trimmed name or if the ID
			// is not tracked. The name comparison is case-sensitive.
			if (!_formats.Any(f => f.ID != id && f.Name == trimmedNewName))
			{
				var renameFormat = _formats.FirstOrDefault(f => f.ID == id);
				if (renameFormat != null)
				{
					renameFormat.Name = newName;
					return true;
				}
			}
			return false;
		}

		public void Save()
		{
			// Deletions run first; the loop below then creates or updates every remaining tracked
			// format.
			foreach (var deletedFormat in _deletedFormats)
			{
				RemoveFormat(deletedFormat.ID);
			}
			_deletedFormats.Clear();
			foreach (var format in _formats)
			{
				if (_addedFormats.Contains(format))
				{
					// If no plugin matches, the format stays in _addedFormats and is tried again
					// on the next Save.
					var newFormat = AddFormatToPISystem(format.Name, format.DeliveryChannelPluginID);
					if (newFormat != null)
					{
						// The local object takes the new ID and owner, so later saves update the
						// format instead of creating it again.
						format.ID = newFormat.ID;
						format.Owner = newFormat.Owner;
						_addedFormats.Remove(format);
						foreach (var property in format.Properties)
						{
							newFormat.Properties.Add(property.Key, property.Value);
						}
					}
				}
				else
				{
					// Existing formats are matched by ID; a format the PI System no longer has is
					// skipped.
					var formatToUpdate = _piSystem.DeliveryFormats.FirstOrDefault(f => f.ID == format.ID);
					if (formatToUpdate != null)
					{
						formatToUpdate.Name = format.Name;
						//Only the global format can have an ID equal to the ID of the delivery channel.
						if (formatToUpdate.ID == formatToUpdate.DeliveryChannelPlugIn.ID)
						{
							_piSystem.DeliveryFormats.Add(formatToUpdate);
						}
						foreach (var property in format.Properties)
						{
							// Existing keys are overwritten and new keys are added; keys that
							// exist only in the PI System are left untouched.
							if (formatToUpdate.Properties.ContainsKey(property.Key))
								formatToUpdate.Properties[property.Key] = property.Value;
							else
								formatToUpdate.Properties.Add(property.Key, property.Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the format from the PI System at once, unlike the object overload, which only
		/// queues the removal for Save.
		/// </summary>
		public void RemoveFormat(Guid id)
		{
			_piSystem.DeliveryFormats.Remove(id);
		}

		public AFDeliveryFormat AddFormatToPISystem(string name, Guid id)
		{
			// A null plugin lookup leads to a null return, which Save treats as not yet created.
			AFPlugIn deliveryChannel = _piSystem.DeliveryChannelPlugIns[id];
			if (deliveryChannel != null)
				return _piSystem.DeliveryFormats.Add(name, deliveryChannel);
			return null;
		}

		private readonly PISystem _piSystem;
		private ObservableCollection<DeliveryFormat> _formats;
		private IList<DeliveryFormat> _addedFormats;
		private IList<DeliveryFormat> _deletedFormats;
	}
}
