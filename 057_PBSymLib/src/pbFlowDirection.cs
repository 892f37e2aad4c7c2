namespace PBSymLib {
    /// <summary>
    /// Specifies the direction of flow context for a connector
    /// </summary>
    public enum pbFlowDirection
    {
        /// <summary>
        /// Flow goes in the forward direction
        /// </summary>
        pbFDForward,
        /// <summary>
        /// Flow goes in the reverse direction
        /// </summary>
        pbFDReverse,
        /// <summary>
        /// Flow goes in both directions
        /// </summary>
        pbFDBidirectional,
        /// <summary>
        /// No flow
        /// </summary>
        pbFDNone
    }
}
