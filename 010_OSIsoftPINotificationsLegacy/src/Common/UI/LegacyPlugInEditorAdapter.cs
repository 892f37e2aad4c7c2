namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    using OSIsoft.AF.Notification;
    using OSIsoft.AN.UI;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Lets ContactOptionsContainer host a delivery channel's own editor control (the channel's
    /// EditorType, built with the channel) as an <see cref="IPlugInEditor"/>. Editors derived from
    /// <see cref="PlugInEditor"/> supply the dirty state, read-only flag and configuration string.
    /// </summary>
    internal class LegacyPlugInEditorAdapter : IPlugInEditor
    {
        private readonly Control _editor;
        private readonly PlugInEditor _plugInEditor;
        private bool _readOnly;
        private bool _getTestString;

        public LegacyPlugInEditorAdapter(Control editor)
        {
            _editor = editor ?? throw new ArgumentNullException(nameof(editor));
            _plugInEditor = editor as PlugInEditor;
        }

        public event EventHandler IsDirtyChanged
        {
            add { if (_plugInEditor != null) _plugInEditor.IsDirtyChanged += value; }
            remove { if (_plugInEditor != null) _plugInEditor.IsDirtyChanged -= value; }
        }

        public AnchorStyles Anchor
        {
            get { return _editor.Anchor; }
            set { _editor.Anchor = value; }
        }

        public int Height
        {
            get { return _editor.Height; }
            set { _editor.Height = value; }
        }

        public int Width
        {
            get { return _editor.Width; }
            set { _editor.Width = value; }
        }

        public bool Enabled
        {
            get { return _editor.Enabled; }
            set { _editor.Enabled = value; }
        }

        public bool ReadOnly
        {
            get { return _plugInEditor != null ? _plugInEditor.ReadOnly : _readOnly; }
            set
            {
                if (_plugInEditor != null) _plugInEditor.ReadOnly = value;
                else _readOnly = value;
            }
        }

        public bool IsDirty => _plugInEditor != null && _plugInEditor.IsDirty;

        public Control Parent
        {
            get { return _editor.Parent; }
            set { _editor.Parent = value; }
        }

        public bool GetTestString
        {
            get { return _plugInEditor != null ? _plugInEditor.GetTestString : _getTestString; }
            set
            {
                if (_plugInEditor != null) _plugInEditor.GetTestString = value;
                else _getTestString = value;
            }
        }

        /// <summary>
        /// The editor's configuration string; null (nothing to write back) for an editor that is no
        /// <see cref="PlugInEditor"/>.
        /// </summary>
        public string GetConfigString()
        {
            return _plugInEditor?.GetConfigString();
        }

        /// <summary>
        /// The hosted editor was built for one channel and cannot be reloaded; the container then
        /// builds a new editor for <paramref name="dc"/>.
        /// </summary>
        public void LoadSettings(AFDeliveryChannel dc)
        {
            throw new NotSupportedException();
        }
    }
}
