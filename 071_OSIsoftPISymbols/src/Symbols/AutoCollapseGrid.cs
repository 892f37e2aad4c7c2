/*
 * Stacks its children in a panel, and hides the whole panel by zero opacity and a 0x0 desired size
 * when Visible is false or when the panel grows past a ratio of a separate controller element's
 * width or height. Several events all call CheckVisibility: ratio setters, controller and Visible
 * changes, and size changes of the panel, its controllers or tracked children. CheckVisibility
 * invalidates measure only when the computed visibility differs from CustomVisibility.
 * MeasureOverride then stores the new CustomVisibility and sets Opacity. ArrangeOverride either
 * keeps that result or refreshes it before placing children.
 */
namespace OSIsoft.PISymbols.Symbols
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public class AutoCollapseGrid : Panel
    {
        /// <summary>
        /// Computed visibility that only this class writes; the getter falls back to Visible when
        /// the stored value is not a Visibility.
        /// </summary>
        public Visibility CustomVisibility
        {
            get { return (this.GetValue(CustomVisibilityProperty) as Visibility?) ?? Visibility.Visible; }

            private set
            {
                // The field is assigned before SetValue so that the getter passed on by the
                // changed callback already returns the new value.
                _CustomVisibility = value;

                SetValue(CustomVisibilityProperty, _CustomVisibility);
            }
        }

        public static readonly DependencyProperty CustomVisibilityProperty =
            DependencyProperty.Register("CustomVisibility", typeof(Visibility), typeof(AutoCollapseGrid), new PropertyMetadata(Visibility.Visible, CustomVisibilityPropertyChangedCallback));

        protected static void CustomVisibilityPropertyChangedCallback(DependencyObject dependencyObject,
                                                                      DependencyPropertyChangedEventArgs e)
        {
            Utility.ReadOnlyPropertyChangedHandler<AutoCollapseGrid>(dependencyObject, CustomVisibilityProperty, () => ((AutoCollapseGrid)dependencyObject)._CustomVisibility, "CustomVisibility");
        }

        /// <summary>
        /// Children whose SizeChanged is hooked by CheckChildren, kept so the handlers can be
        /// detached before the list is rebuilt.
        /// </summary>
        List<FrameworkElement> EventsFrameworkElement { get; set; }

        public AutoCollapseGrid()
        {
            EventsFrameworkElement = new List<FrameworkElement>();

            // NaN ratios keep both collapse rules off until a ratio is set; each ratio setter also
            // runs CheckVisibility.
            CollapseWidthRatio = double.NaN;
            CollapseHeightRatio = double.NaN;

            this.SizeChanged += AutoSizeGrid_SizeChanged;
        }

        /// <summary>
        /// Adds child sizes along Orientation and takes the maximum across it, e.g. horizontal
        /// children of 30x10 and 20x15 give 50x15.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size panelSize = new Size(0, 0);

            foreach (UIElement child in this.Children)
            {
                child.Measure(availableSize);

                if (this.Orientation == Orientation.Horizontal)
                {
                    panelSize.Width = panelSize.Width + child.DesiredSize.Width;
                    panelSize.Height = Math.Max(panelSize.Height, child.DesiredSize.Height);
                }
                else
                {
                    panelSize.Height = panelSize.Height + child.DesiredSize.Height;
                    panelSize.Width = Math.Max(panelSize.Width, child.DesiredSize.Width);
                }
            }

            // A non-resizable panel claims each finite available dimension instead of its
            // children's total; an infinite dimension falls back to the stacked size.
            if (this.Resizable == false)
            {
                panelSize.Width = double.IsPositiveInfinity(availableSize.Width) ? panelSize.Width : availableSize.Width;
                panelSize.Height = double.IsPositiveInfinity(availableSize.Height) ? panelSize.Height : availableSize.Height;
            }
            else
            {
                panelSize.Width = panelSize.Width;
                panelSize.Height = panelSize.Height;
            }

            // Visibility is judged on the size the panel is about to request, not on its current
            // ActualWidth and ActualHeight.
            CustomVisibility = DetermineVisibility(panelSize);

            // A hidden panel, or one with no children, requests 0x0 so it takes no room in its
            // parent; only the hidden case also zeroes Opacity.
            if (CustomVisibility != Visibility.Visible || this.Children.Count == 0)
            {
                if (CustomVisibility != Visibility.Visible)
                {
                    this.Opacity = 0;
                }

                panelSize = new Size(0, 0);
            }

            return panelSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Zero opacity means measure has already hidden the panel, so that result is kept;
            // otherwise visibility is judged again on the current actual size.
            if (this.Opacity != 0)
            {
                CustomVisibility = DetermineVisibility(new Size(this.ActualWidth, this.ActualHeight));
            }

            if (CustomVisibility == Visibility.Visible)
            {
                this.Opacity = 1;

                // Each shown child gets the whole final rectangle from the origin, so children
                // overlap here instead of following the stacked order that measure used.
                foreach (UIElement child in this.Children)
                {
                    if (child.Visibility != Visibility.Collapsed)
                    {
                        child.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));
                    }
                }
            }
            else
            {
                // Hidden: the arranged size is 0x0 and opacity is zero, matching what measure
                // returned.
                this.Opacity = 0;
                finalSize = new Size(0, 0);
            }

            return finalSize;
        }

        private void AutoSizeGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A 0x0 new size is skipped, so shrinking to nothing never starts a check.
            if ((e.NewSize.Height == e.NewSize.Width) && (e.NewSize.Width == 0))
                return;

            CheckVisibility();
        }

        private void CheckVisibility()
        {
            // Measure is invalidated only on a real change, and MeasureOverride stores the new
            // value, so repeated size events with no change cause no layout pass.
            var newVisibility = DetermineVisibility(new Size(this.ActualWidth, this.ActualHeight));
            if (newVisibility != CustomVisibility)
            {
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Visible false always collapses. Each rule applies only when its ratio is neither 0 nor
        /// NaN and its controller is set, and it collapses when the panel is larger than ratio
        /// times the controller's actual size. Example: ratio 0.5, controller 400 wide, panel 250
        /// wide, so 250 &gt; 200 and the result is Collapsed. The height rule is skipped once width
        /// has collapsed.
        /// </summary>
        private Visibility DetermineVisibility(Size size)
        {
            if (!Visible)
                return Visibility.Collapsed;

            var newVisibility = Visibility.Visible;

            if (CollapseWidthRatio != 0 && 
                !Double.IsNaN(CollapseWidthRatio) && 
                CollapseWidthController != null &&
                size.Width > CollapseWidthRatio * CollapseWidthController.ActualWidth)
            {
                newVisibility = Visibility.Collapsed;
            }

            if (newVisibility == Visibility.Visible &&
                CollapseHeightRatio != 0 &&
                !Double.IsNaN(CollapseHeightRatio) &&
                CollapseHeightController != null &&
                size.Height > CollapseHeightRatio * CollapseHeightController.ActualHeight)
            {
                newVisibility = Visibility.Collapsed;
            }

            return newVisibility;
        }

        /// <summary>
        /// Stored in a field rather than a dependency property; setting it checks visibility at
        /// once against the current controller.
        /// </summary>
        public double CollapseWidthRatio
        {
            get { return _CollapseWidthRatio; }
            set
            {
                _CollapseWidthRatio = value;
                CheckVisibility();
            }
        }

        /// <summary>
        /// Element whose ActualWidth is scaled by CollapseWidthRatio; changing it moves the
        /// SizeChanged hook through the shared callback.
        /// </summary>
        public FrameworkElement CollapseWidthController
        {
            get { return GetValue(CollapseWidthControllerProperty) as FrameworkElement; }
            set { SetValue(CollapseWidthControllerProperty, value); }
        }
        public static readonly DependencyProperty CollapseWidthControllerProperty =
            DependencyProperty.Register("CollapseWidthController",
                typeof(FrameworkElement), typeof(AutoCollapseGrid),
                new PropertyMetadata(null, CollapseControllerPropertyChangedCallback));

        public double CollapseHeightRatio
        {
            get { return _CollapseHeightRatio; }
            set
            {
                _CollapseHeightRatio = value;
                CheckVisibility();
            }
        }

        public FrameworkElement CollapseHeightController
        {
            get { return GetValue(CollapseHeightControllerProperty) as FrameworkElement; }
            set { SetValue(CollapseHeightControllerProperty, value); }
        }
        public static readonly DependencyProperty CollapseHeightControllerProperty =
            DependencyProperty.Register("CollapseHeightController",
                typeof(FrameworkElement), typeof(AutoCollapseGrid),
                new PropertyMetadata(null, CollapseControllerPropertyChangedCallback));

        /// <summary>
        /// Shared by both controller properties: it detaches the panel's handler from the old
        /// element, attaches it to the new one and checks again, so only the current controllers
        /// trigger checks.
        /// </summary>
        static void CollapseControllerPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as AutoCollapseGrid;
            if (d != null)
            {
                if (e.OldValue != null)
                {
                    var oldFramworkElement = e.OldValue as FrameworkElement;
                    if (oldFramworkElement != null)
                        (oldFramworkElement).SizeChanged -= obj._CollapseController_SizeChanged;
                }
                if (e.NewValue != null)
                {
                    var newFrameworkElement = e.NewValue as FrameworkElement;
                    if (newFrameworkElement != null)
                        (newFrameworkElement).SizeChanged += obj._CollapseController_SizeChanged;
                }

                obj.CheckVisibility();
            }
        }

        /// <summary>
        /// Reacts only to the dimension each controller governs, so a width controller's height
        /// change is ignored. One element can serve as both controllers.
        /// </summary>
        void _CollapseController_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var senderElement = sender as FrameworkElement;
            if (sender != null && 
                ((CollapseWidthController != null && CollapseWidthController.Equals(senderElement) && e.PreviousSize.Width != e.NewSize.Width) || 
                 (CollapseHeightController != null && CollapseHeightController.Equals(senderElement) && e.PreviousSize.Height != e.NewSize.Height)))
            {
                    CheckVisibility();
            }
        }

        /// <summary>
        /// Master switch that DetermineVisibility reads first; a missing or non-bool value reads as
        /// true.
        /// </summary>
        public bool Visible
        {
            get
            {
                var visiblebool = GetValue(VisibleProperty) as bool?;
                return visiblebool == null ? true : visiblebool.Value;
            }
            set { SetValue(VisibleProperty, value); }
        }
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible",
                typeof(bool), typeof(AutoCollapseGrid),
                new PropertyMetadata(true, OnVisiblePropertyChanged));

        /// <summary>
        /// Any change to Visible runs the visibility check again.
        /// </summary>
        static void OnVisiblePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var grid = obj as AutoCollapseGrid;
            grid.CheckVisibility();
        }

        /// <summary>
        /// The body runs once, because the flag is cleared on entry and later calls then do
        /// nothing. It unhooks any tracked children, then hooks SizeChanged on every
        /// FrameworkElement child and records it so it can be removed later.
        /// </summary>
        protected void CheckChildren()
        {
            if (bCheckChildren)
            {
                bCheckChildren = false;
                for (int i = 0; i < EventsFrameworkElement.Count; i++)
                {
                    EventsFrameworkElement[i].SizeChanged -= new SizeChangedEventHandler(OnFrameworkElementSizeChanged);
                }
                EventsFrameworkElement.Clear();

                foreach (object child in this.Children)
                {
                    FrameworkElement frameworkElement = (child as UIElement) as FrameworkElement;
                    if (frameworkElement != null)
                    {
                        frameworkElement.SizeChanged += new SizeChangedEventHandler(OnFrameworkElementSizeChanged);
                        EventsFrameworkElement.Add(frameworkElement);
                    }
                }
            }
        }

        /// <summary>
        /// Overridable; by default a resize of any tracked child just runs the visibility check
        /// again.
        /// </summary>
        protected virtual void OnFrameworkElementSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CheckVisibility();
        }

        #region Orientation

        private Visibility _CustomVisibility;
        private double _CollapseWidthRatio;
        private double _CollapseHeightRatio;

        /// <summary>
        /// Axis along which MeasureOverride adds child sizes; the default is Horizontal.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty);  }
            set { SetValue(OrientationProperty, value); }
        } 

        public static readonly DependencyProperty OrientationProperty =
          DependencyProperty.Register("Orientation", typeof(Orientation), typeof(AutoCollapseGrid), new PropertyMetadata(Orientation.Horizontal));
        #endregion Orientation   
        #region Resizable

        /// <summary>
        /// When false, the default, MeasureOverride requests all finite available space instead of
        /// the children's combined size.
        /// </summary>
        public bool Resizable
        {
            get 
            { 
                return (bool)GetValue(ResizableProperty); }
            set 
            { 
                SetValue(ResizableProperty, value); 
            }
        }

        public static readonly DependencyProperty ResizableProperty =
            DependencyProperty.Register("Resizable", typeof(bool), typeof(AutoCollapseGrid), new PropertyMetadata(false));

        #endregion

        /// <summary>
        /// Starts true so the first CheckChildren call does its work.
        /// </summary>
        bool bCheckChildren = true;
    }
}
