/*
 * Registers an inheritable attached Database property, so child elements read the value set on an
 * ancestor.
 */
using System.Windows;

namespace OSIsoft.AN.UI
{
    internal class ANDependencyProperty
    {       
        public static readonly DependencyProperty DatabaseProperty = DependencyProperty.RegisterAttached("Database", typeof(IANDatabase), typeof(ANDependencyProperty), new FrameworkPropertyMetadata((object)null, FrameworkPropertyMetadataOptions.Inherits));
    }
}
