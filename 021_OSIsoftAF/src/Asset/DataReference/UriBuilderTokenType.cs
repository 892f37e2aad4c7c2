namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// The parts of a URI Builder configuration: the segment ends (each segment is named by the delimiter that
    /// opened it) and the content tokens inside a segment.
    /// </summary>
    internal enum UriBuilderTokenType
    {
        EndScheme,
        EndHost,
        EndPort,
        EndPath,
        EndQuery,
        EndFragment,
        /// <summary>Literal text.</summary>
        StringLiteral,
        /// <summary>A %...% substitution parameter.</summary>
        ParameterSubstitution,
        /// <summary>An attribute reference between apostrophes.</summary>
        Attribute,
    }
}
