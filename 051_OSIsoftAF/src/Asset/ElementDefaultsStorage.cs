using System;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Immutable set of default IDs (attribute and ports) for an element, so it can be passed around
    /// the system safely. All four IDs empty is always the shared <see cref="Empty"/> instance. Every "With" method returns this same instance
    /// when the value is unchanged, so callers can compare by reference to detect a change.
    /// </summary>
    internal class ElementDefaultsStorage
    {
        private ElementDefaultsStorage() { }
        private ElementDefaultsStorage(Guid defaultAttributeId, Guid defaultInputPortId, Guid defaultOutputPortId, Guid defaultUndirectedPortId)
        {
            DefaultAttributeID = defaultAttributeId;
            DefaultInputPortID = defaultInputPortId;
            DefaultOutputPortID = defaultOutputPortId;
            DefaultUndirectedPortID = defaultUndirectedPortId;
        }
        public static ElementDefaultsStorage Empty { get; } = new ElementDefaultsStorage();
        public Guid DefaultAttributeID { get; }
        public Guid DefaultInputPortID { get; }
        public Guid DefaultOutputPortID { get; }
        public Guid DefaultUndirectedPortID { get; }
        public static ElementDefaultsStorage Create(Guid defaultAttributeId, Guid defaultInputPortId, Guid defaultOutputPortId, Guid defaultUndirectedPortId)
        {
            // When all four IDs are Guid.Empty the shared Empty instance is returned instead of a
            // new object, so an all-empty result always collapses back to Empty.
            if (defaultAttributeId == Guid.Empty && defaultInputPortId == Guid.Empty && defaultOutputPortId == Guid.Empty && defaultUndirectedPortId == Guid.Empty)
                return Empty;
            return new ElementDefaultsStorage(defaultAttributeId, defaultInputPortId, defaultOutputPortId, defaultUndirectedPortId);
        }
        public ElementDefaultsStorage WithAttribute(Guid? defaultAttributeIdOrNull)
        {
            // A null ID means no default.
            Guid defaultAttributeId = defaultAttributeIdOrNull ?? Guid.Empty;
            // Clearing the last non-empty ID through Create yields Empty again rather than a fresh
            // all-empty instance.
            if (defaultAttributeId != DefaultAttributeID)
                return Create(defaultAttributeId, DefaultInputPortID, DefaultOutputPortID, DefaultUndirectedPortID);
            return this;
        }
        public ElementDefaultsStorage WithInputPort(Guid? defaultInputPortIdOrNull)
        {
            // A null ID means no default.
            Guid defaultInputPortId = defaultInputPortIdOrNull ?? Guid.Empty;
            if (defaultInputPortId != DefaultInputPortID)
                return Create(DefaultAttributeID, defaultInputPortId, DefaultOutputPortID, DefaultUndirectedPortID);
            return this;
        }
        public ElementDefaultsStorage WithOutputPort(Guid? defaultOutputPortIdOrNull)
        {
            // A null ID means no default.
            Guid defaultOutputPortId = defaultOutputPortIdOrNull ?? Guid.Empty;
            if (defaultOutputPortId != DefaultOutputPortID)
                return Create(DefaultAttributeID, DefaultInputPortID, defaultOutputPortId, DefaultUndirectedPortID);
            return this;
        }
        public ElementDefaultsStorage WithUndirectedPort(Guid? defaultUndirectedPortIdOrNull)
        {
            // A null ID means no default.
            Guid defaultUndirectedPortId = defaultUndirectedPortIdOrNull ?? Guid.Empty;
            if (defaultUndirectedPortId != DefaultUndirectedPortID)
                return Create(DefaultAttributeID, DefaultInputPortID, DefaultOutputPortID, defaultUndirectedPortId);
            return this;
        }
    }
}
