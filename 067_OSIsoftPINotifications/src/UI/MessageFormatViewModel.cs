using System;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// One message format (DeliveryFormat) in the formats list of a format context (global or a notification rule's).
    /// Edits of name and default stay in the view model until Save writes them to the context's formats.
    /// </summary>
    public class MessageFormatViewModel : ViewModelBase
    {
        private string _name;
        private bool _isExplicitDefault;
        private object _editor;
        private IEditorAccessor _editorAccessor;

        public MessageFormatViewModel(DeliveryFormat format, IMessageFormatContext context)
        {
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }
            Format = format;
            Context = context;
            Load();
        }

        /// <summary>The format itself.</summary>
        public DeliveryFormat Format { get; private set; }

        /// <summary>The context (PI system, database, rule) the format belongs to.</summary>
        public IMessageFormatContext Context { get; private set; }

        public Guid Id
        {
            get { return Format.ID; }
        }

        public Guid DeliveryChannelPluginId
        {
            get { return Format.DeliveryChannelPluginID; }
        }

        public string Name
        {
            get { return _name; }
            set { SetAndRaise(ref _name, value); }
        }

        public bool IsReadOnly
        {
            get { return Format.IsReadOnly || (Context != null && Context.IsReadOnly); }
        }

        /// <summary>
        /// Shown in the formats list: the PI system has the format's delivery channel plug-in.
        /// </summary>
        public bool IsListed
        {
            get
            {
                var system = Context != null ? Context.PISystem : Format.PISystem;
                return system != null && system.DeliveryChannelPlugIns[Format.DeliveryChannelPluginID] != null;
            }
        }

        /// <summary>
        /// The format is the explicit default of its delivery channel in its context.
        /// </summary>
        public bool IsExplicitDefault
        {
            get { return _isExplicitDefault; }
            set { SetAndRaise(ref _isExplicitDefault, value); }
        }

        /// <summary>
        /// The editor of the format's delivery channel (its plug-in's editor factory), loaded with the format; made when
        /// first shown (MessageView's editor area). When the factory fails, an ErrorFallbackEditor with the reason; null
        /// when the PI system has no configuration for the channel's plug-in.
        /// </summary>
        public object Editor
        {
            get
            {
                if (_editor == null)
                {
                    try
                    {
                        var system = Context != null ? Context.PISystem : Format.PISystem;
                        var factory = DeliveryChannelHelper.GetDeliveryChannelEditorFactory(system, DeliveryChannelPluginId);
                        if (factory == null)
                        {
                            // No configuration for the channel's plug-in: no editor.
                            return null;
                        }
                        object editor = factory.GetEditor();
                        IEditorAccessor accessor = DuckType.Create<IEditorAccessor>(editor);
                        accessor.Load(Format, Context, null);
                        _editorAccessor = accessor;
                        _editor = editor;
                    }
                    catch (Exception ex)
                    {
                        var errorViewModel = new ErrorFallbackEditorViewModel();
                        errorViewModel.SetException(ex, ex.Message);
                        _editor = new ErrorFallbackEditor { DataContext = errorViewModel };
                    }
                }
                return _editor;
            }
        }

        /// <summary>
        /// Reads name and default state from the format and its context.
        /// </summary>
        public void Load()
        {
            Name = Format.Name;
            var defaultFormat = Context == null ? null : Context.DeliveryFormats.GetExplicitDefaultDeliveryFormat(Format.DeliveryChannelPluginID);
            IsExplicitDefault = defaultFormat != null && (ReferenceEquals(defaultFormat, Format) || defaultFormat.ID == Format.ID);
        }

        /// <summary>
        /// Writes a changed name and default state to the context's formats (stored there on IMessageFormatManager.Save).
        /// </summary>
        public void Save()
        {
            if (IsReadOnly || Context == null)
            {
                return;
            }
            // The editor's edits go into the format first (only an editor that was shown has any).
            if (_editorAccessor != null)
            {
                _editorAccessor.Save(Format);
            }
            var formats = Context.DeliveryFormats;
            if (_name != Format.Name)
            {
                if (Format.ID == Guid.Empty || !formats.RenameDeliveryFormat(Format.ID, _name))
                {
                    Format.Name = _name;
                }
            }
            var defaultFormat = formats.GetExplicitDefaultDeliveryFormat(Format.DeliveryChannelPluginID);
            bool wasDefault = defaultFormat != null && defaultFormat.ID == Format.ID;
            if (_isExplicitDefault && !wasDefault)
            {
                formats.SetDefaultDeliveryFormat(Format.ID);
            }
            else if (!_isExplicitDefault && wasDefault)
            {
                var plugIn = Context.PISystem == null ? null : Context.PISystem.DeliveryChannelPlugIns[Format.DeliveryChannelPluginID];
                if (plugIn != null)
                {
                    formats.ClearDefaultDeliveryFormat(plugIn.Name);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
