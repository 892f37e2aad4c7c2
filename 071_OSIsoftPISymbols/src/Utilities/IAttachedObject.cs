using System.Windows;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// An object attached to an element through an attached property (a multi-state definition, a
    /// center calculator): attached when set on the element, detached when replaced.
    /// </summary>
    public interface IAttachedObject
    {
        DependencyObject AttachedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
