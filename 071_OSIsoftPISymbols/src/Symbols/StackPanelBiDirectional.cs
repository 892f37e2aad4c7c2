using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PISymbols.Symbols
{
    public class StackPanelBiDirectional : StackPanel 
	{ 
        /// <summary>
        /// Direction in which panel's children are arranged
        /// Forward = default left to right, top to bottom
        /// Reverse = Right to left, bottom to top
        /// </summary>
        public enum StackPanelBiDirectionalOrder
        {
            /// <summary>
            /// Left to right, Top to Bottom
            /// </summary>
            Forward = 0,

            /// <summary>
            /// Right to left, Bottom to Top
            /// </summary>
            Reverse = 1
        }

        public static DependencyProperty OrderProperty =
            DependencyProperty.Register("Order", 
                                        typeof(StackPanelBiDirectionalOrder),
                                        typeof(StackPanelBiDirectional),
                                        new PropertyMetadata(StackPanelBiDirectionalOrder.Forward));

        /// <summary>
        /// Holds the post-arrange offset of each child for tests. Entries are never removed, so
        /// removed children stay referenced.
        /// </summary>
        private Dictionary<UIElement, Point> _testPointMap;

		public StackPanelBiDirectional() : base() 
		{ 
            // Children are re-arranged after every layout pass, on top of StackPanel's own
            // arrange. A changed Order takes effect on the next layout update, because the
            // property has no change callback.
            LayoutUpdated += StackPanelBiDirectional_LayoutUpdated;
            _testPointMap = new Dictionary<UIElement, Point>();
        }

        /// <summary>
        /// test points for unit tests
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        internal void SetTestPoint(UIElement obj, Point value)
        {
            _testPointMap[obj] = value;
        }

        /// <summary>
        /// test points for unit tests
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal Point GetTestPoint(UIElement obj)
        {
            if (_testPointMap.ContainsKey(obj))
            {
                return _testPointMap[obj];
            }
            return new Point();
        }

        /// <summary>
        /// Order of panel's children - Forward = Default, Reverse = reverse
        /// </summary>
        public StackPanelBiDirectionalOrder Order
        {
            get { return (StackPanelBiDirectionalOrder) GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }
        
        /// <summary>
        /// StackPanelBiDirectional_LayoutUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanelBiDirectional_LayoutUpdated(object sender, EventArgs e)
        {
            arrangeChildren();
        }

        /// <summary>
        /// Each child gets its desired length along the stacking axis and the full panel length
        /// across it. For example, vertical children of heights 20 and 30 in Reverse order put the
        /// last child at y 0 and the first at y 30.
        /// </summary>
        private void arrangeChildren()
        {
            double x = 0;
            double y = 0;
            
            int index = 0;
            if (Order == StackPanelBiDirectionalOrder.Reverse)
            {
                index = Children.Count - 1;
            }

            UIElement child = GetNextChild(ref index);
            while (child != null)
            {                
                Rect bounds;

                if (Orientation == Orientation.Vertical)
                {
                    bounds = new Rect(x, y, RenderSize.Width, child.DesiredSize.Height);
                    y += child.DesiredSize.Height;
                }
                else
                {
                    bounds = new Rect(x, y, child.DesiredSize.Width, RenderSize.Height);
                    x += child.DesiredSize.Width;
                }

                // again, done for unit test
                SetTestPoint(child, new Point(x, y));

                child.Arrange(bounds);

                child = GetNextChild(ref index);
            }
        }

        /// <summary>
        /// returns next child unless reached end, then returns null, index will have the next index or -1 if at end
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal UIElement GetNextChild(ref int index)
        {
            // Walking forward stops at Count and walking in reverse stops at -1. Both return null,
            // which ends the arrange loop.
            if (Children == null || index < 0 || index >= Children.Count)
            {
                return null;
            }

            UIElement child = Children[index];

            if (Order == StackPanelBiDirectionalOrder.Forward)
            {
                index++;

                return child;
            }

            index--;

            return child;
        }
    }
}
