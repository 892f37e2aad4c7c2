/*
 * Pairs a state name with a flag marking whether it is the default; both can be changed after
 * construction.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// A state value and whether it is the default.
    /// </summary>
    public class ValueState
    {
        private string mValue;
        private Boolean mIsDefault;

        public ValueState(String name, Boolean isDefault)
        {
            Value = name;
            IsDefault = isDefault;
        }

         public string Value
        {
            get
            {
                // A null name reads as an empty string, so callers never get null, though the
                // field itself still holds null.
                if (this.mValue == null)
                {
                    return string.Empty;
                }

                return this.mValue;
            }

            set
            {
                this.mValue = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return this.mIsDefault;
            }

            set
            {
                this.mIsDefault= value;
            }
        }
    }
}
