/*
 * Reads the description of one buffering configuration parameter from a native table handle into
 * read-only properties. The name comes from the caller, not from the native call.
 */
namespace OSIsoft.PI.Net.BufferConfiguration
{
    using System;

    public class BufferConfigurationParameter
    {
        internal unsafe BufferConfigurationParameter(string name, VariantTable variantTable)
        {
            Name = name;
            var bufferConfigParamsHandle = variantTable.Pointer;
            sbyte* description;
            sbyte* iniSection;
            byte target;
            byte location;
            byte valueType;
            sbyte* unit;
            IntPtr min;
            IntPtr max;
            IntPtr def;
            // Text fields arrive as sbyte pointers and the limits as variant pointers. All of them
            // are converted right after this call.
            UnsafeNativeMethods.BufferConfiguration.GetParameter(bufferConfigParamsHandle, out description, out iniSection, out target, out location, out valueType, out unit, out min, out max, out def);
            Description = PIString.FromSBytePointer(description);
            Target = (BufferConfigurationTarget)target;
            Unit = PIString.FromSBytePointer(unit);
            // Minimum, maximum and default are all decoded with the same valueType, so the three
            // share one runtime type.
            Minimum = PIVariant.AsObject(min, (PIVariantType)valueType);
            Maximum = PIVariant.AsObject(max, (PIVariantType)valueType);
            DefaultValue = PIVariant.AsObject(def, (PIVariantType)valueType);
            Location = (BufferConfigurationLocation)location;
            IniSection = PIString.FromSBytePointer(iniSection);
        }

        public string Name { get; }

        public string Description { get; }

        public string Unit { get; }

        public object Minimum { get; }

        public object Maximum { get; }

        public object DefaultValue { get; }

        public BufferConfigurationLocation Location { get; }

        public BufferConfigurationTarget Target { get; }

        public string IniSection { get; }

        public override string ToString()
        {
            // Formats as, for example, Rate(Send rate): Min: 1; Max: 10; Default: 5; Unit: s,
            // followed by the Location and Target enum names. IniSection is left out.
            return $"{Name}({Description}): Min: {Minimum}; Max: {Maximum}; Default: {DefaultValue}; Unit: {Unit}; {Location}; {Target}";
        }
    }
}
