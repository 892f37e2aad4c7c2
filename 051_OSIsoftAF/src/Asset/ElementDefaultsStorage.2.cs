using System;

using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.Asset
{
    /* This structure internally stores the default attribute and ports for an element.
     * It is immutable so that it can easily and safely be passed around the system. */
    internal class ElementDefaultsStorage
    {
        /// <summary>
        /// Shared instance for an element with no defaults. Create returns it whenever all four IDs
        /// are empty, so callers can use reference equality on it.
        /// </summary>
        internal static ElementDefaultsStorage Empty { get; } =
			new ElementDefaultsStorage(Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
        internal Guid DefaultAttributeID { get; private set; } = Guid.Empty;
        internal Guid DefaultInputPortID { get; private set; } = Guid.Empty;
        internal Guid DefaultOutputPortID { get; private set; } = Guid.Empty;
        internal Guid DefaultUndirectedPortID { get; private set; } = Guid.Empty;

        private ElementDefaultsStorage(Guid attributeId, Guid inputPortId, Guid outputPortId, Guid undirectedPortId)
        {
            this.DefaultAttributeID = attributeId;
            this.DefaultInputPortID = inputPortId;
            this.DefaultOutputPortID = outputPortId;
            this.DefaultUndirectedPortID = undirectedPortId;
        }

        /// <summary>
        /// All-empty input returns the shared Empty instance instead of a new object.
        /// </summary>
        internal static ElementDefaultsStorage Create(Guid attributeId, Guid inputPortId, Guid outputPortId, Guid undirectedPortId)
        {
            if (attributeId == Guid.Empty && inputPortId == Guid.Empty && outputPortId == Guid.Empty && undirectedPortId == Guid.Empty)
                return Empty;

            return new ElementDefaultsStorage(attributeId, inputPortId, outputPortId, undirectedPortId);
        }

        /// <summary>
        /// A null ID means no default. When the value is unchanged, the same instance is returned,
        /// so callers can detect a no-op by reference.
        /// </summary>
        internal ElementDefaultsStorage WithAttribute(Guid? attributeId)
        {
            Guid actual;
            if (attributeId == null)
                actual = Guid.Empty;
            else
                actual = (Guid)attributeId;

            if (actual == this.DefaultAttributeID)
                return this;

            return Create(actual, this.DefaultInputPortID, this.DefaultOutputPortID, this.DefaultUndirectedPortID);
        }

        internal ElementDefaultsStorage WithInputPort(Guid? inputPortId)
        {
            Guid actual;
            if (inputPortId == null)
                actual = Guid.Empty;
            else
                actual = (Guid)inputPortId;

            if (actual == this.DefaultInputPortID)
                return this;

            return Create(this.DefaultAttributeID, actual, this.DefaultOutputPortID, this.DefaultUndirectedPortID);
        }

        internal ElementDefaultsStorage WithOutputPort(Guid? outputPortId)
        {
            Guid actual;
            if (outputPortId == null)
                actual = Guid.Empty;
            else
                actual = (Guid)outputPortId;

            if (actual == this.DefaultOutputPortID)
                return this;

            return Create(this.DefaultAttributeID, this.DefaultInputPortID, actual, this.DefaultUndirectedPortID);
        }

        internal ElementDefaultsStorage WithUndirectedPort(Guid? undirectedPortId)
        {
            Guid actual;
            if (undirectedPortId == null)
                actual = Guid.Empty;
            else
                actual = (Guid)undirectedPortId;

            if (actual == this.DefaultUndirectedPortID)
                return this;

            return Create(this.DefaultAttributeID, this.DefaultInputPortID, this.DefaultOutputPortID, actual);
        }
    }
}
