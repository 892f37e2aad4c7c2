/*
 * Holds the settings of one rollup expression: a function name, two switches for rolling up from
 * child and nested attributes, attribute category and name filters, and an element template and
 * category. Instances compare by value, so two configurations are equal when all seven settings
 * match.
 */
using System;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Because this is a struct, a default instance has null strings and false flags, and assigning
    /// it to another variable makes an independent copy, so changing one copy's properties leaves
    /// the other unchanged.
    /// </summary>
    public struct ANRollupExpressionConfiguration
    {
        private string _functionName;
        private bool _rollupFromChildrenAttributes;
        private string _attributeCategory;
        private bool _rollupFromNestedAttributes;
        private string _attributeNameFilter;
        private string _elementTemplate;
        private string _elementCategory;

        public string FunctionName
        {
            get
            {
                return _functionName;
            }

            set
            {
                _functionName = value;
            }
        }

        public bool RollupFromChildrenAttributes
        {
            get
            {
                return _rollupFromChildrenAttributes;
            }

            set
            {
                _rollupFromChildrenAttributes = value;
            }
        }

        public string AttributeCategory
        {
            get
            {
                return _attributeCategory;
            }

            set
            {
                _attributeCategory = value;
            }
        }

        public bool RollupFromNestedAttributes
        {
            get
            {
                return _rollupFromNestedAttributes;
            }

            set
            {
                _rollupFromNestedAttributes = value;
            }
        }

        public string AttributeNameFilter
        {
            get
            {
                return _attributeNameFilter;
            }

            set
            {
                _attributeNameFilter = value;
            }
        }

        public string ElementTemplate
        {
            get { return _elementTemplate; }
            set { _elementTemplate = value; }
        }

        public string ElementCategory
        {
            get { return _elementCategory; }
            set { _elementCategory = value; }
        }

        /// <summary>
        /// Both operators pass the right operand to Equals(object), which boxes it; two default
        /// instances compare equal.
        /// </summary>
        public static bool operator ==(ANRollupExpressionConfiguration item1, ANRollupExpressionConfiguration item2)
        {
            return item1.Equals(item2);
        }

        public static bool operator !=(ANRollupExpressionConfiguration item1, ANRollupExpressionConfiguration item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// Returns false for null or for any object that is not this struct. Otherwise the strings
        /// are compared with the string == operator, which is ordinal and case-sensitive, and null
        /// matches only null, so a function name of "Sum" does not equal one of "sum".
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ANRollupExpressionConfiguration))
            {
                return false;
            }

            ANRollupExpressionConfiguration item = (ANRollupExpressionConfiguration)obj;

            return (FunctionName == item.FunctionName) &&
                (RollupFromChildrenAttributes == item.RollupFromChildrenAttributes) &&
                (AttributeCategory == item.AttributeCategory) &&
                (AttributeNameFilter == item.AttributeNameFilter) &&
                (RollupFromNestedAttributes == item.RollupFromNestedAttributes) &&
                (ElementTemplate == item.ElementTemplate) &&
                (ElementCategory == item.ElementCategory);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
