using System;

namespace OSIsoft.AF.UI
{
    /// <summary>Where the paged reading of the parents of an element stands.</summary>
    public class GetParentsState
    {
        /// <summary>The index of the next page of parents.</summary>
        public int StartingIndex { get; set; }

        /// <summary>The number of parents the element has.</summary>
        public int TotalCount { get; set; }

        /// <summary>The number of parents read so far.</summary>
        public int CountFoundSoFar { get; set; }

        /// <summary>Whether all parents were read.</summary>
        public bool Finished { get; set; }
    }
}
