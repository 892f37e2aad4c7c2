/*
 * Orders dependency nodes so that each node producing a value ranks before the nodes consuming it.
 * The constructor indexes node outputs by value, then makes each consuming node a child of every
 * producer of its inputs. ANTopologicalSorter ranks that graph, SortedItems sorts by ascending
 * rank, and nodes in a cycle are ranked after all others.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN
{
    /// <summary>
    /// Sorts nodes to ensure evaluation passes data in the correct order.
    /// </summary>
    /// <typeparam name="T">The ID type.</typeparam>
    /// <typeparam name="V">The type of object that can be an input.</typeparam>
    class ANDependencySorter<T, V>
    {
        private readonly Dictionary<V, ICollection<T>> _outputToNode;
        private readonly Dictionary<T, IANDependencyNodeData<T, V>> _nodeToData;
        /// <summary>
        /// Maps a producer's RequestId to its consumers; every node gets an entry, possibly empty,
        /// so the sorter sees nodes without edges too.
        /// </summary>
        private readonly Dictionary<T, ICollection<T>> _nodeToChildren;
        private readonly Dictionary<T, int> _ranks;
        
        /// <summary>
        /// Creates a dependency sorter.
        /// </summary>
        /// <param name="nodes">The nodes to order.</param>
        public ANDependencySorter(IEnumerable<IANDependencyNodeData<T, V>> nodes)
        {
            _outputToNode = new Dictionary<V, ICollection<T>>();
            _nodeToData = new Dictionary<T, IANDependencyNodeData<T, V>>();
            _nodeToChildren = new Dictionary<T, ICollection<T>>();

            // All outputs are registered before any input is resolved, so node order doesn't
            // matter. A repeated RequestId replaces the earlier node in _nodeToData.
            foreach (IANDependencyNodeData<T, V> node in nodes)
            {
                _nodeToData[node.RequestId] = node;
                AddKeysToDictionary(_outputToNode, node.Outputs, node.RequestId);
                // Passing default(T) only creates an empty child set, since default values are
                // never stored.
                AddKeyValueToDictionary(_nodeToChildren, node.RequestId, default(T));
            }

            foreach (IANDependencyNodeData<T, V> node in nodes)
            {
                // Example: X outputs "a" and Y takes input "a"; _outputToNode["a"] is {X}, so Y
                // becomes X's child and ranks above it. Inputs no node produces are ignored.
                foreach (V input in node.Inputs)
                {
                    ICollection<T> children;
                    if (_outputToNode.TryGetValue(input, out children))
                    {
                        AddKeysToDictionary(_nodeToChildren, children, node.RequestId);
                    }
                }
            }

            ANTopologicalSorter<T> sorter = new ANTopologicalSorter<T>(_nodeToChildren);

            sorter.BuildRankTable();

            _ranks = sorter.RankTable;
            var cycleNodes = new HashSet<T>(from kvp in _ranks
                                            where kvp.Value < 0
                                            select kvp.Key);
            if (cycleNodes.Count > 0)
            {
                // The sorter gives cycle nodes negative ranks. With ranks {A:0, B:1, C:-1, D:-1},
                // C and D both get rank 2.
                int newRank = _ranks.Values.Max();
                foreach (T node in cycleNodes)
                {
                    _ranks[node] = newRank + 1;
                }
            }
        }

        /// <summary>
        /// Gets the items sorted in order of dependency.
        /// </summary>
        public IEnumerable<IANDependencyNodeData<T, V>> SortedItems
        {
            get
            {
                List<IANDependencyNodeData<T, V>> result = _nodeToData.Values.ToList();
                result.Sort((IANDependencyNodeData<T, V> x, IANDependencyNodeData<T, V> y) =>
                {
                    // Nodes missing from the rank table count as rank 0; List.Sort is unstable, so
                    // equal ranks keep no set order.
                    return _ranks.GetValueOrDefault(x.RequestId, 0).CompareTo(_ranks.GetValueOrDefault(y.RequestId, 0));
                });
                return result;
            }
        }

        private static void AddKeysToDictionary<A, B>(Dictionary<B, ICollection<A>> dictionary, IEnumerable<B>keys, A value)
        {            
            if (keys == null)
            {
                return;
            }
            foreach(B key in keys)
            {
                AddKeyValueToDictionary(dictionary, key, value);
            }
        }

        private static void AddKeyValueToDictionary<A, B>(Dictionary<B, ICollection<A>> dictionary, B key, A value)
        {
            if (key == null)
            {
                return;
            }
            
            ICollection<A> collection;
            if (!dictionary.TryGetValue(key, out collection))
            {
                collection = new HashSet<A>();
                dictionary[key] = collection;
            }

            // A default(T) value is never stored, and the HashSet drops duplicate values.
            if (!EqualityComparer<A>.Default.Equals(value, default(A)))
            {
                collection.Add(value);
            }
        }
    }
}
