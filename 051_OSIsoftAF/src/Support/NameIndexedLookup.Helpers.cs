/*
 * Holds the static comparers, the storage node and the node sort comparer that the lookup builds
 * on. Each Node keeps an item with cached id and name hashes and index links into two hash chains,
 * one by id and one by name. NodeComparer lets an array of nodes be sorted by the items alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.AF.Support
{
    internal sealed partial class NameIndexedLookup<T> : IWritableNameIndexedLookup<T> where T : AFObject, IAFNamedObject
    {
        /// <summary>
        /// Name hashing and matching ignore case by ordinal rules, so "Pump" and "PUMP" land in one
        /// chain and compare equal.
        /// </summary>
        private static readonly IEqualityComparer<string> DefaultNameComparer = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// The cached storage for the equality comparer methods so we don't call <code>Default</code> every time
        /// </summary>
        private static readonly IEqualityComparer<string> NameEqualityComparer = DefaultNameComparer;

        /// <summary>
        /// Gets the equality comparer used to implement the lookup methods.
        /// </summary>
        private static AFGuidEqualityComparer EqualityComparer
        {
            get;
        } = AFGuidEqualityComparer.Instance;

        [DebuggerDisplay("{Value} [{NextById} : {NextByName}]")]
        private struct Node
        {
            public HashCode<Guid> IdHash;
            /// <summary>
            /// Index of the next node in the same id bucket chain; 0 ends the chain because slot 0
            /// is reserved. Slot 0 itself keeps Count here and the high-water mark in NextByName.
            /// </summary>
            public int NextById;
            public HashCode<string> NameHash;
            public int NextByName;
            public T Value;
        }

        private class NodeComparer : Comparer<Node>
        {
            private readonly IComparer<T> _itemComparer;

            public NodeComparer(IComparer<T> itemComparer)
            {
                // A null comparer falls back to T's default ordering, which is what
                // DefaultNodeComparer uses.
                _itemComparer = itemComparer ?? Comparer<T>.Default;
            }

            public override int Compare(Node x, Node y)
            {
                // Only Value is compared, so hashes and links travel with their node when sorted.
                return _itemComparer.Compare(x.Value, y.Value);
            }

            public static NodeComparer DefaultNodeComparer
            {
                get;
            } = new NodeComparer(null);
        }
    }
}
