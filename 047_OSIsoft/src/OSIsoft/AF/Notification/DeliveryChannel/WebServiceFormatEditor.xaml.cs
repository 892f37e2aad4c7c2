using NLog;
using OSIsoft.AF.Notification.DeliveryChannel;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.DuckTypes;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for WebServiceFormatEditor.xaml
    /// </summary>
    public partial class WebServiceFormatEditor : UserControl
    {
        #region Constructors
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Create WebServiceFormatEditor
        /// </summary>
        public WebServiceFormatEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The ViewModel
        /// </summary>
        public IWebServiceFormatEditorViewModel ViewModel
        {
            get { return DataContext as IWebServiceFormatEditorViewModel; }
        }

        /// <summary>
        /// Insert content (as got during drag and drop) into the editor.
        /// </summary>
        /// <param name="contentDataObject">content data</param>
        public void InsertContent(object contentDataObject)
        {
            IDropContentData contentDataDuck = DuckType.Create<IDropContentData>(contentDataObject);
            InsertContentInternal(contentDataDuck.ToContentData());
        }
        #endregion

        #region Load/Save

        /// <summary>
        /// Load the editor from the delivery format
        /// </summary>
        /// <param name="format">format</param>
        /// <param name="context">notification context</param>
        public void Load(object format, object context, object subscriber)
        {
            IDeliveryFormat deliveryFormat = DuckType.Create<IDeliveryFormat>(format);
            IMessageFormatContext messageFormatContext = DuckType.Create<IMessageFormatContext>(context);
            AFNotificationRuleSubscriber typedSubscriber = (AFNotificationRuleSubscriber)subscriber;
            LoadInternal(deliveryFormat, messageFormatContext, typedSubscriber);
        }

        /// <summary>
        /// Saves the editor into the delivery format.
        /// </summary>
        /// <param name="format">format to save into</param>
        public void Save(object format)
        {
            IDeliveryFormat deliveryFormat = DuckType.Create<IDeliveryFormat>(format);
            SaveInternal(deliveryFormat);
        }

        internal void InsertContentInternal(ContentData contentData)
        {
            ParameterViewModel parameterViewModel = dataGrid.SelectedItem as ParameterViewModel;
            // Index 0 is the header tab; on any other tab the body grid's selection is used.
            // Nothing is inserted when the active grid has no selected parameter.
            if (ParameterTab.SelectedIndex == 0)
                parameterViewModel = HeadersDataGrid.SelectedItem as ParameterViewModel;
            if (parameterViewModel == null)
                return;

            IWebServiceFormatEditorViewModel vm = ViewModel;
            if (vm == null)
                return;

            SetParameterValueViewModel(vm, parameterViewModel, contentData);
        }

        /// <summary>
        /// Load the delivery format into the view model
        /// </summary>
        protected async void LoadFromDeliveryFormat(IDeliveryFormat deliveryFormat, bool readOnly, AFNotificationRuleSubscriber subscriber)
        {
            try
            {
                IWebServiceFormatEditorViewModel vm = ViewModel;
                if (vm == null)
                    return;

                // This method is async void, so callers return before SetFormat completes and
                // never see its exceptions; any failure is only logged here.
                await vm.SetFormat(Context.PISystem, subscriber, deliveryFormat, readOnly);
            }
            catch (Exception ex)
            {
                // Logging reads deliveryFormat.Name, so a null format that fails inside SetFormat
                // will throw again from this handler.
                _Logger.Warn(ex, "Exception when loading delivery format {0} {1}", deliveryFormat.Name, deliveryFormat.ID);
            }
        }

        /// <summary>
        /// Save the view model into the delivery format
        /// </summary>
        protected void SaveToDeliveryFormat(IDeliveryFormat deliveryFormat)
        {
            try
            {
                IWebServiceFormatEditorViewModel vm = ViewModel;
                if (vm == null)
                    return;

                vm.SaveToDeliveryFormat(deliveryFormat);
            }
            catch (Exception ex)
            {
                _Logger.Warn(ex, "Exception when saving to delivery format {0} {1}", deliveryFormat.Name, deliveryFormat.ID);
            }
        }

        #endregion

        #region Drag & Drop
        private void DataGridRow_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Marked handled even when read-only so the grid's own drag handling cannot override
            // the effect chosen here.
            e.Handled = true;

            if (ReadOnly)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            // Formats are only joined when trace logging is on, because this handler runs
            // repeatedly while the pointer moves over a row.
            if (_Logger.IsTraceEnabled)
            {
                // Useful for debugging: dump out available formats
                string dataFormats = string.Join(",", e.Data.GetFormats());
                _Logger.Trace("PreviewDragOver formats: " + dataFormats);
            }

            // Drag and drop WPF
            // Filter out which attributes can be dragged and dropped.
            var dragDropHelper = new ContentDataDragDropHelper(e.Data);
            if (dragDropHelper.HasContentData)
                e.Effects = DragDropEffects.Copy;
            else
                e.Effects = DragDropEffects.None;
        }

        private void DataGridRow_PreviewDrop(object sender, DragEventArgs e)
        {
            // The drop needs the concrete view model type; with any other
            // IWebServiceFormatEditorViewModel as DataContext the drop is ignored and left
            // unhandled.
            WebServiceFormatEditorViewModel vm = DataContext as WebServiceFormatEditorViewModel;
            if (vm == null)
                return;

            DataGridRow dataGridRow = sender as DataGridRow;
            if (dataGridRow == null)
                return;

            // The target parameter is the row under the pointer, not the grid's selected row as in
            // InsertContentInternal.
            ParameterViewModel parameterViewModel = dataGridRow.DataContext as ParameterViewModel;
            if (parameterViewModel == null)
                return;

            // try to get the content data from the drag drop (pane explorer, attribute picker dialog control, etc)
            var dragDropHelper = new ContentDataDragDropHelper(e.Data);
            ContentData contentData;
            if (!dragDropHelper.TryGetContentData(out contentData))
                return;

            SetParameterValueViewModel(vm, parameterViewModel, contentData);

            // Handled is set only after a successful insert, so drops without content data
            // continue to route to other handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Only the property, id and name of the dropped content are passed on to the view model.
        /// </summary>
        private void SetParameterValueViewModel(IWebServiceFormatEditorViewModel vm, ParameterViewModel parameterViewModel, ContentData contentData)
        {
            ContentEvaluationInfo contentEvaluationInfo = new ContentEvaluationInfo()
            {
                PropertyId = contentData.Property,
                Id = contentData.Id,
                Name = contentData.Name
            };

            vm.SetParameterValueViewModel(parameterViewModel, contentEvaluationInfo);
        }
        #endregion
        
        #region AutoCompleteListBox
        private void BodyNameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // Points the body parameter autocomplete list at the text box being edited; it throws
            // if DataContext is not an IWebServiceFormatEditorViewModel.
            ViewModel.WebParameterAutoCompleteListViewModel.SetTargetTextBox(textBox);
        }

        private void HeaderNameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // The header grid uses its own autocomplete list, separate from the body parameters.
            ViewModel.HeaderParameterAutoCompleteListViewModel.SetTargetTextBox(textBox);
        }

        /// <summary>
        /// Focusing on load lets typing start as soon as the cell enters edit mode.
        /// </summary>
        private void NameTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void NameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            UIElement uie = e.OriginalSource as UIElement;
            // Enter moves focus to the next control instead of being handled by the text box; only
            // the body name column wires this handler.
            if (e.Key == Key.Return && uie != null)
            {
                e.Handled = true;
                uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        #endregion

        #region ReadOnly and IsDirty

        /// <summary>
        /// This control displays "read only".  It is normally
        /// expected that this control will be used by a containing control and the containing control will ensure that this 
        /// control is never modified if displayed read only.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return _readOnlySet;
            }
            set
            {
                if (_readOnlySet != value)
                {
                    // If value changes, make sure the contents reflect it
                    _readOnlySet = value;
                    // A format that is itself read-only was already loaded read-only, so only a
                    // writable format needs reloading when this flag flips; the reload is
                    // fire-and-forget because LoadFromDeliveryFormat is async void.
                    if (_deliveryFormat != null && !_deliveryFormat.IsReadOnly)
                    {
                        // Load based on the latest read-only.
                        LoadFromDeliveryFormat(_deliveryFormat, _readOnlySet, _subscriber);
                    }
                }
            }
        }

        /// <summary>
        /// The message format context, such as the PI System.
        /// However it is read-only.  
        /// </summary>
        protected IMessageFormatContext Context
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// This indicates that the contained object has changed and needs to be saved.
        /// When true and writable, the contents are saved into the delivery format
        /// </summary>
        protected bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                _isDirty = value;

                // Setting IsDirty to true saves at once when writable and then clears the flag, so
                // it only stays true while the control cannot write (read-only control, no format,
                // or read-only format).
                if (_isDirty && CanWrite())
                {
                    SaveToDeliveryFormat(_deliveryFormat);

                    _isDirty = false;
                }
            }
        }
        #endregion

        public void UpdateContents(OSIsoft.AN.UI.WPF.ContentData contentData, bool updateUI)
        {

        }

        private IDeliveryFormat _deliveryFormat;
        private AFNotificationRuleSubscriber _subscriber;
        private IMessageFormatContext _context;
        private bool _readOnlySet;
        private bool _isDirty;

        #region Implementation details

        internal void LoadInternal(IDeliveryFormat deliveryFormat, IMessageFormatContext context, AFNotificationRuleSubscriber subscriber)
        {
            _deliveryFormat = deliveryFormat;
            _subscriber = subscriber;
            _context = context;
            // The backing field is set directly so that loading never triggers the save that the
            // IsDirty setter performs.
            _isDirty = false;

            // Make sure control is set to this context (PISystem, PIServers, etc)
            FormatContextManager.SetFormatContext(this, context);
            FormatContextManager.SetIsTestEnabledFromContext(this, context);

            // The view model is loaded read-only whenever the control, the format, or both are
            // read-only, or no format is given, because CanWrite checks all three.
            LoadFromDeliveryFormat(deliveryFormat, !CanWrite(), subscriber);
        }

        internal void SaveInternal(IDeliveryFormat deliveryFormat)
        {
            // The save is skipped for a null or read-only format, but unlike CanWrite this does
            // not check the control's ReadOnly flag.
            if (deliveryFormat != null && !deliveryFormat.IsReadOnly)
            {
                SaveToDeliveryFormat(deliveryFormat);
            }
        }

        private bool CanWrite()
        {
            // Writing needs a writable control and a loaded, writable format.
            return !ReadOnly && _deliveryFormat != null && !_deliveryFormat.IsReadOnly;
        }

        #endregion
    }
}
