using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.PISymbols.Symbols
{

    /// <summary>
    /// This class provides an attached property that works around the 
    /// limitations of the Setter class.
    /// </summary>
    public class SetterValueBindingHelper
    {
        public string Type { get; set; }
        public string Property { get; set; }
        public Binding Binding { get; set; }

        #region PropertyBinding
        public static readonly DependencyProperty PropertyBindingProperty = DependencyProperty.RegisterAttached(
            "PropertyBinding", typeof(SetterValueBindingHelper), typeof(SetterValueBindingHelper),
            new PropertyMetadata(null, OnPropertyBindingPropertyChanged));


        public static SetterValueBindingHelper GetPropertyBinding(FrameworkElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (SetterValueBindingHelper)element.GetValue(PropertyBindingProperty);
        }

        public static void SetPropertyBinding(FrameworkElement element, SetterValueBindingHelper value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(PropertyBindingProperty, value);
        }

        private static void OnPropertyBindingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // apply the property binding...
            FrameworkElement element = (FrameworkElement)d;

            SetterValueBindingHelper helper = (SetterValueBindingHelper)e.NewValue;

            if (helper == null)
            {
                return;
            }

            // A null Property or Binding throws, which stops the helper being applied.
            if (helper.Property == null || helper.Binding == null)
            {
                throw new ArgumentException("SetterValueBindingHelper's Property and Binding must both be set to non-null values.");
            }

            // 1) figure out what type to use
            Type t = null;
            if (helper.Type == null)
            {
                // default to the type of the target element
                t = element.GetType();
            }
            else
            {
                // 2) Try to create the type from the type name
                t = System.Type.GetType(helper.Type);

                if (null == t)
                {
                    foreach (Assembly assembly in AssembliesToSearch)
                    {
                        // GetType didn't work, try to find the type in the loaded assemblies
                        t = assembly.GetTypes().Where(t1 => t1.FullName == helper.Type || t1.Name == helper.Type).FirstOrDefault();
                        if (null != t)
                        {
                            break;
                        }
                    }

                    if (null == t)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                                  "Unable to access type \"{0}\". Try using an assembly qualified type name.", helper.Type));
                    }
                }
            }

            // 2) Figure out what dependency property to use
            DependencyProperty dp = null;

            // Try to use reflection to grab the type from the "XXXXProperty" name
            FieldInfo dpFI = t.GetField(helper.Property + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            if (null != dpFI)
            {
                dp = dpFI.GetValue(null) as DependencyProperty;
            }

            if (dp == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                          "Unable to access DependencyProperty \"{0}\" on type \"{1}\".",
                                                          helper.Property,
                                                          t.Name));
            }

            // 3) set up the binding
            element.SetBinding(dp, helper.Binding);
        }

        static IEnumerable<Assembly> AssembliesToSearch
        {
            get
            {
                // Arbitrarily pick a type in PresentationFrameworkAssembly to look for the assembly...
                yield return typeof(System.Windows.Controls.Control).Assembly;

            }
        }
        #endregion
    }
}
