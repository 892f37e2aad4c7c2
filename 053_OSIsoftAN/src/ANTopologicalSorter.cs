using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN
{
    class ANTopologicalSorter<T>
    {
        private Dictionary<T, ICollection<T>> _childrenTable;
        private List<T> _dependencySortedList;
        private Dictionary<T, int> _rankTable;
        private Dictionary<T, int> _nodeToIndex;
        private List<T> _indexToNode;
        private Stack<T> _dependencyStack;
        private List<int> _dependencyNodeVisit;
        private int _currentStep;
        private int _sortedIndex;
        private int _maxCount;
        private int _cycleLimit;
        private int _cycleStep;

        /// <summary>   Initializes a new instance of the OSIsoft.AN.ANTopologicalSorter class. </summary>
        /// <param name="childrenTable">    Reference to the sorted table. </param>
        public ANTopologicalSorter(Dictionary<T, ICollection<T>> childrenTable)
        {
            _childrenTable = childrenTable;
        }

        /// <summary>   Gets a value indicating the rank table. </summary>
        /// <value> The rank table. </value>
        public Dictionary<T, int> RankTable
        {
            get
            {
                return _rankTable;
            }
        }

        /// <summary>   Gets a value indicating the dependency sorted list. </summary>
        /// <value> The dependency sorted list. </value>
        public List<T> DependencySortedList
        {
            get
            {
                return _dependencySortedList;
            }
        }

        /// <summary>   Gets a value indicating the maximum rank. </summary>
        /// <value> The maximum rank. </value>
        public int MaxRank
        {
            get
            {
                int max = 0;
                if (_rankTable != null)
                {
                    if (_rankTable.Count > 0)
                    {
                        max = _rankTable.Values.Max();
                    }
                }
                return max;
            }
        }

        /// <summary>   Gets a value indicating the children table. </summary>
        /// <value> The children table. </value>
        internal Dictionary<T, ICollection<T>> ChildrenTable
        {
            get
            {
                return _childrenTable;
            }
        }

        /// <summary>   Gets each node and all cycles introduced by that node. </summary>
        /// <param name="addedNodes">   The added nodes. </param>
        /// <param name="getChildNodes">    The function to use for determining the child nodes. </param>
        /// <returns>   A dictionary from node to cycles. </returns>
        public static Dictionary<T, HashSet<T>> FindIntroducedCycleWithDFS(ICollection<T> addedNodes, Func<T, ICollection<T>> getChildNodes)
        {
            // For each added node, a depth-first search starting from it looks for a path back to
            // it. checkedNodes and branch are reset for each start node.
            var checkedNodes = new HashSet<T>();
            var newCycles = new HashSet<T>();
            Dictionary<T, HashSet<T>> resultingCycles = new Dictionary<T,HashSet<T>>();
            var branch = new Stack<T>();

            foreach (T node in addedNodes ?? new List<T>())
            {
                // Nodes already found on an earlier cycle are not searched again.
                if (!resultingCycles.Keys.Contains(node))
                {
                    branch.Clear();
                    checkedNodes.Clear();
                    newCycles.Clear();

                    if (IsCycleInTree(node, node, getChildNodes, checkedNodes, branch))
                    {
                        newCycles.Add(node);
                        // The cycle set is the start node plus every added node on the branch that
                        // closed the loop. Each of those nodes maps to the union of every branch
                        // found for it.
                        newCycles.UnionWith(addedNodes.Intersect(branch));

                        HashSet<T> newBranch = new HashSet<T>(branch);
                        foreach (T newNode in newCycles)
                        {
                            HashSet<T> value;
                            if (resultingCycles.TryGetValue(newNode, out value))
                            {
                                // The existing set is copied before the merge, because a branch
                                // set can be shared by several nodes and must not change under
                                // them.
                                HashSet<T> newValue = new HashSet<T>(value);
                                resultingCycles[newNode] = newValue;
                                newValue.UnionWith(newBranch);
                            }
                            else
                            {
                                resultingCycles[newNode] = newBranch;
                            }
                        }
                    }
                }
            }

            return resultingCycles;
        }

        /// <summary>   Builds the rank table. </summary>
        /// <returns>   A dictionary to encode each nodes rank. </returns>
        public Dictionary<T, int> BuildRankTable()
        {
            int maxNodeCount = 0;
            _rankTable = new Dictionary<T, int>();

            if (_childrenTable != null)
            {
                if (_childrenTable.Count > 0)
                {
                    // Every node gets a dense index, including nodes that appear only as children,
                    // so the arrays below cover the whole graph.
                    _nodeToIndex = new Dictionary<T, int>();

                    foreach (var child in _childrenTable)
                    {
                        T node = child.Key;
                        ICollection<T> children = child.Value;

                        if (!_nodeToIndex.ContainsKey(node))
                        {
                            int index = _nodeToIndex.Count;
                            _nodeToIndex.Add(node, index);
                        }
                        foreach (T childNode in children)
                        {
                            if (!_nodeToIndex.ContainsKey(childNode))
                            {
                                int index = _nodeToIndex.Count;
                                _nodeToIndex.Add(childNode, index);
                            }
                        }
                    }

                    maxNodeCount = _nodeToIndex.Count;

                    _dependencyStack = new Stack<T>();
                    _dependencySortedList = new List<T>(maxNodeCount);
                    _indexToNode = new List<T>(maxNodeCount);
                    _dependencyNodeVisit = new List<int>(maxNodeCount);

                    // The lists are filled with placeholders so they can be written by index.
                    // Slots that are never reached keep default(T), which the rank pass skips.
                    for (int index = 0; index < maxNodeCount; index++)
                    {
                        _indexToNode.Add(default(T));
                        _dependencySortedList.Add(default(T));
                        _dependencyNodeVisit.Add(0);
                    }

                    foreach (KeyValuePair<T, int> entry in _nodeToIndex)
                    {
                        _indexToNode[entry.Value] = entry.Key;
                        _rankTable.Add(entry.Key, 0);
                    }

                    _currentStep = 0;
                    _cycleStep = 0;
                    // The DFS fills _dependencySortedList from the end as nodes finish, which
                    // gives reverse post-order, that is, parents before children.
                    _sortedIndex = maxNodeCount;
                    // _maxCount is one more than any step number, so marking a finished node with
                    // it keeps that node from lowering any later minimum.
                    _maxCount = maxNodeCount + 1;

                    // Visit markers above _cycleLimit mean "in cycle k" (_cycleLimit + k). The
                    // limit is raised above _maxCount so these markers never clash with step
                    // numbers. For example, 2,500,000 nodes give a step of 2 and a limit of
                    // 3,000,000.
                    _cycleLimit = 1000000;

                    if (_maxCount > _cycleLimit)
                    {
                        int step = (int)(_maxCount / _cycleLimit);
                        _cycleLimit = (step + 1) * _cycleLimit;
                    }

                    for (int index = 0; index < maxNodeCount; index++)
                    {
                        if (_dependencyNodeVisit[index] == 0)
                        {
                            DepthFirstSearchCheck(index);
                        }
                    }

                    foreach (T node in _dependencySortedList)
                    {
                        if (!EqualityComparer<T>.Default.Equals(default(T), node))
                        {
                            int nodeIndex = _nodeToIndex[node];
                            // A cycle member's rank becomes -k for its cycle number k. This
                            // negative value is what ANDependencySorter looks for.
                            if (_dependencyNodeVisit[nodeIndex] > _cycleLimit)
                            {
                                _rankTable[node] = _cycleLimit - _dependencyNodeVisit[nodeIndex];
                            }
                            else
                            {
                                // An acyclic node pushes rank+1 to each child. Because the list is
                                // in topological order, a child ends up one past its deepest
                                // parent. Cycle members do not push ranks to their children.
                                ICollection<T> children = GetChildrenList(node);
                                if (children != null)
                                {
                                    foreach (T child in children)
                                    {
                                        if (_rankTable[child] < _rankTable[node] + 1)
                                        {
                                            _rankTable[child] = _rankTable[node] + 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return _rankTable;
        }

        /// <summary>   Query if 'node' supports the given node. </summary>
        /// <param name="node"> The node to check. </param>
        /// <returns>   True if cyclic node, false if not. </returns>
        public bool IsCyclicNode(T node)
        {
            bool isCyclicNode = false;
            int nodeIndex;

            // This gives a useful answer only after BuildRankTable has run; before that it returns
            // false.
            if ((!EqualityComparer<T>.Default.Equals(default(T), node))
                && (_nodeToIndex != null)
                && (_nodeToIndex.TryGetValue(node, out nodeIndex))
                && _dependencyNodeVisit[nodeIndex] > _cycleLimit)
            {
                isCyclicNode = true;
            }
            return isCyclicNode;
        }

        /// <summary>   Gets all paths counts between the given source and destination. </summary>
        /// <param name="source">       The source. </param>
        /// <param name="destination">  The destination. </param>
        /// <returns>   The count of all paths from the source to the destination. </returns>
        public int GetAllPathsCount(T source, T destination)
        {
            int count = 0;

            // The path count covers every path that enters no node twice, so it can grow
            // exponentially; a cycle reachable from the source is not followed round again.
            if (_childrenTable == null || (!_childrenTable.ContainsKey(source)) || source.Equals(destination))
            {
                // short-circuit while finding all the paths
                return count;
            }

            GetAllPathsCount(source, destination, ref count, new List<T>());

            return count;
        }

        /// <summary>   Gets all paths between the given source and destination. </summary>
        /// <remarks>   This function can return a lot of paths depending on the network. Use at your own risk. </remarks>
        /// <param name="source">       The source node. </param>
        /// <param name="destination">  The destination node. </param>
        /// <returns>   A list of all paths from the source to the destination. </returns>
        internal List<List<T>> GetAllPaths(T source, T destination)
        {
            var pathList = new List<List<T>>();

            if (!_childrenTable.ContainsKey(source) || source.Equals(destination))
            {
                // short-circuit while finding all the paths
                return pathList;
            }

            List<T> previousPath = new List<T>();
            GetAllPaths(pathList, previousPath, source, destination);

            return pathList;
        }

        /// <summary>   Queries if the given node has a cycle. </summary>
        /// <param name="initiator">        The node to initiate with. </param>
        /// <param name="current">          The current node to inspect. </param>
        /// <param name="getChildNodes">    The function to retrieve the child nodes. </param>
        /// <param name="checkedNodes">     The nodes we have already inspected. </param>
        /// <param name="branch">           The branch we are currently inspecting. </param>
        /// <returns>   True if cycle detected, false if not. </returns>
        private static bool IsCycleInTree(T initiator, T current, Func<T, ICollection<T>> getChildNodes, HashSet<T> checkedNodes, Stack<T> branch)
        {
            // default(T) is treated as "no node" and ends the branch.
            if (EqualityComparer<T>.Default.Equals(current, default(T)))
            {
                return false;
            }

            branch.Push(current);
            checkedNodes.Add(current);

            foreach (T child in getChildNodes(current) ?? new List<T>())
            {
                // Reaching the initiator again closes a cycle. At that point branch holds the path
                // from the initiator to the last node, and it is left on the stack for the caller.
                if (initiator.Equals(child))
                {
                    return true;
                }

                if (!checkedNodes.Contains(child))
                {
                    if (IsCycleInTree(initiator, child, getChildNodes, checkedNodes, branch))
                    {
                        return true;
                    }
                }
            }
            // A dead end is popped, but it stays in checkedNodes, so later branches from the same
            // start skip it.
            branch.Pop();

            return false;
        }

        /// <summary>
        /// A Tarjan-style strongly connected component pass. Each node gets a step number, and
        /// currentNodeMinStep tracks the lowest step reachable through its children.
        /// </summary>
        private int DepthFirstSearchCheck(int currentNodeIndex)
        {
            _currentStep++;
            int currentNodeMinStep = _currentStep;
            int checkNodeStep;
            int checkNodeIndex;
            T currentNode = _indexToNode[currentNodeIndex];

            _dependencyNodeVisit[currentNodeIndex] = currentNodeMinStep;
            _dependencyStack.Push(currentNode);
            ICollection<T> children = GetChildrenList(currentNode);

            if (children != null)
            {
                foreach (T child in children)
                {
                    checkNodeIndex = _nodeToIndex[child];
                    checkNodeStep = _dependencyNodeVisit[checkNodeIndex];
                    if (checkNodeStep == 0)
                    {
                        checkNodeStep = DepthFirstSearchCheck(checkNodeIndex);
                    }

                    // Finished nodes hold _maxCount and cycle members hold values above
                    // _cycleLimit, so neither can lower the minimum.
                    if (currentNodeMinStep > checkNodeStep)
                    {
                        currentNodeMinStep = checkNodeStep;
                    }
                }
            }

            // The node is the root of a component. If it pops itself, it is alone and is marked
            // finished; a node that is its own child is still counted alone here.
            if (currentNodeMinStep == _dependencyNodeVisit[currentNodeIndex])
            {
                T node = _dependencyStack.Pop();
                if (node.Equals(currentNode))
                {
                    _dependencyNodeVisit[currentNodeIndex] = _maxCount;
                }
                else
                {
                    // Otherwise everything popped up to and including this root is marked with the
                    // same new cycle number.
                    _cycleStep++;
                    bool isNotInCycle = true;

                    while (isNotInCycle)
                    {
                        checkNodeIndex = _nodeToIndex[node];
                        _dependencyNodeVisit[checkNodeIndex] = _cycleLimit + _cycleStep;
                        if (_dependencyStack.Count > 0)
                        {
                            node = _dependencyStack.Pop();
                            if (node.Equals(currentNode))
                            {
                                isNotInCycle = false;

                                checkNodeIndex = _nodeToIndex[node];
                                _dependencyNodeVisit[checkNodeIndex] = _cycleLimit + _cycleStep;
                            }
                        }
                    }
                }
            }
            // The node is written to the sorted list whether or not it is in a cycle.
            _dependencySortedList[--_sortedIndex] = currentNode;
            return currentNodeMinStep;
        }

        private ICollection<T> GetChildrenList(T node)
        {
            ICollection<T> children;
            if (_childrenTable != null && _childrenTable.TryGetValue(node, out children))
            {
                return children;
            }
            return null;
        }

        private int GetChildrenCount(T node)
        {
            ICollection<T> childrenTable = GetChildrenList(node);
            if (childrenTable == null) { return 0; }
            return childrenTable.Count;
        }

        private void GetAllPaths(List<List<T>> pathList, List<T> previousPath, T current, T destination)
        {
            if (EqualityComparer<T>.Default.Equals(current, default(T))
                || EqualityComparer<T>.Default.Equals(destination, default(T)))
                return;

            previousPath.Add(current);

            if (current.Equals(destination))
            {
                List<T> list = new List<T>();
                foreach (T p in previousPath)
                {
                    list.Add(p);
                }
                pathList.Add(list);
            }
            else
            {
                ICollection<T> children = null;
                if (_childrenTable.TryGetValue(current, out children))
                {
                    foreach (T child in children)
                    {
                        if (previousPath.Contains(child))
                        {
                            continue;
                        }
                        GetAllPaths(pathList, previousPath, child, destination);
                        previousPath.Remove(child);
                    }
                }
            }
        }

        private void GetAllPathsCount(T current, T destination, ref int count, List<T> previousPath)
        {
            if (EqualityComparer<T>.Default.Equals(current, default(T))
                || EqualityComparer<T>.Default.Equals(destination, default(T)))
                return;

            if (current.Equals(destination))
            {
                count++;
            }
            else
            {
                ICollection<T> children = null;
                if (_childrenTable.TryGetValue(current, out children))
                {
                    previousPath.Add(current);
                    foreach (T child in children)
                    {
                        if (previousPath.Contains(child))
                        {
                            continue;
                        }
                        GetAllPathsCount(child, destination, ref count, previousPath);
                    }
                    previousPath.Remove(current);
                }
            }
        }
    }
}
