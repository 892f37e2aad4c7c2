/*
 * Keeps a point-valued binding's target aligned with an element's centre: the attached object's
 * upper-left position is worked out so that the element is centred on the bound point. It is
 * attached to a DependencyObject through the Definition attached property. That property's change
 * callback detaches the old calculator and attaches the new one. While attached, the calculator
 * recomputes CenterUpperLeft whenever the element is resized or the CenterPoint binding reports a
 * change. The BindingListener in _CenterPoint resolves the binding against the attached element.
 * It is handed that element on attach and cleared on detach.
 */
using OSIsoft.PISymbols.Utilities;
using System;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.PISymbols.Symbols
{
    public class CenterCalculator : DependencyObject, IAttachedObject
    {
        /// <summary>
        /// Backing store for AttachedObject; it is null before Attach and after Detach, and
        /// OnPropertyChanged does nothing while it is null.
        /// </summary>
        DependencyObject attachedObject;
        public DependencyObject AttachedObject
        {
            get { return attachedObject; }
            private set { attachedObject = value; }
        }

        /// <summary>
        /// Attached property whose value is the calculator itself, with a default of null. Setting
        /// it, directly or through GetDefinition, runs OnAttachedPropertyChanged, which is the only
        /// place here that calls Attach and Detach.
        /// </summary>
        public static readonly DependencyProperty DefinitionProperty = DependencyProperty.RegisterAttached(
        "Definition",
        typeof(CenterCalculator),
        typeof(CenterCalculator),
        new PropertyMetadata(
            null,
            new PropertyChangedCallback(OnAttachedPropertyChanged)
            ));

        /// <summary>
        /// AttachedObject is assigned before OnAttached runs, because OnAttached reads it to find
        /// the element to resolve the binding against and to subscribe to.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AttachedObject = dependencyObject;

            OnAttachedObjectChanged();
            OnAttached();
        }


        /// <summary>
        /// OnDetaching runs before AttachedObject is cleared, so it can still reach the element to
        /// unsubscribe SizeChanged; clearing first would leave the handler attached.
        /// </summary>
        public void Detach()
        {
            OnDetaching();
            AttachedObject = null;

            OnAttachedObjectChanged();
        }

        internal event EventHandler AttachedObjectChanged;
        void OnAttachedObjectChanged()
        {
            if (AttachedObjectChanged != null)
                AttachedObjectChanged(this, new EventArgs());
        }

        /// <summary>
        /// Only a FrameworkElement gets size tracking and a computed position. For any other
        /// DependencyObject, the listener is given null and OnPropertyChanged finds no element.
        /// </summary>
        protected virtual void OnAttached()
        {
            FrameworkElement element = this.AttachedObject as FrameworkElement;
            _CenterPoint.SetElement(element);

            if (element != null)
                element.SizeChanged += AttachedElement_SizeChanged;

            // Computes once right away, so CenterUpperLeft is correct without waiting for the
            // first resize or binding change.
            OnPropertyChanged();
        }

        void AttachedElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnPropertyChanged();
        }

        protected virtual void OnDetaching()
        {
            FrameworkElement element = this.AttachedObject as FrameworkElement;
            if (element != null)
                element.SizeChanged -= AttachedElement_SizeChanged;

            _CenterPoint.SetElement(null);
        }

        /// <summary>
        /// Reading the property through this accessor creates and stores a calculator when none is
        /// set. The SetValue call then attaches it to obj through the change callback. A null obj
        /// returns null and creates nothing.
        /// </summary>
        public static CenterCalculator GetDefinition(DependencyObject obj)
        {
            if (obj != null)
            {
                CenterCalculator calculator = obj.GetValue(DefinitionProperty) as CenterCalculator;
                if (calculator == null)
                {
                    calculator = new CenterCalculator();
                    obj.SetValue(DefinitionProperty, calculator);
                }

                return calculator;
            }
            return null;
        }

        public static void SetDefinition(DependencyObject obj, CenterCalculator value)
        {
            if (obj != null)
                obj.SetValue(DefinitionProperty, value);
        }

        /// <summary>
        /// An old and new value that are the same instance cause no detach and no re-attach.
        /// Otherwise the old calculator is detached before the new one attaches, so an element
        /// never has two calculators listening at once.
        /// </summary>
        static void OnAttachedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CenterCalculator oldObj = args.OldValue as CenterCalculator;
            CenterCalculator newObj = args.NewValue as CenterCalculator;

            if (oldObj != newObj)
            {
                if (oldObj != null)
                    oldObj.Detach();
                if (newObj != null)
                    newObj.Attach(obj);
            }
        }

        #region Public Properties
        /// <summary>
        /// Resolves the CenterPoint binding; readonly because the weak listener set up in the
        /// constructor is subscribed to this specific instance.
        /// </summary>
        readonly BindingListener _CenterPoint;
        public Binding CenterPoint
        {
            get { return _CenterPoint.Binding; }
            set { _CenterPoint.Binding = value; }
        }
        #endregion

        /// <summary>
        /// Holds the subscription to _CenterPoint.changedHandler, so the listener's OnEvent is what
        /// is registered rather than a method on this instance. OnEventAction forwards to
        /// ChangedHandler, and OnDetachAction removes that subscription.
        /// </summary>
        WeakEventListener<CenterCalculator, BindingListener, BindingChangedEventArgs> weakBindingListener;

        public CenterCalculator()
        {
            _CenterPoint = new BindingListener();
            this.weakBindingListener = new WeakEventListener<CenterCalculator, BindingListener, BindingChangedEventArgs>(this, this._CenterPoint);
#pragma warning disable 618
            this.weakBindingListener.OnEventAction = (instance, source, eventArgs) => instance.ChangedHandler(source, eventArgs);
            this.weakBindingListener.OnDetachAction = (weakEventListener, source) => source.changedHandler -= weakEventListener.OnEvent;
#pragma warning restore 618
            _CenterPoint.changedHandler += this.weakBindingListener.OnEvent;
        }

        internal void ChangedHandler(object sender, BindingChangedEventArgs e)
        {
            OnPropertyChanged();
        }



        /// <summary>
        /// Both a binding and a resolved value are required. The value must be a Point, or the cast
        /// throws. Example: a bound point (100, 50) on an element 40 wide and 20 high gives (100 −
        /// 20, 50 − 10) = (80, 40).
        /// </summary>
        void OnPropertyChanged()
        {
            if (this.AttachedObject != null)
            {
                FrameworkElement element = this.AttachedObject as FrameworkElement;
                if (element != null && CenterPoint != null && this._CenterPoint.Value != null)
                {
                    Point p = (Point)this._CenterPoint.Value;
                    double X = p.X - element.ActualWidth / 2d;
                    double Y = p.Y - element.ActualHeight / 2d;
                    CenterUpperLeft = new Point(X, Y);
                }
            }
        }

        /// <summary>
        /// Mirrors the last value written through the private setter; the change callback reads
        /// this field rather than the dependency property.
        /// </summary>
        Point _CenterUpperLeft = new Point(0, 0);
        public static readonly DependencyProperty CenterUpperLeftProperty =
                DependencyProperty.Register("CenterUpperLeft", typeof(Point), typeof(CenterCalculator),
                new PropertyMetadata(new Point(0, 0),
                    new PropertyChangedCallback(OnCenterPointChanged)));

        public Point CenterUpperLeft
        {
            get { return (Point)GetValue(CenterUpperLeftProperty); }
            private set
            {
                // The field is written before SetValue, so the change callback that SetValue
                // triggers sees the new value through its getter lambda.
                _CenterUpperLeft = value;
                SetValue(CenterUpperLeftProperty, value);
            }
        }

        /// <summary>
        /// Passes the property, a getter for the backing field and the property name to
        /// Utility.ReadOnlyPropertyChangedHandler, the same pattern used for each computed property
        /// in CircleSector.
        /// </summary>
        protected static void OnCenterPointChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            Utility.ReadOnlyPropertyChangedHandler<CenterCalculator>(obj, CenterUpperLeftProperty,
                                                                () => ((CenterCalculator)obj)._CenterUpperLeft,
                                                                "CenterUpperLeft");
        }
    }

}
