using OSIsoft.PISymbols.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// A control to handle the selection of symbols
    /// </summary>
    public class SymbolSelector : ItemsControl
    {
        #region Constructor
        /// <summary>
        /// Commands are created here and pushed into their dependency properties so templates and
        /// triggers can bind to them; they always report that they can execute.
        /// </summary>
        public SymbolSelector():base()
        {
            DefaultStyleKey = typeof(SymbolSelector);
            // selectedSymbols must exist before SelectedItems is assigned, because the
            // SelectedItems change callback and the selection helpers read it.
            selectedSymbols = new ObservableCollection<Selection>();
            // Changes to selectedSymbols made by the control itself are mirrored into
            // SelectedItems through this handler.
            selectedSymbols.CollectionChanged += SelectedSymbols_CollectionChanged;

            // Assigning this runs SelectedItemsPropertyChangedCallback with a null old value, so
            // nothing is cleared; the callback attaches the handler to the new collection.
            SelectedItems = new ObservableCollection<FrameworkElement>();

            SelectSymbol = new DelegateCommand(SelectSymbolExecute, SelectSymbolCanExecute);
            SetValue(SelectSymbolProperty, SelectSymbol);

            ClearMultiselection = new DelegateCommand(ClearMultiselectionExecute, ClearMultiselectionCanExecute);
            SetValue(ClearMultiselectionProperty, ClearMultiselection);

            SelectSymbolRange = new DelegateCommand(SelectSymbolRangeExecute, SelectSymbolRangeCanExecute);
            SetValue(SelectSymbolRangeProperty, SelectSymbolRange);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Set while changes coming from SelectedItems are being copied into selectedSymbols, so
        /// that SelectedSymbols_CollectionChanged does not write them back into SelectedItems and
        /// loop.
        /// </summary>
        private bool ExternalUpdate;

        // Cached panel hosting the items
        private Panel _cachedItemsHost;

        /// <summary>
        /// Protected variable to indicate if a change to the SelectedItems collection 
        /// is internal (by SelectioneControl).
        /// </summary>
        protected bool InternalUpdate { get; set; }

        /// <summary>
        /// Get the Selection Area control
        /// </summary>
        private Panel DisplayArea
        {
            get;
            set;
        }

        /// <summary>
        /// Check if the control is available for selection
        /// </summary>
        public bool IsSelectionAvailable
        {
            get
            {
                if (DisplayArea == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Read only collection property for Selected items in control
        /// </summary>
        internal ObservableCollection<Selection> selectedSymbols;

        /// <summary>
        /// Callback for selected items changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes raised while the control is selecting by mouse are skipped here, because
            // selectedSymbols already holds them.
            if (InternalUpdate == false)
            {
                ExternalUpdate = true;
                // A Reset, as raised by Clear, carries no OldItems, so every indicator is removed
                // through ClearSelections instead of the loop below.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    ClearSelections();
                }

                if (e.NewItems != null)
                {
                    foreach (FrameworkElement selectedItem in e.NewItems)
                    {
                        // An element added while no template is applied has no display area, gets
                        // no Selection, and is therefore never drawn as selected.
                        SelectElement(selectedItem);
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (FrameworkElement unselectedItem in e.OldItems)
                    {
                        // Elements that were never shown as selected have no Selection, and
                        // removing them does nothing.
                        Selection selection = LookupSelection(unselectedItem);
                        if (selection != null)
                        {
                            ClearSelectionIndicator(selection, DisplayArea);
                            selectedSymbols.Remove(selection);
                        }
                    }
                }
                ExternalUpdate = false;
            }
        }

        /// <summary>
        /// Returns the element's top-left corner in the host's coordinates, or (0,0) when there is
        /// no host.
        /// </summary>
        private static Point CalculateOffset(Panel host, FrameworkElement element)
        {
            Point pos = new Point(0.0, 0.0);
            if (host != null)
            {
                pos = element.TransformToVisual(host).Transform(pos);
            }

            return pos;
        }

        /// <summary>
        /// Mirrors internal changes to selectedSymbols into the public SelectedItems list, unless
        /// the change itself came from SelectedItems.
        /// </summary>
        private void SelectedSymbols_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ExternalUpdate == false)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // A Reset carries neither new nor old items, so the whole public list is
                    // cleared here.
                    OnRemoveAllSelections();
                }

                if (e.NewItems != null)
                {
                    foreach (object item in e.NewItems)
                    {
                        // Items that are not Selection objects are ignored.
                        Selection selection = item as Selection;
                        if (selection != null)
                        {
                            OnAddSelection(selection);
                        }
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (object item in e.OldItems)
                    {
                        Selection selection = item as Selection;
                        if (selection != null)
                        {
                            OnRemoveSelection(selection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null selection or panel is ignored, so this can be called with the result of a lookup
        /// that found nothing.
        /// </summary>
        private static void ClearSelectionIndicator(Selection selection, Panel panel)
        {
            if (selection != null && panel != null)
            {
                panel.Children.Remove(selection.SelectionIndicator);
            }
        }

        /// <summary>
        /// Clears the selection indicator from every element
        /// </summary>
        private void ClearSelections()
        {
            // Indicators are removed before the list is cleared, because only the Selection
            // entries hold the indicator references.
            if (DisplayArea != null)
            {
                foreach (Selection selection in this.selectedSymbols)
                {
                    ClearSelectionIndicator(selection, DisplayArea);
                }
            }
            // Clearing selectedSymbols raises a Reset, which clears SelectedItems unless
            // ExternalUpdate is set.
            DeselectAllElements();
        }

        private void OnRemoveAllSelections()
        {
            SelectedItems.Clear();
        }

        private void OnRemoveSelection(Selection selection)
        {
            if (selection != null)
            {
                SelectedItems.Remove(selection.SelectedElement);
            }
        }

        private void OnAddSelection(Selection selection)
        {
            if (selection != null)
            {
                SelectedItems.Add(selection.SelectedElement);
            }
        }
        #endregion

        #region Dependency Properties
            
        /// <summary>
        /// Dependency Property for the collection of currently Selected Items
        /// </summary>
        public ObservableCollection<FrameworkElement> SelectedItems
        {
            get { return (ObservableCollection<FrameworkElement>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// Provides the static property changed handler for the SelectedItemsProperty
        /// </summary>
        /// <param name="dependencyObject">Object being changed</param>
        /// <param name="args">Arguments for the changed event</param>
        public static void SelectedItemsPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Runs when the whole SelectedItems collection is replaced, not when its contents
            // change.
            SymbolSelector control = dependencyObject as SymbolSelector;
            if (control != null)
            {
                // Stops the selectedSymbols changes made below from being copied back into
                // SelectedItems.
                control.ExternalUpdate = true;
                // clear the property's collection
                ObservableCollection<FrameworkElement> oldCollection =
                    args.OldValue as ObservableCollection<FrameworkElement>;
                if (oldCollection != null)
                {
                    oldCollection.CollectionChanged -= control.SelectedItems_CollectionChanged;
                    foreach (FrameworkElement item in oldCollection)
                    {
                        ClearSelectionIndicator(control.LookupSelection(item), control.DisplayArea);
                    }
                    // All selections are dropped, including any that were not in the old
                    // collection.
                    control.DeselectAllElements();
                }

                // update the property's collection
                ObservableCollection<FrameworkElement> newCollection =
                    args.NewValue as ObservableCollection<FrameworkElement>;
                if (newCollection != null)
                {
                    newCollection.CollectionChanged -= control.SelectedItems_CollectionChanged;
                    newCollection.CollectionChanged += control.SelectedItems_CollectionChanged;
                    foreach (FrameworkElement item in newCollection)
                    {
                        control.SelectElement(item);
                    }
                }
                control.ExternalUpdate = false;
            }
        }

        /// <summary>
        /// The default is null; the constructor assigns the collection each instance starts with.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<FrameworkElement>),
                typeof(SymbolSelector), new PropertyMetadata(null, SelectedItemsPropertyChangedCallback));

        /// <summary>
        /// Dependency Property for the modifier key used to select multiple items
        /// </summary>
        public ModifierKeys SelectSymbolModifierKey
        {
            get { return (ModifierKeys)GetValue(SelectSymbolModifierKeyProperty); }
            set { SetValue(SelectSymbolModifierKeyProperty, value); }
        }

        /// <summary>
        /// Dependency Property for the modifier key used to select a range of items
        /// </summary>
        public ModifierKeys SelectSymbolRangeModifierKey
        {
            get { return (ModifierKeys)GetValue(SelectSymbolRangeModifierKeyProperty); }
            set { SetValue(SelectSymbolRangeModifierKeyProperty, value); }
        }

        /// <summary>
        /// Modifiers are compared for exact equality, so with the defaults Ctrl+Shift matches
        /// neither the toggle key nor the range key.
        /// </summary>
        public static readonly DependencyProperty SelectSymbolModifierKeyProperty =
            DependencyProperty.Register("SelectSymbolModifierKey", typeof(ModifierKeys),
                typeof(SymbolSelector), new PropertyMetadata(ModifierKeys.Control));

        public static readonly DependencyProperty SelectSymbolRangeModifierKeyProperty =
            DependencyProperty.Register("SelectSymbolRangeModifierKey", typeof(ModifierKeys),
                typeof(SymbolSelector), new PropertyMetadata(ModifierKeys.Shift));
        #endregion

        #region Methods

        /// <summary>
        /// Called when a new template is applied to the Panel.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (DisplayArea != null)
            {
                // The previous area holds only selection indicators; they are removed before the
                // area is replaced.
                DisplayArea.Children.Clear();
            }
            // This may be null when the template has no panel named SelectionArea, and then no
            // selection can be shown.
            DisplayArea = GetTemplateChild("SelectionArea") as Panel;

            // Clearing cache since new template is applied
            _cachedItemsHost = null;
        }
        #endregion
        #region Selection Handling

            #region Dependency Properties

        public Style SelectionIndicatorStyle
        {
            get { return GetValue(SelectionIndicatorStyleProperty) as Style; }
            set { SetValue(SelectionIndicatorStyleProperty, value); }
        }

        public static readonly DependencyProperty SelectionIndicatorStyleProperty =
            DependencyProperty.Register("SelectionIndicatorStyle", typeof(Style),
                                        typeof(SymbolSelector),null);

        /// <summary>
        /// Marks a Canvas whose children together form one symbol; its indicator is sized to the
        /// union of the children.
        /// </summary>
        public static readonly DependencyProperty IsCompositeProperty =
             DependencyProperty.RegisterAttached("IsComposite", typeof(bool), typeof(SymbolSelector),
                                                 new PropertyMetadata(false));
        /// <summary>
        /// The default is true, so elements are selectable unless they opt out.
        /// </summary>
        public static readonly DependencyProperty IsSelectableProperty =
             DependencyProperty.RegisterAttached("IsSelectable", typeof(bool), typeof(SymbolSelector),
                                                 new PropertyMetadata(true));

            #endregion
            #region Element Tracking

        // Track the selection of the currently selected range of elements
        private IMouseEventArgs m_SelectionMouseArgs;

        /// <summary>
        /// Do Selection action
        /// </summary>
        /// <param name="args"></param>
        private void DoSymbolSelection(IMouseEventArgs args)
        {
            // A null hit means the click landed on empty space or on nothing that can be selected.
            FrameworkElement mouseOverElement = MouseHitTest(args);
            m_SelectionMouseArgs = args;
            // Marks the following changes as internal so that SelectedItems_CollectionChanged does
            // not apply them a second time.
            InternalUpdate = true;
            if (mouseOverElement != null)
            {
                // With the toggle modifier, a click adds the element if it is unselected and
                // removes it if it is selected. Only an addition moves the range anchor.
                if (GetModifierKeys() == SelectSymbolModifierKey)
                {
                    Selection currentSelection = LookupSelection(mouseOverElement);
                    // if the element has not been selected already then select it
                    if (currentSelection == null)
                    {
                        SelectElement(mouseOverElement);
                        anchorElement = mouseOverElement;
                    }
                    else    // Otherwise deselect it
                    {
                        ClearSelectionIndicator(currentSelection, DisplayArea);
                        selectedSymbols.Remove(currentSelection);
                    }
                }
                // The user clicked on an element without holding down the modifier key
                // So we should clear the current symbols and just select this one.
                else if (GetModifierKeys() == ModifierKeys.None)
                {
                    // When this option is false, clicking an already selected element keeps the
                    // current multiselection; ClearMultiselection can then reduce it to that
                    // element.
                    if (ClearMultiselectionOnSymbolSelect)
                    {
                        ClearSelections();
                        SelectElement(mouseOverElement);
                        anchorElement = mouseOverElement;
                    }
                    else
                    {
                        Selection currentSelection = LookupSelection(mouseOverElement);
                        // if the element has not been selected already then select it
                        if (currentSelection == null)
                        {
                            ClearSelections();
                            SelectElement(mouseOverElement);
                            anchorElement = mouseOverElement;
                        }
                        else if (currentSelection.SelectedElement != mouseOverElement)
                        {
                            SelectElement(mouseOverElement);
                            anchorElement = mouseOverElement;
                        }
                    }
                }   
            }
            // Otherwise deselect all symbols
            else
            {
                // A click with no hit clears the selection whatever modifier keys are held.
                ClearSelections();
            }

            InternalUpdate = false;
        }


        /// <summary>
        /// Do Clear Multiselection action
        /// </summary>
        /// <param name="args"></param>
        private void DoSymbolClearMultiselection(IMouseEventArgs args)
        {
            // Only clear the multiselection when this event came from the same mouse click
            // that was used for the last symbol selection (same mouse position)
            if (m_SelectionMouseArgs == null || m_SelectionMouseArgs.GetPosition(this) != args.GetPosition(this))
            {
                return;
            }

            // Reaching here means the position matches the last selecting click.
            FrameworkElement mouseOverElement = MouseHitTest(args);
            InternalUpdate = true;
            // Any modifier held makes this a no-op, so toggled selections survive the click that
            // made them.
            if (mouseOverElement != null && GetModifierKeys() == ModifierKeys.None)
            {
                ClearSelections();
                SelectElement(mouseOverElement);
                anchorElement = mouseOverElement;
            }

            InternalUpdate = false;
        }

        // Anchor Element is the starting point for the selected range of items
        private FrameworkElement anchorElement;

        /// <summary>
        /// Do Select Symbol Range action
        /// </summary>
        /// <param name="args"></param>
        private void DoSelectSymbolRange(IMouseEventArgs args)
        {
            FrameworkElement mouseOverElement = MouseHitTest(args);
            m_SelectionMouseArgs = args;
            InternalUpdate = true;
            // Any existing selection is replaced by the range between the anchor and the clicked
            // element, both included.
            if (mouseOverElement != null && GetModifierKeys() == SelectSymbolRangeModifierKey)
            {
                ClearSelections();
                // IndexOf returns -1 for a null or missing anchor, which SelectRangeViaIndices
                // treats as 0, so the range then starts at the first item.
                SelectRangeViaIndices(Items.IndexOf(anchorElement), Items.IndexOf(mouseOverElement));
            }

            InternalUpdate = false;
        }

        /// <summary>
        /// This method selects a range of symbols based on their Indices
        /// in the ObservableCollection -- Items.
        /// </summary>
        /// <param name="start">starting index</param>
        /// <param name="end">end index</param>
        private void SelectRangeViaIndices(int start, int end)
        {
            // Negative indices are clamped to 0. Indices past the end are skipped by
            // SelectElement(int).
            start = start < 0 ? 0 : start;
            end = end < 0 ? 0 : end;

            // The walk goes from start to end in either direction. For example, start 5 and end 2
            // selects items 5, 4, 3 and 2, in that order.
            if (start <= end)
            {
                for (int i = start; i <= end; i++)
                {
                    SelectElement(i);
                }
            }
            else
            {
                for (int i = start; i >= end; i--)
                {
                    SelectElement(i);
                }
            }
        }

        /// <summary>
        /// Search for the matching selection item in current collection
        /// </summary>
        /// <param name="el">framework item to look up selection</param>
        /// <returns>Selection if found; null other wise</returns>
        private Selection LookupSelection(FrameworkElement el)
        {
            // Linear search by reference; returns the first match, or null when the element is not
            // selected.
            Selection selection = null;
            foreach (Selection sel in this.selectedSymbols)
            {
                if (sel.SelectedElement == el)
                {
                    selection = sel;
                    break;
                }
            }
            return selection;
        }

        /// <summary>
        /// Select a given Framework element
        /// </summary>
        /// <param name="element"></param>
        private void SelectElement(FrameworkElement element)
        {
            // Adds a Selection every time it is called and never checks whether the element is
            // already selected.
            if (element != null)
            {
                // If there is no display area we can't show selection indicators
                if (DisplayArea != null)
                {
                    // Create a control for the selection
                    ContentControl selectionControl = CreateSelectionControl(element);
                    // The Selection is added before the indicator is placed; this add is what
                    // updates SelectedItems.
                    selectedSymbols.Add(new Selection(element, selectionControl as ContentControl));
                    DisplayArea.Children.Add(selectionControl);
                }
            }
        }

        /// <summary>
        /// Select an element based on the index in the Items collection
        /// </summary>
        private void SelectElement(int index)
        {
            // Out-of-range indices and items that are not selectable are skipped silently.
            if (index >= 0 && index < Items.Count)
            {
                FrameworkElement element = this.Items[index] as FrameworkElement;
                if (GetIsSelectable(element))
                {
                    SelectElement(element);
                }
            }
        }

        /// <summary>
        /// SelectionIndicator helper method that performs a bounding box calculation or composite symbols
        /// </summary>
        /// <param name="TopLeft">Tops Left Coordinate of previous calculation</param>
        /// <param name="BottomRight">Bottom Right Coordinate of previous calculation</param>
        /// <param name="parent">Parent control</param>
        private void CalculatePosition(Canvas parent, ref Point TopLeft, ref Point BottomRight)
        {
            // Widens TopLeft and BottomRight, in place, to the bounds of every child, going into
            // nested composite Canvases. Points are in the coordinates of the items host, or of
            // the Canvas passed in when there is no host.
            foreach (FrameworkElement child in parent.Children)
            {
                // Only a plain Canvas flagged as composite is descended into; a subclass of Canvas
                // counts as a single symbol.
                if (GetIsComposite(child) && child.GetType() == typeof(Canvas))
                {
                    CalculatePosition((Canvas)child, ref TopLeft, ref BottomRight);
                }
                else // Single Symbol
                {
                    // Translate the midpoint back to top left
                    Point TL = new Point(Canvas.GetLeft(child), Canvas.GetTop(child));
                    // RenderSize is still zero before layout, so ActualWidth and ActualHeight are
                    // used instead.
                    Size size = new Size(child.RenderSize.Width, child.RenderSize.Height);
                    if (size == new Size(0, 0))
                    {
                        size = new Size(child.ActualWidth, child.ActualHeight);
                    }

                    // A child without Canvas.Left or Canvas.Top set, or with zero size, adds
                    // nothing to the bounds.
                    if (!double.IsNaN(TL.X) && !double.IsNaN(TL.Y) && size.Height > 0 && size.Width > 0)
                    {
                        /*
                         * The origin of the child is not at the top left of the element, but probably at the "center"
                         * as defined by the shape, depending on how it's defined.
                         */
                        GeneralTransform transformation = child.TransformToVisual(GetItemsHost() ?? parent);

                        // The bounding box of an element is calculated from the corner points of the untransformed rectangle
                        // TL, TR, BL, BR
                        foreach (Point p in new Point[] { new Point(0, 0), new Point(size.Width, 0), new Point(0, size.Height), new Point(size.Width, size.Height) })
                        {
                            // Transform each point before comparing it to the current bounding corners.
                            Point T = transformation.Transform(p);

                            // Using all four transformed corners keeps rotated or flipped children
                            // fully inside the box.
                            if (TopLeft.X > T.X)
                                TopLeft.X = T.X;
                            if (BottomRight.X < T.X)
                                BottomRight.X = T.X;
                            if (TopLeft.Y > T.Y)
                                TopLeft.Y = T.Y;
                            if (BottomRight.Y < T.Y)
                                BottomRight.Y = T.Y;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create a selection indicator for a given Framework element
        /// </summary>
        /// <param name="element">The element on which the selection indicator is created</param>
        /// <returns>Created Content control</returns>
        private ContentControl CreateSelectionControl(FrameworkElement element)
        {
            // Falls back to the actual size when the element has not been rendered yet.
            Point size = new Point(element.RenderSize.Width, element.RenderSize.Height);
            if (size == new Point(0, 0))
            {
                size = new Point(element.ActualWidth, element.ActualHeight);
            }

            Point midPoint = new Point(double.NaN, double.NaN);
            // On a Canvas host the element's Canvas.Left and Canvas.Top are used directly. If they
            // are unset they stay NaN and the offset is computed from the visual tree below.
            Panel host = GetItemsHost();
            if (host is Canvas)
            {
                midPoint = new Point(Canvas.GetLeft(element), Canvas.GetTop(element));
            }

            ContentControl control = new ContentControl();
            // Left and top alignment lets the margin act as an absolute offset inside the display
            // area.
            control.Style = SelectionIndicatorStyle;
            control.HorizontalAlignment = HorizontalAlignment.Left;
            control.VerticalAlignment = VerticalAlignment.Top;
            Thickness margin = new Thickness();
            // if this element is a composite then we need to calculate bounding box
            if (GetIsComposite(element) && element.GetType() == typeof(Canvas))
            {
                Point TopLeft;
                Point BottomRight;

                // The margin of a control can be negative. Since a composite controls position
                // is relative to the parent control (e.g. in a Canvas that is a non-filled panel),
                // clicking on a sub-element that is outside the boundary of the composite will still
                // cause it's parent to show the selection.
                TopLeft = new Point(double.MaxValue, double.MaxValue);
                // The starting extremes make the first corner found replace both bounds.
                BottomRight = new Point(double.MinValue, double.MinValue);
                CalculatePosition((Canvas)element, ref TopLeft, ref BottomRight);

                // If the points weren't changed then we are here because the composite was empty.
                if (TopLeft.X != double.MaxValue && TopLeft.Y != double.MaxValue)
                {
                    // Example: bounds (10,20) to (110,70) with a padding of 2 on every side give a
                    // margin of (12,22) and a size of 96 by 46.
                    margin.Left = TopLeft.X + control.Padding.Left;
                    margin.Top = TopLeft.Y + control.Padding.Top;
                    // A padding larger than the bounds gives a negative width or height.
                    control.Width = BottomRight.X - TopLeft.X - control.Padding.Left - control.Padding.Right;
                    control.Height = BottomRight.Y - TopLeft.Y - control.Padding.Top - control.Padding.Bottom;
                }
            }
            else // is a single symbol
            {
                if (double.IsNaN(midPoint.X) || double.IsNaN(midPoint.Y))
                {
                    midPoint = CalculateOffset(host, element);
                }
                // The padding is taken off inside the element's own box, in the same way as for
                // composites.
                control.Width = size.X - control.Padding.Left - control.Padding.Right;
                control.Height = size.Y - control.Padding.Top - control.Padding.Bottom;
                margin.Left = midPoint.X + control.Padding.Left;
                margin.Top = midPoint.Y + control.Padding.Top;

                // Symbol Render Transforms need to be passed on("flipped" case)
                if (element.RenderTransform != null)
                {
                    // The same transform instance is shared with the indicator, so the highlight
                    // flips together with the symbol.
                    control.RenderTransform = element.RenderTransform;
                }
            }

            control.Margin = margin;

            return control;
        }

        /// <summary>
        /// Creates the new items host for the selector.
        /// </summary>
        /// <returns></returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Create a content control and bind its position to the position of its content
            ContentControl control = new ContentControl();
            // The Canvas check needs the items host, which may not exist yet. In that case
            // containers get no position binding.
            if (GetItemsHost() is Canvas)
            {
                CanvasPositionBinding(control, Canvas.TopProperty, "Top");
                CanvasPositionBinding(control, Canvas.LeftProperty, "Left");
            }
            return control;
        }

        /// <summary>
        /// Prepares the content control for display. Makes sure the alignment of the selected element is equal to the alignment of selection indicator
        /// </summary>
        /// <param name="element"></param>
        /// <param name="item"></param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            FrameworkElement fe = (item as FrameworkElement);
            if (fe != null)
            {
                // Gives each item the same alignment as the indicators, so a highlight lines up
                // with its symbol.
                fe.HorizontalAlignment = HorizontalContentAlignment;
                fe.VerticalAlignment = VerticalContentAlignment;
            }
            base.PrepareContainerForItemOverride(element, item);
        }
        
        /// <summary>
        /// Binds a dependency property on a ContentControl to take the value of
        /// a property on the content of the control. This is used to position the ContentControl
        /// by setting the Canvas.Top and Canvas.Left attached properies of the ContentControl to the
        /// Canvas.Top and Canvas.Left of its Content.
        /// </summary>
        /// <param name="item">The ContentControl to bind the property to.</param>
        /// <param name="property">The dependency property to bind.</param>
        /// <param name="propertyName">The name of the Content property to bind to.</param>
        private static void CanvasPositionBinding(ContentControl item, DependencyProperty property, string propertyName)
        {
            Binding binding = new Binding();
            binding.Source = item;
            // This builds paths such as "Content.(Canvas.Top)", so the container follows its
            // content's Canvas position.
            binding.Path = new PropertyPath(string.Format(CultureInfo.InvariantCulture, "Content.(Canvas.{0})", propertyName));
            item.SetBinding(property, binding);
        }

        /// <summary>
        /// Deselect all symbols
        /// </summary>
        private void DeselectAllElements()
        {
            // Clearing an empty list is skipped, so no Reset is raised and SelectedItems is left
            // alone.
            if (selectedSymbols.Count > 0)
            {
                selectedSymbols.Clear();
            }
        }
        #endregion
        #endregion

        #region Mouse Handling
        /// <summary>
        /// Selectable flag Getter
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <returns>returns if the element is selectable</returns> 
        public static bool GetIsSelectable(DependencyObject obj)
        {
            if (obj != null)
            {
                // A null object counts as not selectable.
                return (bool)obj.GetValue(SymbolSelector.IsSelectableProperty);
            }
            return false;
        }

        /// <summary>
        /// Selectable flag setter
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <param name="value">Identifier for whether the element is selectable</param>
        public static void SetIsSelectable(DependencyObject obj, bool value)
        {
            if (obj != null)
            {
                obj.SetValue(SymbolSelector.IsSelectableProperty, value);
            }
        }

        /// <summary>
        /// Composite Flag Getter
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <returns>returns if the element is composite</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static bool GetIsComposite(DependencyObject obj)
        {
            if (obj != null)
            {
                return (bool)obj.GetValue(SymbolSelector.IsCompositeProperty);
            }
            return false;
        }

        /// <summary>
        /// Composite Flag Setter
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <param name="value">Identifier for whether the element is composite</param>
        public static void SetIsComposite(DependencyObject obj, bool value)
        {
            if (obj != null)
            {
                obj.SetValue(SymbolSelector.IsCompositeProperty, value);
            }
        }

        #endregion

        #region MouseHandling Helper methods
        /// <summary>
        /// Gets the panel hosting the items, looked up once from the ItemsPresenter and cached.
        /// </summary>
        /// <returns>The items panel, or null if it cannot be found</returns>
        private Panel GetItemsHost()
        {
            if (_cachedItemsHost == null)
            {
                // The first panel below the ItemsPresenter is taken as the host. It stays null
                // until the template is applied and laid out, and is looked up again while it is
                // null.
                ItemsPresenter presenter = Utility.FindControlInVisualTree<ItemsPresenter>(this) as ItemsPresenter;
                if (presenter != null && VisualTreeHelper.GetChildrenCount(presenter) > 0)
                {
                    _cachedItemsHost = VisualTreeHelper.GetChild(presenter, 0) as Panel;
                }
            }
            return _cachedItemsHost;
        }

        private FrameworkElement MouseHitTest(IMouseEventArgs args)
        {
            Panel host = GetItemsHost();
            MouseHitHandler hit = new MouseHitHandler();
            hit.HitTestFilterCallback = HitTestFilter;
            // Hits are filtered by HitTestFilter, so only selectable elements, or the children of
            // composites, can be returned.
            return hit.MouseHitTest(args, host);
        }

        /// <summary>
        /// Checks whether an element and all of its parents up to the
        /// Items Panel are selectable.
        /// </summary>
        /// <param name="element">The element to check.</param>
        /// <returns>True if the element can be selected</returns>
        private bool IsElementSelectable(FrameworkElement element)
        {
            // The element and every ancestor below the items host must be selectable. With no
            // host, the walk goes up to the root.
            if (GetIsSelectable(element) == false)
            {
                return false;
            }

            Panel itemsHost = GetItemsHost();
            DependencyObject current = VisualTreeHelper.GetParent(element);
            while (current != itemsHost && current != null)
            {
                if (GetIsSelectable(current) == false)
                {
                    return false;
                }
                current = VisualTreeHelper.GetParent(current);
            }

            return true;
        }

        /// <summary>
        /// Selectable elements are hit-tested normally. An unselectable child of a composite still
        /// lets hits reach its children, and a non-composite one can still be hit itself. Anything
        /// else is pruned together with its subtree.
        /// </summary>
        private static HitTestFilterBehavior HitTestFilter(DependencyObject dependencyObject)
        {
            if (GetIsSelectable(dependencyObject))
            {
                return HitTestFilterBehavior.Continue;
            }
            else if (GetIsComposite(VisualTreeHelper.GetParent(dependencyObject)))
            {
                if (GetIsComposite(dependencyObject))
                {
                    return HitTestFilterBehavior.ContinueSkipSelf;
                }
                else
                {
                    return HitTestFilterBehavior.Continue;
                }
            }
            else
            {
                return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
            }
        }

        /// <summary>
        /// Gets the modifier keys currently pressed.
        /// </summary>
        /// <returns>The current keyboard modifiers</returns>
        protected virtual ModifierKeys GetModifierKeys()
        {
            // Virtual so that the modifier state can be supplied without a real keyboard.
            return Keyboard.Modifiers;
        }

        #endregion

        #region SelectSymbol Dependency Property
        /// <summary>
        /// Held in a field so the property-changed handler can pass the control's own command to
        /// the utility.
        /// </summary>
        private DelegateCommand SelectSymbol;

        public static readonly DependencyProperty SelectSymbolProperty =
            DependencyProperty.Register("SelectSymbol", typeof(ICommand),
                typeof(SymbolSelector), new PropertyMetadata(null, OnSelectSymbolPropertyChanged));

        /// <summary>
        /// SelectSymbol property changed handler.
        /// </summary>
        /// <param name="obj">SymbolSelector that changed its SelectSymbol.</param>
        /// <param name="e">Event data for the event.</param>
        private static void OnSelectSymbolPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            // The utility is given the field's command together with the property and its name.
            Utility.ReadOnlyPropertyChangedHandler<SymbolSelector>(obj, SelectSymbolProperty,
                () =>((SymbolSelector)obj).SelectSymbol, "SelectSymbol");
        }
        /// <summary>
        ///     Executes when the SelectSymbol command is called.
        /// </summary>
        /// <param name="eventArgs">Arguments which may be required by the execution method.</param>
        /// 
        public void SelectSymbolExecute(object eventArgs)
        {
            DoSymbolSelection(eventArgs as IMouseEventArgs);
        }

        /// <summary>
        ///     Called when the SelectSymbol command is being queried as to whether it can execute.
        /// </summary>
        /// <param name="sender">Object requesting if the command can execute.</param>
        /// <returns>Returns true if the command can execute.</returns>
        public bool SelectSymbolCanExecute(object sender)
        {
            return true;
        }
        #endregion

        #region ClearMultiselection Dependency Property
        /// <summary>
        /// The control's own command instance; its value is passed to the utility when the property
        /// changes.
        /// </summary>
        private DelegateCommand ClearMultiselection;

        public static readonly DependencyProperty ClearMultiselectionProperty =
            DependencyProperty.Register("ClearMultiselection", typeof(ICommand),
                typeof(SymbolSelector), new PropertyMetadata(null, OnClearMultiselectionPropertyChanged));

        /// <summary>
        /// ClearMultiselection property changed handler.
        /// </summary>
        /// <param name="obj">SymbolSelector that changed its ClearMultiselection.</param>
        /// <param name="e">Event data for the event.</param>
        private static void OnClearMultiselectionPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<SymbolSelector>(obj, ClearMultiselectionProperty,
                () =>((SymbolSelector)obj).ClearMultiselection, "ClearMultiselection");
        }

        /// <summary>
        /// The default is true: a plain click collapses a multiselection at once rather than
        /// waiting for ClearMultiselection.
        /// </summary>
        public static readonly DependencyProperty ClearMultiselectionOnSymbolSelectProperty =
            DependencyProperty.Register("ClearMultiselectionOnSymbolSelect", typeof(bool),
                typeof(SymbolSelector), new PropertyMetadata(true));

        /// <summary>
        ///     Executes when the ClearMultiselection command is called.
        /// </summary>
        /// <param name="eventArgs">Arguments which may be required by the execution method.</param>
        /// 
        public void ClearMultiselectionExecute(object eventArgs)
        {
            DoSymbolClearMultiselection(eventArgs as IMouseEventArgs);
        }

        /// <summary>
        ///     Called when the ClearMultiselection command is being queried as to whether it can execute.
        /// </summary>
        /// <param name="sender">Object requesting if the command can execute.</param>
        /// <returns>Returns true if the command can execute.</returns>
        public bool ClearMultiselectionCanExecute(object sender)
        {
            return true;
        }

        public bool ClearMultiselectionOnSymbolSelect
        {
            get { return (bool)GetValue(ClearMultiselectionOnSymbolSelectProperty); }
            set { SetValue(ClearMultiselectionOnSymbolSelectProperty, value); }
        }
        #endregion

        #region SelectSymbolRange Dependency Property
        /// <summary>
        /// The control's own command instance; its value is passed to the utility when the property
        /// changes.
        /// </summary>
        private DelegateCommand SelectSymbolRange;

        public static readonly DependencyProperty SelectSymbolRangeProperty =
            DependencyProperty.Register("SelectSymbolRange", typeof(ICommand),
                typeof(SymbolSelector), new PropertyMetadata(null, OnSelectSymbolRangePropertyChanged));

        /// <summary>
        /// SelectSymbolRange property changed handler.
        /// </summary>
        /// <param name="obj">SymbolSelector that changed its SelectSymbolRange.</param>
        /// <param name="e">Event data for the event.</param>
        private static void OnSelectSymbolRangePropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<SymbolSelector>(obj, SelectSymbolRangeProperty,
                () =>((SymbolSelector)obj).SelectSymbolRange, "SelectSymbolRange");
        }
        /// <summary>
        ///     Executes when the SelectSymbolRange command is called.
        /// </summary>
        /// <param name="eventArgs">Arguments which may be required by the execution method.</param>
        /// 
        public void SelectSymbolRangeExecute(object eventArgs)
        {
            DoSelectSymbolRange(eventArgs as IMouseEventArgs);
        }

        /// <summary>
        ///     Called when the SelectSymbolRange command is being queried as to whether it can execute.
        /// </summary>
        /// <param name="sender">Object requesting if the command can execute.</param>
        /// <returns>Returns true if the command can execute.</returns>
        public bool SelectSymbolRangeCanExecute(object sender)
        {
            return true;
        }
        #endregion
    }
}
