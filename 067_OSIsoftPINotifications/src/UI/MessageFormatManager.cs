/*
 * Gives out view models for the delivery formats of one format context and keeps exactly one view
 * model per DeliveryFormat instance. Wrap looks up or adds an entry in _viewModels, and every
 * getter and factory method goes through it, so the UI always edits the same object. A channel's
 * formats are read from the context on its first GetFormats call and filtered from the list after
 * that. Save writes every view model, then the context's formats. Until then, edits stay in the
 * view models and in the context's DeliveryFormats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The formats of one format context (the PI system's global formats, or a notification rule's) as view models;
    /// the same format always gives the same view model. Nothing is stored before Save.
    /// </summary>
    public class MessageFormatManager : IMessageFormatManager
    {
        private readonly IMessageFormatContext _context;
        /// <summary>
        /// All view models handed out so far, from any channel; Wrap adds to it and DeleteFormat
        /// removes from it.
        /// </summary>
        private readonly List<MessageFormatViewModel> _viewModels = new List<MessageFormatViewModel>();
        /// <summary>
        /// Channels whose formats have already been read from the context; HashSet.Add returns
        /// false for a channel seen before.
        /// </summary>
        private readonly HashSet<Guid> _loadedChannels = new HashSet<Guid>();

        public MessageFormatManager(IMessageFormatContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            _context = context;
        }

        public IEnumerable<MessageFormatViewModel> GetFormats()
        {
            var formats = new List<MessageFormatViewModel>();
            foreach (AFPlugIn plugIn in _context.PISystem.DeliveryChannelPlugIns)
            {
                // Builds a new list on each call; because GetFormats(Guid) marks each channel as
                // loaded, the context is read only for channels not loaded yet.
                formats.AddRange(GetFormats(plugIn.ID));
            }
            return formats;
        }

        public IEnumerable<MessageFormatViewModel> GetFormats(Guid deliveryChannelPluginGuid)
        {
            // The context's formats are read once per channel; later reads return the view models already made.
            if (_loadedChannels.Add(deliveryChannelPluginGuid))
            {
                foreach (var format in _context.DeliveryFormats.GetDeliveryFormatsForDeliveryChannel(deliveryChannelPluginGuid))
                {
                    Wrap(format);
                }
            }
            // NewFormat and CopyFormat also add to _viewModels, so formats created here show up in
            // this result even before any Save.
            return _viewModels.Where(vm => vm.DeliveryChannelPluginId == deliveryChannelPluginGuid).ToList();
        }

        public MessageFormatViewModel GetFormatForSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            return Wrap(_context.DeliveryFormats.GetExplicitDeliveryFormatForSubscriber(subscriber));
        }

        public MessageFormatViewModel GetInheritedFormatForSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            AFObject inheritedFrom;
            // Where the format is inherited from is ignored; only the format itself is wrapped.
            return Wrap(_context.DeliveryFormats.GetInheritedDeliveryFormatForSubscriber(subscriber, out inheritedFrom));
        }

        public void SetFormatForSubscriber(AFNotificationRuleSubscriber subscriber, MessageFormatViewModel format)
        {
            // A null view model passes null, so the subscriber is left with no format chosen here.
            _context.DeliveryFormats.SetDeliveryFormatForSubscriber(subscriber, format == null ? null : format.Format);
        }

        public MessageFormatViewModel NewFormat(string name, Guid deliveryChannelId)
        {
            return Wrap(_context.DeliveryFormats.AddFormat(name, deliveryChannelId));
        }

        public void DeleteFormat(MessageFormatViewModel vm)
        {
            if (vm == null)
            {
                return;
            }
            // The view model is dropped first, so Save no longer writes it once its format has
            // been removed from the context.
            _viewModels.Remove(vm);
            _context.DeliveryFormats.RemoveFormat(vm.Format);
        }

        public void Save()
        {
            // Loops over a copy of the list, so the list itself can change while the saves run
            // without breaking the loop. Every view model is saved before DeliveryFormats.Save
            // runs.
            foreach (var vm in _viewModels.ToList())
            {
                vm.Save();
            }
            _context.DeliveryFormats.Save();
        }

        public MessageFormatViewModel CopyFormat(MessageFormatViewModel vm, string name = null)
        {
            if (name == null)
            {
                // When no name is given, a format named "Alarm" becomes "Alarm - " followed by the
                // localized N_Copy text.
                name = string.Format("{0} - {1}", vm.Name, LocalizedResources.N_Copy);
            }
            return Wrap(_context.DeliveryFormats.AddFormatCopy(vm.Format, name));
        }

        private MessageFormatViewModel Wrap(DeliveryFormat format)
        {
            if (format == null)
            {
                return null;
            }
            // Matching is by reference, so an existing view model is reused only when the context
            // returns the very same DeliveryFormat object.
            var vm = _viewModels.FirstOrDefault(v => ReferenceEquals(v.Format, format));
            if (vm == null)
            {
                vm = new MessageFormatViewModel(format, _context);
                _viewModels.Add(vm);
            }
            return vm;
        }
    }
}
