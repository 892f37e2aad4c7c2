using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// When calling UpdateData* on an AFDataPipe, you configure which signups you
    /// want re-evaluated, and a new list of changes to use for re-evaluation.
    /// 
    /// The items you said were affected by the your change are returned as part
    /// of the AFDataPipeChangeOutcome. Those returned changes can then be adjusted
    /// and re-used with this AFDataPipeUpdateToken on another data pipe that contains
    /// the same AFDataPipeUpdateToken in its signups.
    /// </summary>
    public class AFDataPipeUpdateToken
    {
        /// <summary>
        /// Shared zero-length arrays used when no changes or items are given.
        /// </summary>
        private static AFChangeInfo[] EmptyChangesList = new AFChangeInfo[0];
        private static AttributeUpdateToken[] EmptyItemsList = new AttributeUpdateToken[0];
        /// <summary>
        /// Empty token with no owner and sequence number 0.
        /// </summary>
        private static readonly AFDataPipeUpdateToken _empty = new AFDataPipeUpdateToken();

        private readonly IList<AFChangeInfo> _relevantChanges;
        private readonly IList<AttributeUpdateToken> _changingItemsWithUpdateTokens;
        private readonly object _owner;
        private readonly int _sequenceNumber;

        private AFDataPipeUpdateToken()
        {
            _relevantChanges = EmptyChangesList;
            _changingItemsWithUpdateTokens = EmptyItemsList;
        }

        internal AFDataPipeUpdateToken(object owner, int sequenceNumber, IList<AFChangeInfo> relevantChanges, IList<AttributeUpdateToken> affectedItems)
        {
            _owner = owner;
            _sequenceNumber = sequenceNumber;
            // Null lists are replaced with empty ones, so the properties never return null.
            _relevantChanges = relevantChanges ?? EmptyChangesList;
            _changingItemsWithUpdateTokens = affectedItems ?? EmptyItemsList;
        }

        /// <summary>
        /// Indicates whether this token applies to no items in the data pipe.
        /// </summary>
        public bool IsEmpty => _changingItemsWithUpdateTokens.Count == 0;

        /// <summary>
        /// Lists all the attribute paths affected as the result of a change.
        /// </summary>
        public IEnumerable<AFAttribute> AffectedAttributeSignups => _changingItemsWithUpdateTokens.Select(i => i.Stream);

        /// <summary>
        /// Provides a list of changes that can be used to re-evaluate IAFDataMethod
        /// matching the ChangingItems in an AFDataPipe if used in a subsequent call
        /// to UpdateDataBySequence() on the AFDataPipe.
        /// </summary>
        public IEnumerable<AFChangeInfo> RelevantChanges => _relevantChanges;

        internal static AFDataPipeUpdateToken Empty => _empty;

        internal object Owner => _owner;

        internal int SequenceNumber => _sequenceNumber;

        internal IEnumerable<AttributeUpdateToken> ChangingItemsWithUpdateTokens => _changingItemsWithUpdateTokens;
    }
}
