namespace OSIsoft.AF.UnitsOfMeasure
{
    internal partial class UOMRelationships
    {
        /// <summary>   Values that represent UOMWarning.    </summary>
        private enum UOMWarning : byte
        {
            /// <summary>   An enum constant representing the unknown option.   </summary>
            Unknown = 0,
            /// <summary>   An enum constant representing the no time UOM class defined option. </summary>
            NoTimeUomClassDefined,
            /// <summary>   An enum constant representing the invalid time UOM class defined option. </summary>
            InvalidTimeUomClassDefined,
            /// <summary>   An enum constant representing the duplicate UOM class with same dimensions option.   </summary>
            DuplicateUomClassWithSameDimensions,
            /// <summary>   An enum constant representing the UOM class without time integral option.    </summary>
            UomClassWithoutTimeIntegral,
            /// <summary>   An enum constant representing the time integrals not supported for offset UOMs option.    </summary>
            TimeIntegralsNotSupportedForOffsetUoms,
            /// <summary>   An enum constant representing the time integrals not supported for formula UOMs option.   </summary>
            TimeIntegralsNotSupportedForFormulaUoms,
        }
    }
}
