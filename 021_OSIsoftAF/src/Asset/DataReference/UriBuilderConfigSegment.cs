namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Struct that tracks segments of the string builer config
    /// </summary>
    internal struct UriBuilderConfigSegment
    {
        /// <summary>
        /// These fields are set only by the constructor. default(UriBuilderConfigSegment) has both
        /// indexes at 0 and the terminator at its zero value.
        /// </summary>
        public readonly int StartIndex;
        public readonly int EndIndex;
        public readonly UriBuilderTokenType SegmentTerminator;

        /// <summary>
        /// Constructor for assigning the local struct variables
        /// </summary>
        /// <param name="start">Starting segment index</param>
        /// <param name="end">End segment index</param>
        /// <param name="terminator">Segment terminator type</param>
        public UriBuilderConfigSegment(int start, int end, UriBuilderTokenType terminator)
        {
            StartIndex = start;
            EndIndex = end;
            SegmentTerminator = terminator;
        }
    }
}
