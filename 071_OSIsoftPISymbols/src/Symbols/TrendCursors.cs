using System.Xml.Serialization;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OSIsoft.PISymbols.Utilities;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Provides the cursor appearance, the cursors position and a region that can be used for cursor reporting.
    /// The base cursor generates just a horizontal or vertical line (depending on the chart orientation)
    /// </summary>
    public abstract class TrendCursor : Control
    {
        #region TrendCursor_Cursor_Center_Enums
        /// <summary>
        /// This enum is used by a TrendCursor to determine how some children should be positioned relative to the cursor.  This setting is used for visuals associated with the TrendCursor which are not the main visuals for the TrendCursor.  IE.  The labels or other visuals which move with the cursor, but are not the main cursor visuals.
        /// </summary>
        public enum CenterMarginType
        {  
            ///All of the targeted element edges are aligned with the position of the TrendCursor. (see figure below)
            ///<img src="TrendCursor-CenterMargin-Off.png" alt=""/>
            Off,

            ///The targeted element is positioned so that its horizontal center is aligned with the position of the TrendCursor but the top of the targeted element is aligned with the position of the TrendCursor. (see figure below) <img src="TrendCursor-CenterMargin-CenterWidth.png" alt=""/>
            CenterWidth,

            ///The targeted element is positioned so that its vertical center is aligned with the position of the TrendCursor but the left side of the targeted element is aligned with the position of the TrendCursor. (see figure below) <img src="TrendCursor-CenterMargin-CenterHeight.png" alt=""/>
            CenterHeight
        }
        #endregion

        #region TrendCursor_Cursor_Center_Dependency_Properties
        /// <summary>
        /// This attached property determines how children should be positioned relative to the cursor.  This setting is used for visuals associated with the TrendCursor which are not the main visuals for the TrendCursor.  IE.  The labels or other visuals which move with the cursor, but are not the main cursor visuals.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CenterMarginProperty =
            DependencyProperty.RegisterAttached("CenterMargin", typeof(CenterMarginType), typeof(TrendCursor),
              new PropertyMetadata(CenterMarginType.Off));

        #endregion

        #region TrendCursor_Cursor_Setters
        /// <summary>
        /// This attached property determines how children should be positioned relative to the cursor.  This setting is used for visuals associated with the TrendCursor which are not the main visuals for the TrendCursor.  IE.  The labels or other visuals which move with the cursor, but are not the main cursor visuals.
        /// </summary>
        public static void SetCenterMargin(FrameworkElement element, CenterMarginType value)
        {
            // A null element is ignored, so callers need not check before attaching the value.
            if (element != null)
                element.SetValue(CenterMarginProperty, value);
        }

        #endregion

        #region TrendCursor_Cursor_Getters
        /// <summary>
        /// This attached property determines how children should be positioned relative to the cursor.  This setting is used for visuals associated with the TrendCursor which are not the main visuals for the TrendCursor.  IE.  The labels or other visuals which move with the cursor, but are not the main cursor visuals.
        /// </summary>
        public static CenterMarginType GetCenterMargin(FrameworkElement element)
        {
            // A null element reads as Off, the registered default.
            CenterMarginType result = default(CenterMarginType);
            if (element != null)
            {
                result = (CenterMarginType)element.GetValue(CenterMarginProperty);
            }
            return result;
        }

        #endregion

        #region TrendCursor_Constructor
        /// <summary>
        /// Attaches the mouse handlers and creates the select, activate and remove commands of the TrendCursor.
        /// </summary>
        protected TrendCursor()
        {
            this.MouseEnter += TrendCursor_MouseEnter;
            this.MouseLeave += TrendCursor_MouseLeave;
            // Each command is stored in its field before SetValue, because the change callbacks
            // read the field back through their lambdas.
            SelectTrendCursor = new DelegateCommand(SelectTrendCursorExecute, SelectTrendCursorCanExecute);
            SetValue(SelectTrendCursorProperty, SelectTrendCursor);
            ActivateTrendCursor = new DelegateCommand(ActivateTrendCursorExecute, ActivateTrendCursorCanExecute);
            SetValue(ActivateTrendCursorProperty, ActivateTrendCursor);
            RemoveTrendCursor = new DelegateCommand(RemoveTrendCursorExecute, RemoveTrendCursorCanExecute);
            SetValue(RemoveTrendCursorProperty, RemoveTrendCursor);
        }
        #endregion

        #region TrendCursor_MouseEnter_MouseLeave_Attachments
        internal void TrendCursor_MouseLeave(object sender, MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "Normal", false);
        }

        internal void TrendCursor_MouseEnter(object sender, MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "MouseOver", false);
        }

        #endregion

        #region TrendCursor_Child_Cursor_Placement
        /// <summary>
        /// A zero constraint is widened to infinity so the template measures at its desired size
        /// instead of collapsing to nothing.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // A zero width or height is the value being replaced here, so the template is still
            // measured along that axis.
            if (availableSize.Height == 0)
                availableSize.Height = double.PositiveInfinity;
            if (availableSize.Width == 0)
                availableSize.Width = double.PositiveInfinity;
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Sets the position of whatever element this attached DependencyProperty 
        /// is attached to.
        /// </summary>
        /// <param name="pt">The point to where the element should be moved.</param>
        public virtual void SetPosition(Point pt)
        {
            // Any clamp sets opacity to 0, which hides the cursor while the point lies outside the
            // area. For example, (-10, 50) becomes (0, 50) and is hidden, while (10, 50) stays
            // visible.
            double op = 1;
            if (pt.X < 0)
            {
                pt.X = 0;
                op = 0;
            }
            if (pt.Y < 0)
            {
                pt.Y = 0;
                op = 0;
            }
            // X is bounded by the cursor's own width, so the cursor must already be laid out. If
            // ActualWidth were 0, every X would clamp to 0 and be hidden.
            if (pt.X > this.ActualWidth)
            {
                pt.X = this.ActualWidth;
                op = 0;
            }
            // When the trend has a plot area, Y is bounded by the plot area's height, not by the
            // cursor's own height.
            if(ParentTrend != null && ParentTrend.PlotArea != null)
            {
                if(pt.Y > ParentTrend.PlotArea.ActualHeight)
                {
                    pt.Y = ParentTrend.PlotArea.ActualHeight;
                    op = 0;
                }
            }
            else if (pt.Y > this.ActualHeight)
            {
                pt.Y = this.ActualHeight;
                op = 0;
            }
            this.Opacity = op;

            // The position is stored after clamping, so CursorPosition always lies inside the
            // bounds used above.
            CursorPosition = pt;
            SetPositionFor(this, CursorPosition);
        }

        /// <summary>
        /// Walks the visual tree. It descends only through children marked Off, so a child marked
        /// CenterWidth or CenterHeight is positioned as a whole and its own descendants are left
        /// alone.
        /// </summary>
        private void SetPositionFor(FrameworkElement element, Point pt)
        {
            if (element == null)
                return;
            int visualChildrenCount = VisualTreeHelper.GetChildrenCount(element);

            for (int i = 0; i < visualChildrenCount; i++)
            {
                FrameworkElement child = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                if (child != null)
                {
                    CenterMarginType centerMargin = GetCenterMargin(child);
                    switch (centerMargin)
                    {
                        case CenterMarginType.Off:
                            SetPositionFor(child, pt);
                            break;
                        case CenterMarginType.CenterWidth:
                            SetCenterWidth(child, pt);
                            break;
                        case CenterMarginType.CenterHeight:
                            SetCenterHeight(child, pt);
                            break;
                    }
                }
            }
        }

        ///<summary>
        /// This method is generally used for the CursorLabel and the TrendCursorMarker children of the TrendCursor.  In the case of the CursorLabel, the children with a same parent should have the CenterMarginProperty set to Off.  In this method the child is positioned such that the left side of the is the center of the child is at the position of the TrendCursor.  The child's top is astride the TrendCursor and overflows to the bottom of the TrendCursor.  (see figure below)
        /// <img src="TrendCursor-SetCenterWidth-Left-Off.png" alt=""/>
        /// If the child is given a Top and Bottom alignment set to something other than Stretched then it is positioned in relation to the top or bottom of the TrendCursor (based on the alignment of the child).  
        ///<img src="TrendCursor-SetCenterWidth-Left-On.png" alt=""/>
        /// In cases where the TrendCursor child with a CenterMargin of CenterWidth has a width of 0, the child should be bound to the left side of the TrendCursor.  The height can be determined by the Label (passed in child) Content height.  This is generally done using a HyperlinkButton for the Label as it will size to its content.(see figure below)
        /// <img src="TrendCursor-SetCenterWidth-Closest-Off.png" alt=""/>
        /// If the child is given a Top and Bottom alignment set to something other than Stretched then it is positioned in relation to the top or bottom of the TrendCursor (based on the alignment of the child).  (see figure below) <img src="TrendCursor-SetCenterWidth-Closest-On.png" alt=""/>
        /// When the TrendCursor is positioned at the furthest possible right side and the child is one where the left side is the center of the child, the child is bound to the left side of the child as shown in (see figure below)
        /// <img src="TrendCursor-SetCenterWidth-RightSide-Off.png" alt=""/>
        ///If the child is given a Top and Bottom alignment set to something other than Stretched then it is positioned in relation to the top or bottom of the TrendCursor (based on the alignment of the child). (see figure below)
        ///<img src="TrendCursor-SetCenterWidth-RightSide-On.png" alt=""/>
        ///</summary>
        /// <param name="child">The TrendCursor child (CursorLabel or TrendCursorMarker)</param>
        /// <param name="pt">The point where the TrendCursor is active</param>
        protected virtual void SetCenterWidth(FrameworkElement child, Point pt)
        {
            if (child != null)
            {
                // Example with a child 40 wide in a cursor 300 wide (half is 20): at X 10 the
                // margin is 0; at X 290 (beyond 280) the child is right-aligned; at X 100 the left
                // margin is 80, which centres the child on X.
                double centerWidthCenter = child.ActualWidth / 2;
                if (pt.X < centerWidthCenter)
                {
                    // Near the left edge only the margin is reset. The HorizontalAlignment from
                    // the previous placement is kept.
                    child.Margin = new Thickness(0, 0, 0, 0);
                }
                else if (pt.X > ActualWidth - centerWidthCenter
                    || Math.Round(child.Margin.Left + child.ActualWidth) == Math.Round(ActualWidth))
                {
                    child.Margin = new Thickness(0, 0, 0, 0);
                    child.HorizontalAlignment = HorizontalAlignment.Right;
                }
                else
                {
                    child.HorizontalAlignment = HorizontalAlignment.Left;
                    child.Margin = new Thickness(pt.X - centerWidthCenter, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// This method is generally used for the TrendCursorMarker child of the TrendCursor.  The child should have the CenterMarginProperty set to CenterHeight.  In this method the child is positioned such that the top of the is the center of the child is at the position of the TrendCursor.  The child's left is astride the TrendCursor and overflows to the bottom of the TrendCursor.  (see figure below)  <img src="TrendCursor-SetCenterHeight-Top-Off.png" alt=""/>If the child is given a Left and Right alignment set to something other than Stretched then it is positioned in relation to the left or right of the TrendCursor (based on the alignment of the child). (see figure below) <img src="TrendCursor-SetCenterHeight-Top-On.png" alt=""/> In cases where the TrendCursor child with a CenterMargin of CenterHeight has a height of 0, the child should be bound to the top of the TrendCursor. The width can be determined by the child Content width. (see figure below) <img src="TrendCursor-SetCenterHeight-Closest-Off.png" alt=""/> If the child is given a Top and Bottom alignment set to something other than Stretched then it is positioned in relation to the top or bottom of the TrendCursor (based on the alignment of the child).  When the TrendCursor is positioned at the furthest possible bottom side and the child is one where the top side is the center of the child, the child is bound to the top side of the TrendCursor as shown in (see figure below) <img src="TrendCursor-SetCenterWidth-BottomSide-Off.png" alt=""/> If the child is given a left and right alignment set to something other than Stretched then it is positioned in relation to the left or right of the TrendCursor (based on the alignment of the child). (see figure below) <img src="TrendCursor-SetCenterHeight-BottomSide-On.png" alt=""/>
        /// </summary>
        /// <param name="child">The TrendCursor child (TrendCurorMarker)</param>
        /// <param name="pt">The point where the TrendCursor is located</param>
        protected virtual void SetCenterHeight(FrameworkElement child, Point pt)
        {
            if (child != null)
            {
                // This is the vertical counterpart of SetCenterWidth, using heights and Top/Bottom
                // alignment instead of widths and Left/Right.
                double centerHeightCenter = child.ActualHeight / 2;
                if (pt.Y < centerHeightCenter)
                {
                    child.Margin = new Thickness(0, 0, 0, 0);
                }
                else if (pt.Y > ActualHeight - centerHeightCenter
                    || Math.Round(child.Margin.Top + child.ActualHeight) == Math.Round(ActualHeight))
                {
                    // Snaps to the bottom when centring would overflow, or when the previous top
                    // margin already put the child's bottom on the cursor's bottom, rounded to
                    // whole pixels.
                    child.VerticalAlignment = VerticalAlignment.Bottom;
                    child.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    child.VerticalAlignment = VerticalAlignment.Top;
                    child.Margin = new Thickness(0, pt.Y - centerHeightCenter, 0, 0);
                }
            }
        }

        #endregion

        #region TrendCursor_CursorPosition_DependencyProperty
        /// <summary>
        /// Identified the CursorPosition property.  This is the pixle based position of the TrendCursor.
        /// </summary>
        /// <value>Read-Only</value>
        public Point CursorPosition
        {
            get
            {
                return (Point)GetValue(CursorPositionProperty);
            }
            // The field is written before SetValue because OnCursorPositionChanged reads it
            // through its lambda. Swapping the two lines would hand the callback the previous
            // position.
            private set
            {
                _CursorPosition = value;
                SetValue(CursorPositionProperty, value);
            }
        }
        private Point _CursorPosition;
        /// <summary>
        /// Identifies the CursorPosition DependencyProperty.  This allows the position of the TrendCursor to be set.  This is different from the SetPosition method in that it doesn't do anything special.
        /// </summary>
        public static readonly DependencyProperty CursorPositionProperty =
            DependencyProperty.Register("CursorPosition", typeof(Point), typeof(TrendCursor),
            new PropertyMetadata(new Point(0,0), OnCursorPositionChanged));

        private static void OnCursorPositionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<TrendCursor>(obj, CursorPositionProperty, () => { return (obj as TrendCursor)._CursorPosition; }, "CursorPosition");
        }
        #endregion

        #region TrendCursor_Select_DependencyProperty
        private DelegateCommand SelectTrendCursor = null;
        /// <summary>
        /// Identifies the SelectTrendCursor DependencyProperty.  This determines if a TrendCursor is selected.  Only the selected TrendCursor can be moved or deleted.  Selection is actually handled by the TrendCursorCollection.  This only contains the TrendCursorCollection SelectTrendCursorExecute method that calls into the collection.  This is in the object for data binding reasons.
        /// </summary>
        public static readonly DependencyProperty SelectTrendCursorProperty =
            DependencyProperty.Register("SelectTrendCursor", typeof(ICommand), typeof(TrendCursor),
            new PropertyMetadata(null, OnSelectTrendCursorPropertyChanged));

        private static void OnSelectTrendCursorPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<TrendCursor>(obj, SelectTrendCursorProperty, () => { return (obj as TrendCursor).SelectTrendCursor; }, "SelectTrendCursor");
        }

        /// <summary>
        /// Identifies the SelectTrendCursor DependencyProperty.  This determines if a TrendCursor is selected.  Only the selected TrendCursor can be moved or deleted.  Selection is actually handled by the TrendCursorCollection.  This contains the TrendCursorCollection SelectTrendCursorExecute method that calls into the collection.  This is in the object for data binding reasons.
        /// </summary>
        public void SelectTrendCursorExecute(object eventArgs)
        {
            // Marks the mouse event handled so that a click that selects a cursor is not also
            // handled by handlers along the event route.
            IMouseEventArgs e = eventArgs as IMouseEventArgs;
            if (e != null)
                e.Handled = true;
            // Cursors removed from a collection have ParentTrend set to null, so their commands do
            // nothing afterwards.
            if (ParentTrend != null)
                ParentTrend.TrendCursors.SetSelectedTrendCursor(this);
        }

        /// <summary>
        /// Identifies the SelectTrendCursor DependencyProperty.  This determines if a TrendCursor is selected.  Only the selected TrendCursor can be moved or deleted.  Selection is actually handled by the TrendCursorCollection.  This contains the TrendCursorCollection SelectTrendCursorCanExecute method that calls into the collection.  This is in the object for data binding reasons.
        /// </summary>
        public bool SelectTrendCursorCanExecute(object sender)
        {
            return true;
        }

        #endregion

        #region TrendCursor_Activate_DependencyProperty
        private DelegateCommand ActivateTrendCursor = null;
        /// <summary>
        /// Identifies the ActivateTrendCursor DependencyProperty.  Activation of a TrendCursor is the process of the TrendCursor becoming visible on the display and becoming responsive to the mouse position if over it.
        /// </summary>
        public static readonly DependencyProperty ActivateTrendCursorProperty =
            DependencyProperty.Register("ActivateTrendCursor", typeof(ICommand), typeof(TrendCursor),
            new PropertyMetadata(null, OnActivateTrendCursorPropertyChanged));

        private static void OnActivateTrendCursorPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<TrendCursor>(obj, ActivateTrendCursorProperty, () => { return (obj as TrendCursor).ActivateTrendCursor; }, "ActivateTrendCursor");
        }

        /// <summary>
        /// Identifies the ActivateTrendCursor DependencyProperty.  Activation of a TrendCursor is the process of the TrendCursor becoming visible on the display and becoming responsive to the mouse position if over it.  This method calls into the TrendCursorCollection to activate the current TrendCursor.
        /// </summary>
        public void ActivateTrendCursorExecute(object sender)
        {
            if (ParentTrend != null)
                ParentTrend.TrendCursors.SetActiveTrendCursor(this);
        }

        /// <summary>
        /// Identifies the ActivateTrendCursor DependencyProperty.  Activation of a TrendCursor is the process of the TrendCursor becoming visible on the display and becoming responsive to the mouse position if over it. This method returns true.
        /// </summary>
        public bool ActivateTrendCursorCanExecute(object sender)
        {
            return true;
        }
        #endregion

        #region TrendCursor_Remove_DependencyProperty
        private DelegateCommand RemoveTrendCursor = null;
        /// <summary>
        /// Identifies the RemoveTrendCursor DependencyProperty.  Either the user removes the TrendCursor by dragging the TrendCursor off the chart or it can be removed through code.
        /// </summary>
        public static readonly DependencyProperty RemoveTrendCursorProperty =
            DependencyProperty.Register("RemoveTrendCursor", typeof(ICommand), typeof(TrendCursor),
            new PropertyMetadata(null, OnRemoveTrendCursorPropertyChanged));

        private static void OnRemoveTrendCursorPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<TrendCursor>(obj, RemoveTrendCursorProperty, () => { return (obj as TrendCursor).RemoveTrendCursor; }, "RemoveTrendCursor");
        }

        /// <summary>
        /// Identifies the RemoveTrendCursor DependencyProperty.  Either the user removes the TrendCursor by dragging the TrendCursor off the chart or it can be removed through code. This method calls into the TrendCursorCollection to remove the current trend cursor.
        /// </summary>
        public void RemoveTrendCursorExecute(object sender)
        {
            if (ParentTrend != null)
                ParentTrend.TrendCursors.RemoveTrendCursor(this);
        }

        /// <summary>
        /// Identifies the RemoveTrendCursor DependencyProperty.  Either the user removes the TrendCursor by dragging the TrendCursor off the chart or it can be removed through code. This method returns true.
        /// </summary>
        public bool RemoveTrendCursorCanExecute(object sender)
        {
            return true;
        }
        #endregion

        #region TrendCursor_Setup_Overrides
        public virtual Trend ParentTrend
        {
            get;
            set;
        }

        /// <summary>
        /// Provides the Orientation of the TrendCursor. The readonly propery checks the ParentTrend is not null and then uses the Trend.PlotOrientation to get the TrendCursor.Orientation. A horizontal TrendCursor is for a vertical plotting area,
        /// and a vertical TrendCursor is for a horizontal plotting area.
        /// </summary>
        public System.Windows.Controls.Orientation Orientation
        {
            get
            {
                // Without a parent the cursor reports Horizontal, so keyboard steps and
                // next-cursor ordering use X.
                if (ParentTrend != null)
                    return ParentTrend.PlotOrientation;
                else
                    return Orientation.Horizontal;
            }
        }

        #endregion
        #region TrendCursor_canExecute_Overrides
        /// <summary>
        /// Provides a method to update the cursor position when the ScaleCalc changes.  This is virtual as different types of cursors provide different behavior to maintain cursor position. (Time based, Measurement based, positional based, etc.)  The default behavior for this method simply returns true (ie.  The position is updated (updated position equals original position).
        /// </summary>
        /// <param name="independentScaleCalc">The calculations of the independent scale.</param>
        /// <returns>True if the cursorposition was updated and false if the new position cannot be determined.</returns>
        public virtual bool GetCursorUpdatedPosition(ScaleCalc independentScaleCalc)
        {
            return true;
        }
        /// <summary>
        /// Provides a way to check if the cursor is valid based on it's current position and data.
        /// </summary>
        /// <returns>True if the cursor is valid and false if the cursor should be removed from the chart.
        /// </returns>
        public virtual bool IsValid()
        {
            return true;
        }
        #endregion
    }

    /// <summary>
    /// The TrendCursorCollection notifies it's subscribers when the collection changes.  This notification is a wrapper around the collection changed to allow for the notifying of trendcursor specific collection changed actions.
    /// </summary>
    public class TrendCursorCollection : INotifyPropertyChanged, INotifyCollectionChanged, IEnumerable<TrendCursor>, System.Collections.IEnumerable
    {
        protected ObservableCollection<TrendCursor> CursorsCollection { get; private set; }
        /// <summary>
        /// Identifies the TrendCursorPlacementPanel property. This is the Grid used to place the TrendCursors on the chart.  This is set in the Trend.xaml.cs CreateChildElements.  The Trend parent of this class has a method called UpdateCursorsPlacementPanel that can be called to update the TrendCursors when the zoom changes or anything else that would change the TrendCursors position.
        /// </summary>
        private Panel _TrendCursorPlacementPanel;
        public Panel TrendCursorPlacementPanel
        {
            get {
                return _TrendCursorPlacementPanel;
            }
            set
            {
                // Cursors are moved from the old panel to the new one in collection order, so
                // their stacking order carries over.
                if (_TrendCursorPlacementPanel != null)
                {
                    foreach (TrendCursor cursor in CursorsCollection)
                        _TrendCursorPlacementPanel.Children.Remove(cursor);
                }
                _TrendCursorPlacementPanel = value;
                if (_TrendCursorPlacementPanel != null)
                {
                    foreach (TrendCursor cursor in CursorsCollection)
                        _TrendCursorPlacementPanel.Children.Add(cursor);
                }
            }
        }
        /// <summary>
        /// Identifies the ParentTrend property.  This is the Trend that the TrendCursorCollection belongs to.  The ParentTrend of each TrendCursor in the collection is uset to this if they are not already set.
        /// </summary>
        private readonly Trend ParentTrend;
        /// <summary>
        /// Constructor for the TrendCursorCollection.
        /// </summary>
        /// <param name="parent">Parent property should be the Trend the TrendCursorCollection belongs to.</param>
        public TrendCursorCollection(Trend parent)
        {
            ParentTrend = parent;
            CursorsCollection = new ObservableCollection<TrendCursor>();
            CursorsCollection.CollectionChanged += CursorsCollection_CollectionChanged;
        }

        public int Count
        {
            get
            {
                return CursorsCollection.Count;
            }
        }

        public int IndexOf(TrendCursor item)
        {
            return CursorsCollection.IndexOf(item);
        }

        /// <summary>
        /// Gets the Trend Cursor at a given index, or null if the index is past the end of the collection
        /// </summary>
        public TrendCursor GetAt(int index)
        {
            // Only indexes past the end yield null. Negative indexes are passed through to the
            // collection's indexer.
            if(index < CursorsCollection.Count)
            {
                return CursorsCollection[index];
            }
            return null;
        }
        private TrendCursor _activeTrendCursor;
        /// <summary>
        /// Identifies the ActiveTrendCursor property.  This is the only TrendCursor that is responsive to need mouse position changes.  This is the TrendCursor shown on the UI
        /// </summary>
        /// <value>Read-Only</value>
        public TrendCursor ActiveTrendCursor
        {
            get
            {
                return _activeTrendCursor;
            }
            private set
            {
                // Both selection properties raise PropertyChanged on every set, including when the
                // value is unchanged.
                _activeTrendCursor = value;
                NotifyPropertyChanged("ActiveTrendCursor");
            }
        }

        private TrendCursor _selectedTrendCursor;
        /// <summary>
        /// Identifies the SelectedTrendCursor property.  This is the already placed TrendCursor that can be moved or removed.
        /// </summary>
        /// <value>Read-Only</value>
        public TrendCursor SelectedTrendCursor
        {
            get
            {
                return _selectedTrendCursor;
            }
            private set
            {
                _selectedTrendCursor = value;
                NotifyPropertyChanged("SelectedTrendCursor");
            }
        }

        #region AddTrendCursor
        /// <summary>
        /// Identifies the AddTrendCursor method.  This is the way that a user interacts with the Trend Display to add a TrendCursor.  By default the AddTrendCursor is run on a right mouse down.
        /// </summary>
        public void AddTrendCursorExecute(object eventArgs)
        {
            IMouseEventArgs e = eventArgs as IMouseEventArgs;
            if (e != null)
                e.Handled = true;
            TrendCursor newTrendCursor = null;
            if (ParentTrend != null && ParentTrend.TrendCursorStyle != null)
            {
                Type cursorType = ParentTrend.TrendCursorStyle.TargetType;
                if (cursorType != null)
                {
                    // Prefers a public constructor that takes the Trend's runtime type. Otherwise
                    // the style's TargetType needs a public parameterless constructor, and it must
                    // derive from TrendCursor or the cast throws.
                    ConstructorInfo constructorWithParentParameter = cursorType.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { ParentTrend.GetType() }, null);
                    if (constructorWithParentParameter != null)
                    {
                        newTrendCursor = (TrendCursor)constructorWithParentParameter.Invoke(new object[] { ParentTrend });
                    }
                    else
                    {
                        newTrendCursor = (TrendCursor)Activator.CreateInstance(cursorType);
                    }
                    if (newTrendCursor != null)
                    {
                        newTrendCursor.Style = ParentTrend.TrendCursorStyle;
                        if (newTrendCursor.ParentTrend == null)
                            newTrendCursor.ParentTrend = ParentTrend;
                    }
                }
            }
            else
                newTrendCursor = new TrendCursorUtcSecond(ParentTrend);
            if (newTrendCursor != null)
            {
                CursorsCollection.Add(newTrendCursor);
                if (_TrendCursorPlacementPanel != null)
                {
                    _TrendCursorPlacementPanel.Children.Add(newTrendCursor);
                    // The layout pass runs before SetCursorPosition so that ActualWidth and
                    // ActualHeight are measured. Otherwise the clamping in SetPosition would treat
                    // the cursor as zero-sized and hide it.
                    newTrendCursor.UpdateLayout();
                }
                // A new cursor is both active, so it follows the mouse until dropped, and
                // selected, so keyboard steps apply to it.
                ActiveTrendCursor = SelectedTrendCursor = newTrendCursor;
                SetCursorPosition(newTrendCursor, e);
            }
        }

        /// <summary>
        /// Identifies the AddTrendCursor method.  This is the way that a user interacts with the Trend Display to add a TrendCursor.  This requires that there is at least one Trace to be added to display.
        /// </summary>
        public bool AddTrendCursorCanExecute(object sender)
        {
            if (ParentTrend != null && ParentTrend.Traces.Count > 0)
                return true;
            else
                return false;
        }
        #endregion
        #region DropTrendCursor
        /// <summary>
        /// Identifies the DropTrendCursor method.  This is the way that a user interacts with the Trend Display to leave a TrendCursor.  By default the DropTrendCursor is run on a left mouse up.  This releases the ActiveTrendCursor and will remove the TrendCursor if it is off the display visuals.
        /// </summary>
        public void DropTrendCursorExecute(object eventArgs)
        {
            IMouseEventArgs e = eventArgs as IMouseEventArgs;
            if (e != null &&
                ActiveTrendCursor != null)
            {
                var mousePosition = e.GetPosition(_TrendCursorPlacementPanel);
                // Dropping with the mouse outside the cursor's bounds, or below the plot area,
                // removes the cursor instead of placing it.
                if (mousePosition.X > ActiveTrendCursor.ActualWidth || mousePosition.X < 0 ||
                        mousePosition.Y > ActiveTrendCursor.ActualHeight || mousePosition.Y < 0 ||
                        (ParentTrend != null && ParentTrend.PlotArea != null && mousePosition.Y > ParentTrend.PlotArea.ActualHeight)) //remove the cursor.
                {
                    if (RemoveTrendCursor(ActiveTrendCursor))
                    {
                        // Removing the last cursor also ends analysis mode when the trend allows
                        // it.
                        if (Count == 0 && ParentTrend != null && ParentTrend.EndAnalysisModeCanExecute(null))
                            ParentTrend.EndAnalysisModeExecute(null);
                    }
                }
                else
                {
                    VisualStateManager.GoToState(ActiveTrendCursor, "Normal", false);
                    VisualStateManager.GoToState(ActiveTrendCursor, "Unfocused", false);
                    MoveCursorToTop(ActiveTrendCursor);
                    // Active is cleared before the final placement, so later mouse moves no longer
                    // drag this cursor, which stays selected.
                    TrendCursor cursor = ActiveTrendCursor;
                    ActiveTrendCursor = null;
                    SetCursorPosition(cursor, e);
                    // A cursor whose final position is not valid for its data is removed, with the
                    // same end-of-analysis rule as a drop off the chart.
                    if (!cursor.IsValid())
                    {
                        if (RemoveTrendCursor(cursor))
                        {
                            if (Count == 0 && ParentTrend != null && ParentTrend.EndAnalysisModeCanExecute(null))
                                ParentTrend.EndAnalysisModeExecute(null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Re-adding the cursor at the end of the panel draws it above the others, since later
        /// children render on top when ZIndex is equal. The collection order is kept in step, and
        /// subscribers see a Remove then an Add. The panel must be set.
        /// </summary>
        private void MoveCursorToTop(TrendCursor cursor)
        {
            CursorsCollection.Remove(cursor);
            CursorsCollection.Add(cursor);
            _TrendCursorPlacementPanel.Children.Remove(cursor);
            _TrendCursorPlacementPanel.Children.Add(cursor);
            cursor.UpdateLayout();
        }
        /// <summary>
        /// Identifies the DropTrendCursor method.  This is the way that a user interacts with the Trend Display to release a TrendCursor.  By default the DropTrendCursor is run on a left mouse up.  This returns true.
        /// </summary>
        public bool DropTrendCursorCanExecute(object sender)
        {
            return true;
        }
        #endregion
        #region MoveSelectedTrendCursor
        /// <summary>
        /// Identifies the MouseSelectedTrendCursor is used to set the CursorPosition of the SelectedTrendCursor.  By default the MoveSelectedTrendCursor is run on a MouseMove with only the Left button pressed.
        /// </summary>
        public void MoveSelectedTrendCursorExecute(object eventArgs)
        {
            if (ActiveTrendCursor != null)
            {
                VisualStateManager.GoToState(ActiveTrendCursor, "Focused", false);
                SetCursorPosition(ActiveTrendCursor, eventArgs as IMouseEventArgs);
            }
        }

        /// <summary>
        /// Identifies the MouseSelectedTrendCursor is used to set the CursorPosition of the SelectedTrendCursor.  By default the MoveSelectedTrendCursor is run on a MouseMove with only the Left button pressed.  Returns false if not ActiveTrendCursor exists.
        /// </summary>
        public bool MoveSelectedTrendCursorCanExecute(object sender)
        {
            if (ActiveTrendCursor != null)
            {
                return true;
            }
            return false;
        }

        private void SetCursorPosition(TrendCursor cursor, IMouseEventArgs args)
        {
            if (args != null && cursor != null)
            {
                // The position is taken relative to the placement panel, which is the same space
                // SetPosition clamps against.
                var mousePosition = args.GetPosition(_TrendCursorPlacementPanel);
                cursor.SetPosition(mousePosition);
            }
        }
        #endregion
        #region RemoveAllTrendCursors / RemoveTrendCursor
        /// <summary>
        /// This method will remove all cursors.
        /// </summary>
        public void RemoveAllTrendCursorsExecute(object sender)
        {
            // ParentTrend is cleared on each cursor so that commands still bound to removed
            // cursors do nothing.
            foreach (TrendCursor cursor in CursorsCollection)
                cursor.ParentTrend = null;
            CursorsCollection.Clear();
            // Clear removes every child of the panel, not only the cursors.
            if (_TrendCursorPlacementPanel != null)
                _TrendCursorPlacementPanel.Children.Clear();
            SelectedTrendCursor = ActiveTrendCursor = null;
            if (ParentTrend != null && ParentTrend.EndAnalysisModeCanExecute(null))
                ParentTrend.EndAnalysisModeExecute(null);
        }

        /// <summary>
        /// Makes the current values of a selected TrendCursorUtcSecond visible again and clears the placement panel.  Always returns false.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <returns>Always false.</returns>
        public bool RemoveAllTrendCursorsCanExecute(object sender)
        {
            // Besides answering, this resets value visibility on a selected TrendCursorUtcSecond
            // and clears the panel each time it is queried.
            if (SelectedTrendCursor is TrendCursorUtcSecond)
            {
                foreach (TrendCursorValue val in (SelectedTrendCursor as TrendCursorUtcSecond).Items)
                {
                    val.CurrentValueVisibility = Visibility.Visible;
                }
            }
            if (_TrendCursorPlacementPanel != null)
                _TrendCursorPlacementPanel.Children.Clear();
            return false;
        }

        /// <summary>
        /// This method is used to remove a specified TrendCursor from the TrendCursorCollection. If the method is successful it returns true.
        /// </summary>
        /// <param name="removeCursor">The TrendCursor that should be removed.</param>
        /// <returns>True if the TrendCursor was found and removed.</returns>
        public bool RemoveTrendCursor(TrendCursor removeCursor)
        {
            var ret = false;

            // Returns false for null or for a cursor not in this collection, so removing a cursor
            // twice is harmless.
            if (removeCursor != null && 
                CursorsCollection.Remove(removeCursor))
            {
                // After removal the cursor has no parent, so its own Select, Activate and Remove
                // commands do nothing.
                removeCursor.ParentTrend = null;
                if (_TrendCursorPlacementPanel != null)
                    _TrendCursorPlacementPanel.Children.Remove(removeCursor);
                if (removeCursor == SelectedTrendCursor)
                    SelectedTrendCursor = null;
                if (removeCursor == ActiveTrendCursor)
                    ActiveTrendCursor = null;
                ret = true;
            }
            return ret;
        }
        #endregion

        #region SetSelectedTrendCursor
        /// <summary>
        /// This method does the work of SelectTrendCursorExecute.  Searches the collection for the TrendCursor passed in.  If found this is the SelectedTrendCursor and the method returns true.  If not then the SelectedTrendCursor is set to null and the method returns false.
        /// </summary>
        public bool SetSelectedTrendCursor(TrendCursor objSelectTrendCursor)
        {
            // A cursor not in the collection, including null, clears the selection rather than
            // leaving the old one in place.
            if (CursorsCollection.IndexOf(objSelectTrendCursor) >= 0)
            {
                SelectedTrendCursor = objSelectTrendCursor;
                return true;
            }
            SelectedTrendCursor = null;
            return false;
        }
        #endregion
        #region SetActiveTrendCursor
        /// <summary>
        /// This method does the work of ActiveTrendCursorExecute.  Searches the collection for the TrendCursor passed in.  If found this is the ActiveTrendCursor and the method returns true.  If not then the ActiveTrendCursor is not set and the method returns false.
        /// </summary>
        public bool SetActiveTrendCursor(TrendCursor objActivateTrendCursor)
        {
            // Passing null clears the active cursor and returns false.
            if (objActivateTrendCursor == null)
                ActiveTrendCursor = null;
            foreach (TrendCursor cursor in CursorsCollection)
            {
                if (cursor == objActivateTrendCursor)
                {
                    ActiveTrendCursor = objActivateTrendCursor;
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region MoveSelectedTrendCursorForward / MoveSelectedTrendCursorBack
        /// <summary>
        /// This is a method that allows for moving the TrendCursor forward multiple pixels at one time.  This is normally bound to the key press left/right or up/down on a keyboard.
        /// </summary>
        public void MoveSelectedTrendCursorForwardExecute(object sender)
        {
            if (SelectedTrendCursor != null)
            {
                // Steps are 5 pixels along X for Horizontal and along Y otherwise, and pass
                // through SetPosition's clamping. For example, X 298 in a cursor 300 wide steps to
                // 303, which is clamped to 300 and hidden.
                var setPosition = SelectedTrendCursor.CursorPosition;
                if (SelectedTrendCursor.Orientation == Orientation.Horizontal)
                    setPosition.X += 5;
                else
                    setPosition.Y += 5;
                SelectedTrendCursor.SetPosition(setPosition);
            }
        }

        /// <summary>
        /// This is a method that allows for moving the TrendCursor forward multiple pixels at one time.  This is normally bound to the key press left/right or up/down on a keyboard.  This checks if a cursor is selected.
        /// </summary>
        public bool MoveSelectedTrendCursorForwardCanExecute(object sender)
        {
            if (SelectedTrendCursor != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is a method that allows for moving the TrendCursor back multiple pixels at one time.  This is normally bound to the key press left/right or up/down on a keyboard.
        /// </summary>
        public void MoveSelectedTrendCursorBackExecute(object sender)
        {
            if (SelectedTrendCursor != null)
            {
                var setPosition = SelectedTrendCursor.CursorPosition;
                if (SelectedTrendCursor.Orientation == Orientation.Horizontal)
                    setPosition.X -= 5;
                else
                    setPosition.Y -= 5;
                SelectedTrendCursor.SetPosition(setPosition);
            }
        }

        /// <summary>
        /// This is a method that allows for moving the TrendCursor back multiple pixels at one time.  This is normally bound to the key press left/right or up/down on a keyboard.  This checks if a cursor is selected.
        /// </summary>
        public bool MoveSelectedTrendCursorBackCanExecute(object sender)
        {
            if (SelectedTrendCursor != null)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region SelectNextTrendCursor / GetNextTrendCursorForSelection
        /// <summary>
        /// This is used on a tab when a TrendCursorMarker has focus.  It will set the next TrendCursor as the SelectedTrendCursor.  The collection itself is unordered but the TrendCursors are ordered by their position in the GetNextTrendCursorForSelection method.
        /// </summary>
        public void SelectNextTrendCursorExecute(object sender)
        {
            // With a single cursor the search below returns null, so this clears the selection.
            SetSelectedTrendCursor(GetNextTrendCursorForSelection(SelectedTrendCursor));
        }

        /// <summary>
        /// This is used on a tab when a TrendCursorMarker has focus.  It always returns true.
        /// </summary>
        public bool SelectNextTrendCursorCanExecute(object sender)
        {
            return true;
        }

        /// <summary>
        /// This gets the next TrendCursor to be the SelectedTrendCursor based on the positions of the TrendCursors in the CursorsCollection.  The next TrendCursor to the right or bottom of the current TrendCursor is returned.  If none exist and there is more than one TrendCursor, the far left/top cursor is returned.  This currently accounts for only TrendCursors that are either all vertical or all horizontal.
        /// </summary>
        public TrendCursor GetNextTrendCursorForSelection(TrendCursor currentTrendCursor)
        {
            TrendCursor nextTrendCursor = null;
            if (currentTrendCursor == null)
                return nextTrendCursor;
            // Finds the nearest cursor with a strictly greater coordinate, using the current
            // cursor's orientation for all of them. Cursors at an equal coordinate are skipped.
            // For example, with X at 10, 50 and 90, 50 leads to 90.
            foreach (TrendCursor cursor in CursorsCollection)
            {
                if (currentTrendCursor.Orientation == Orientation.Horizontal)
                {
                    if (cursor.CursorPosition.X > currentTrendCursor.CursorPosition.X)
                    {
                        if (nextTrendCursor == null)
                            nextTrendCursor = cursor;
                        if (cursor.CursorPosition.X < nextTrendCursor.CursorPosition.X)
                        {
                            nextTrendCursor = cursor;
                        }
                    }
                }
                else if (cursor.CursorPosition.Y > currentTrendCursor.CursorPosition.Y)
                {
                    if (nextTrendCursor == null)
                        nextTrendCursor = cursor;
                    if (cursor.CursorPosition.Y < nextTrendCursor.CursorPosition.Y)
                    {
                        nextTrendCursor = cursor;
                    }
                }
            }
            // When none is further along, selection wraps to the smallest coordinate, so 90 leads
            // back to 10. Only the first cursor found at that coordinate is kept.
            if (nextTrendCursor == null && Count > 1)// need to be on first...
            {
                nextTrendCursor = CursorsCollection.First();
                foreach (TrendCursor cursor in CursorsCollection)
                {
                    if (currentTrendCursor.Orientation == Orientation.Horizontal)
                    {
                        if (cursor.CursorPosition.X < nextTrendCursor.CursorPosition.X)
                        {
                            nextTrendCursor = cursor;
                        }
                    }
                    else if (cursor.CursorPosition.Y < nextTrendCursor.CursorPosition.Y)
                    {
                        nextTrendCursor = cursor;
                    }
                }
            }
            return nextTrendCursor;
        }
        #endregion
        #region UpdateTrendCursors
        /// <summary>
        /// This method calls the GetCursorUpdatedPosition on each cursor in the CursorsCollection to see if the cursor should persist or if it should be removed.
        /// </summary>
        /// <param name="independentScaleCalc">The calculations of the independent scale.</param>
        public void UpdateTrendCursors(ScaleCalc independentScaleCalc)
        {
            if (independentScaleCalc == null)
                return;
            // Cursors to remove are gathered first and removed after the loop, because changing an
            // ObservableCollection while enumerating it throws.
            List<TrendCursor> removeCursors = new List<TrendCursor>();
            foreach (TrendCursor trendCursor in CursorsCollection)
            {
                if (!trendCursor.GetCursorUpdatedPosition(independentScaleCalc))
                    removeCursors.Add(trendCursor);
            }
            // Removal goes through each cursor's own command, so it relies on that cursor's
            // ParentTrend to reach this collection.
            foreach (var trendCursor in removeCursors)
                trendCursor.RemoveTrendCursorExecute(null);
        }
        #endregion
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
        #region INotifyCollectionChanged
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Forwards the inner collection's changes with this wrapper as the sender and the
        /// arguments unchanged.
        /// </summary>
        private void CursorsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
                CollectionChanged(this, e);
        }
        #endregion
        #region IEnumerable<TrendCursor>

        public IEnumerator<TrendCursor> GetEnumerator()
        {
            return CursorsCollection.GetEnumerator();
        }

        #endregion

        #region IEnumerable

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return CursorsCollection.GetEnumerator();
        }

        #endregion
    }
}
