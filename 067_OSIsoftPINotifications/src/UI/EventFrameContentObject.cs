/*
 * Builds the content rows for the event frame held in a shared EventFrameContext, with one child
 * per attribute of that event frame and each child holding the content properties that fit the
 * attribute's kind. The constructor builds the rows once. Whenever the context raises
 * EventFrameChanged, it rebuilds them and expands the node again. The editing flag is not driven
 * from inside this class; it follows ChangeIsEditingContentEventFrame messages that arrive through
 * the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PINotifications.Formatting.Content.Metadata;

namespace OSIsoft.PINotifications.UI
{
    public class EventFrameContentObject : ContentObjectViewModel
    {
        private ContentType _contentType;
        private bool _isEditing;
        private SampleOptionViewModel _sampleOption;
        private EventFrameContext _context;

        public EventFrameContentObject(ContentType contentType, IPISystemExplorerContext systemContext, EventFrameContext efContext)
        {
            _contentType = contentType;
            _context = efContext;

            // The subscription asks for weak reference strength. The callback only copies the
            // message's IsEditing flag.
            systemContext.EventAggregator.Subscribe<ChangeIsEditingContentEventFrame>(ChangeIsEditingCallback, ThreadOption.Default, ReferenceStrength.Weak);

            // The rows are built from the context's current frame before the change handler is
            // attached. If that frame is null, ChildObjects stays empty.
            UpdateContents(_context.EventFrame);
            _context.EventFrameChanged += ContextEventFrameChanged;
            _sampleOption = new SampleOptionViewModel(systemContext, efContext);
            IsExpanded = true;
        }

        public SampleOptionViewModel SampleOptionViewModel
        {
            get { return _sampleOption; }
        }

        public EventFrameViewModel SelectedEventFrame
        {
            get { return _context.EventFrame; }
        }

        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                SetAndRaise(ref _isEditing, value, "IsEditing");
            }
        }

        /// <summary>
        /// Lazily yields one named child per attribute, in attribute order. Image files get file,
        /// embedded-image and general properties. Other files get file and general properties. URIs
        /// get URI and general properties. Any other attribute gets every property that is neither
        /// a file, embedded-image nor URI property, so general and all remaining properties are
        /// included.
        /// </summary>
        private IEnumerable<ContentObjectViewModel> GetContents(EventFrameViewModel ef)
        {
            foreach (var attribute in ef.Attributes)
            {
                IEnumerable<ContentPropertyViewModel> props;
                if (attribute.IsFile)
                {
                    if (attribute.IsImageFile)
                    {
                        // The props value is a deferred LINQ query, so CreateProperty runs only
                        // when the child enumerates it.
                        props = _contentType.ContentProperties
                            .Where(pi => pi.IsFileProperty || pi.IsFileWithEmbeddedImageProperty || pi.IsGeneralProperty)
                            .Select(pi => ContentObjectHelper.CreateProperty(attribute, pi)); ;
                    }
                    else
                    {
                        props = _contentType.ContentProperties
                            .Where(pi => pi.IsFileProperty || pi.IsGeneralProperty)
                            .Select(pi => ContentObjectHelper.CreateProperty(attribute, pi));
                    }
                }
                else if (attribute.IsUri)
                {
                    props = _contentType.ContentProperties
                        .Where(pi => pi.IsUriProperty || pi.IsGeneralProperty)
                        .Select(pi => ContentObjectHelper.CreateProperty(attribute, pi));
                }
                else
                {
                    props = _contentType.ContentProperties
                        .Where(pi => !pi.IsFileProperty && !pi.IsFileWithEmbeddedImageProperty && !pi.IsUriProperty)
                        .Select(pi => ContentObjectHelper.CreateProperty(attribute, pi));
                }

                yield return new ContentObjectViewModel(props) { Name = attribute.Name };
            }
        }

        /// <summary>
        /// Rebuilds the rows and re-expands the node. SelectedEventFrame is re-announced by hand
        /// because its getter reads straight from the context and has no setter of its own.
        /// </summary>
        void ContextEventFrameChanged(object sender, EventArgs e)
        {
            UpdateContents(_context.EventFrame);
            IsExpanded = true;
            OnPropertyChanged("SelectedEventFrame");
        }

        private void UpdateContents(EventFrameViewModel ef)
        {
            // Clearing first means a switch to a null event frame leaves no stale rows from the
            // previous frame.
            ChildObjects.Clear();
                if (ef != null)
                {
                    foreach (var cob in GetContents(ef))
                    {
                        ChildObjects.Add(cob);
                    }
                }
        }

        /// <summary>
        /// A null message is ignored. Otherwise the IsEditing setter raises the change notification
        /// through SetAndRaise.
        /// </summary>
        private void ChangeIsEditingCallback(ChangeIsEditingContentEventFrame msg)
        {
            if (msg != null)
            {
                IsEditing = msg.IsEditing;
            }
        }
    }
}
