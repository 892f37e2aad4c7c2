using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Support
{
    /// <summary>
    ///     Represents a single attribute of an <see cref="AFBaseElement" /> object or derived type.
    /// </summary>
    internal class AttributeValueField :
        ObjectField<AFValue>,
        IFieldSelector<AFObject, AFValue>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AttributeValueField" /> class with the specified
        ///     name.
        /// </summary>
        /// <param name="name">The name of the attribute to extract.</param>
        public AttributeValueField(string name)
            : base(AFObjectField.Value, name)
        {
        }

        /// <summary>
        ///     Gets the escaped name of the field.
        /// </summary>
        public override string EscapedName
        {
            get
            {
                // Any whitespace character, not only a space, makes the name need quoting; for
                // example "Flow Rate" becomes 'Flow Rate' while "FlowRate" is returned as is.
                string name = Name;

                for (int i = 0; i < name.Length; ++i)
                {
                    if (Char.IsWhiteSpace(name[i]))
                    {
                        // Only wrapping quotes are added; a quote already inside the name is left
                        // unescaped.
                        return "'" + Name + "'";
                    }
                }

                return Name;
            }
        }

        /// <summary>
        ///     Determines whether the specified type is supported by this value extractor.
        /// </summary>
        /// <param name="itemType">The type of the object from which to extract properties.</param>
        /// <returns>
        ///     Returns <c>true</c> if the type is supported; <c>false</c> if the type is not
        ///     supported.
        /// </returns>
        public override bool IsTypeSupported(Type itemType)
        {
            // Only element types and their subclasses carry attributes, so any other item type
            // cannot be read by this field.
            return typeof(AFBaseElement).IsAssignableFrom(itemType);
        }

        /// <summary>
        ///     Creates a <see cref="NumericValueConverter" />.
        /// </summary>
        /// <returns>A new instance of <see cref="NumericValueConverter" />.</returns>
        public override ValueConverter<AFValue> CreateValueConverter()
        {
            return new NumericValueConverter();
        }

        /// <summary>
        ///     Creates a <see cref="NumericValueConverter" />.
        /// </summary>
        /// <param name="uom">The unit of measure.</param>
        /// <returns>A new instance of <see cref="NumericValueConverter" />.</returns>
        /// <remarks>
        ///     This method assumes that the values is being asked to be converted to the expected
        ///     pre-determined unit.  These semantics differ from <see cref="AFValue.ConvertTo" /> in that those semantics assume
        ///     that value's current UOM may not be the expected current UOM and it implicitly converts
        ///     it back to that expected UOM before doing the conversion.  This is done by design so
        ///     that it is high-perf, because there are so many instances when an observation's value's
        ///     are being converted in the current summation/observation engine.
        /// </remarks>
        public override ValueConverter<AFValue> CreateValueConverter(UOM uom)
        {
            // The converter is created for a single target unit, and values are assumed to already
            // be in the expected unit, as the remarks above describe.
            return new NumericValueConverter(uom);
        }

        /// <summary>
        ///     Creates a <see cref="DiscreteValueConverter" />.
        /// </summary>
        /// <returns>A new instance of <see cref="DiscreteValueConverter" />.</returns>
        public override DiscreteConverter<AFValue> CreateDiscreteConverter()
        {
            return new DiscreteValueConverter();
        }

        /// <summary>
        ///     Gets a value indicating whether this field represents an attribute.
        /// </summary>
        public override bool IsAttribute
        {
            get { return true; }
        }

        /// <summary>
        ///     Selects a value from the specified element.
        /// </summary>
        /// <param name="element">The element from which to select a value.</param>
        /// <returns>The selected value.</returns>
        AFValue Select(AFBaseElement element)
        {
            // The lookup is by Name as given, and a missing attribute comes back as null rather
            // than throwing, which the check below relies on.
            AFAttribute a = element.Attributes[Name];

            if (a == null)
            {
                // A missing attribute is treated as an error rather than an empty value, so one
                // element without the attribute stops the whole selection.
                throw new InvalidOperationException(
                    AFSupport.FormatString("Attribute '{0}' not found on '{1}'", Name, element));
            }

            return a.GetValue();
        }

        /// <summary>
        ///     Creates a binding appropriate for extracting values of this field.
        /// </summary>
        /// <typeparam name="TItem">A from-type of item from which to extract this field's data.</typeparam>
        /// <param name="bindingFactory">The binding factory with which to create a binding.</param>
        /// <returns>
        ///     An instance of <see cref="IFieldSelector{T, AFValue}" />. Note that items typically
        ///     implement this interface directly, but it is not a requirement.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="bindingFactory" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">
        ///     A binding of type <typeparamref name="TItem" /> does not include
        ///     information necessary to extract this field.
        /// </exception>
        public override IFieldSelector<TItem, AFValue> CreateBinding<TItem>(FieldBindingFactory<TItem> bindingFactory)
        {
            return bindingFactory.CreateAttributeBinding(this);
        }

        /// <summary>
        ///     Selects a value from the specified element.
        /// </summary>
        /// <param name="item">The element from which to select a value.</param>
        /// <returns>The selected value.</returns>
        AFValue IFieldSelector<AFObject, AFValue>.Select(AFObject item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Any AFObject can reach this point, but only element types expose Attributes, so
            // other types are rejected here instead of failing later with a null reference.
            AFBaseElement element = item as AFBaseElement;

            if (element == null)
            {
                throw new ArgumentException(
                    AFSupport.FormatString("Type '{0}' does not have associated attributes", item.GetType().Name));
            }

            // Delegates to the private overload, which needs a concrete element.
            return this.Select(element);
        }

        /// <summary>
        ///     Creates an <see cref="IFactory{T}" /> of <see cref="FieldObserver{T}" /> instances configured to observe a specific item type.
        /// </summary>
        /// <typeparam name="TItem">The type of item to observe. <c>TItem</c> must implement marker interface <see cref="IFieldSelector{T, TValue}" />.</typeparam>
        /// <param name="bindingFactory">Binding factory to create bindings used for extracting data required by this field.</param>
        /// <param name="summaryDefinition">Definition of summaries to compute for this field.</param>
        /// <param name="partitioningDefinitions">Definitions of partitionings to create for this field.</param>
        /// <returns>A factory of <see cref="FieldObserver{T}" /> instances.</returns>
        public override IFactory<FieldObserver<TItem>> CreateObserverFactory<TItem>(
            FieldBindingFactory<TItem> bindingFactory,
            SummaryDefinition summaryDefinition,
            PartitioningsDefinition<TItem> partitioningDefinitions)
        {
            // The value binding is built once here and shared by every observer that the returned
            // factory creates.
            IFieldSelector<TItem, AFValue> valueBinding = this.CreateBinding<TItem>(bindingFactory);

            SummaryObserverFactory<TItem, AFValue> summaryObserverFactory =
                new SummaryObserverFactory<TItem, AFValue>(bindingFactory, this, summaryDefinition);
            PartitioningObserverFactory<TItem, AFValue> partitioningObserverFactory =
                new PartitioningObserverFactory<TItem, AFValue>(this, partitioningDefinitions);

            return new FieldObserverFactory<TItem, AFValue>(
                this,
                valueBinding,
                summaryObserverFactory,
                partitioningObserverFactory);
        }
    }
}
