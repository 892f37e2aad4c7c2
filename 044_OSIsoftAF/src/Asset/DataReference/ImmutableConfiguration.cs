namespace OSIsoft.AF.Asset.DataReference
{
    internal abstract class ImmutableConfiguration
    {
        // object.MemberwiseClone() is protected, so we have to expose a public replacement
        public object Clone()
        {
            // The copy is shallow, so reference-type fields stay shared with the original.
            ImmutableConfiguration clone = (ImmutableConfiguration)MemberwiseClone();
            // Derived classes drop cached values here so a clone does not report results computed
            // from the old settings.
            clone.InvalidateCachedProperties();
            return clone;
        }

        protected virtual void InvalidateCachedProperties()
        {
        }
    }
}
