using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF
{    
    /// <summary>
    /// Represents a filter as part of <see cref="OSIsoft.AF.AFPathToken"/> in an AFPath string..
    /// </summary>
    /// <seealso cref="T:System.IEquatable{OSIsoft.AF.AFPathFilter}"/>
    [Serializable]
    public struct AFPathFilter : IEquatable<AFPathFilter>
    {
        /// <summary>
        /// An empty <see cref="AFPathFilter"/>.
        /// </summary>
        public static readonly AFPathFilter Empty;

        #region Properties

        /// <summary>
        /// Gets the <see cref="AFPathFilterType"/> for this <see cref="AFPathFilter"/>.
        /// </summary>
        /// <value>
        /// A <see cref="AFPathFilterType"/> for this <see cref="AFPathFilter"/>
        /// </value>
        public AFPathFilterType Type { get; private set; }

        /// <summary>
        /// Gets the Filter Expression used by this <see cref="AFPathFilter"/>.
        /// </summary>
        /// <value>
        /// An <c>expression</c> string or <c>null</c>.
        /// </value>
        public string Expression { get; private set; }

        /// <summary>
        /// Gets the filter Index used by this <see cref="AFPathFilter"/>.  If the filter does not reference an index, this property
        /// returns <c>-1</c>.
        /// </summary>
        /// <value>
        /// An <c>int</c> index corresponding to the filter, or <c>-1</c> if the filter does not reference an index.
        /// </value>
        public int Index { get; internal set; }
        
        #endregion Properties        
     
        #region Public Constructors
        #endregion Public Constructors

        #region Public Overrides

        /// <summary>
        /// Returns a descriptive string representing the <see cref="AFPathFilter"/>.  This is only used for diagnostic information and is not supported for consumption by tools.
        /// </summary>
        /// <returns>
        /// A <c>string</c>representing <see cref="AFPathFilter"/>.  This is only used for diagnostic information.
        /// </returns>
        public override string ToString()
        {
            return AFSupport.FormatString(Properties.Resources.FMT_PathFilter, Type, Expression, Index);
        }
        #endregion Public Overrides

        #region IEquatable overrides

        /// <summary>
        /// Compares if two <c>AFPathFilter</c> are equal
        /// </summary>
        /// <param name="obj"> The <c>AFPathFilter</c> to compare </param>
        /// <returns><c>True</c> if equal, <c>false</c> otherwise</returns>
        public bool Equals(AFPathFilter obj)
        {
            // Checks type, then index, then expression; the expression comparison is delegated to
            // AFSupport.
            if (Type != obj.Type)
            {
                return false;
            }

            if (Index != obj.Index)
            {
                return false;
            }

            if (!AFSupport.StringCompare(Expression, obj.Expression, true))
            {
                return false;
            }                      

            return true;
        }

        /// <summary>
        /// Compares if two <c>AFPathFilter</c> are equal
        /// </summary>
        /// <param name="obj"> The <c>AFPathFilter</c> to compare </param>
        /// <returns><c>True</c> if equal, <c>false</c> otherwise</returns>
        [DebuggerStepThrough]
        public override bool Equals(object obj) => ((obj is AFPathFilter) && Equals((AFPathFilter)obj));

        /// <summary>
        /// Gets the hash code for this <c>AFPathFilter</c>
        /// </summary>
        /// <returns> Hash code</returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            return AFSupport.CombineHashCodes(Type, Index, Expression);
        }

        /// <summary>Determines whether the specified <c>AFPathFilter</c>s are equal.
        /// </summary>
        /// <param name="lhs">The first <c>AFPathFilter</c> to compare</param>
        /// <param name="rhs">The second <c>AFPathFilter</c> to compare</param>/// 
        /// <returns>
        /// <c>true</c> if the specified <c>AFPathFilter</c>s are equal; otherwise, <c>false</c>.
        /// </returns>        
        [DebuggerStepThrough]
        public static bool operator ==(AFPathFilter lhs, AFPathFilter rhs) => lhs.Equals(rhs);
        /// <summary>Determines whether the specified <c>AFPathFilter</c>s are unequal.
        /// </summary>
        /// <param name="lhs">The first <c>AFPathFilter</c> to compare</param>
        /// <param name="rhs">The second <c>AFPathFilter</c> to compare</param>
        /// <returns>
        /// <c>true</c> if the specified <c>AFPathFilter</c>s are unequal; otherwise, <c>false</c>.
        /// </returns>        
        [DebuggerStepThrough]
        public static bool operator !=(AFPathFilter lhs, AFPathFilter rhs) => !lhs.Equals(rhs);

        #endregion IEquatable overrides

        #region Internal Properties

        /// <summary>
        /// -1 means no index. 0 and up count from the start; -2 and down count from the end, with
        /// -2 as the last item. The default struct value has Index 0, so HasIndex is true for it.
        /// </summary>
        internal bool HasIndex => (Index != -1);
        internal bool HasForwardIndex => (Index >= 0);
        internal bool HasReverseIndex => (Index < -1);
        #endregion

        #region Internal Constructors
        /// <summary>
        /// index defaults to -1, the no-index value.
        /// </summary>
        internal AFPathFilter(AFPathFilterType type, string expression, int index = -1) : this()
        {
            Type = type;
            Expression = expression;
            Index = index;
        }
        #endregion Internal Constructors

        #region Internal Commands
        internal int SearchCount
        {
            get
            {
                // The number of matches to scan for. Index 4 gives 5, Index -3 gives 3, and no
                // index gives Int32.MaxValue.
                if (HasIndex)
                {
                    if (HasForwardIndex)
                    {
                        // Positive index, start at zero.
                        return (Index + 1);
                    }
                    else
                    {
                        // Negative index, start at last item.
                        return Math.Abs(Index);
                    }
                }
                else
                {
                    // Unknow index
                    return Int32.MaxValue;
                }
            }
        }

        internal IList<T> AddFoundItems<T>(IList<T> items, ref AFPathToken pathToken, bool returnFoundItems, Func<T, bool> IsMatch) where T : AFObject
        {
            // Positions depend on order, so the list is sorted first whenever an index is given.
            if (HasIndex)
            {
                // Need to sort the list
                items = pathToken.GetSortedList<T>(items);
            }

            List<T> foundItems = new List<T>();

            // Keeps collecting past the first match while a sort is still pending.
            // GetFirstItemList can then pick the first item in sorted order rather than stored
            // order.
            AddFoundItems<T>(foundItems, items, returnFoundItems || pathToken.NeedsToBeSorted, IsMatch);

            if (returnFoundItems)
            {
                return foundItems;
            }
            else
            {
                // pathToken is passed by ref, so the cleared sort flag reaches the caller's token.
                return pathToken.GetFirstItemList<T>(foundItems);
            }
        }

        private void AddFoundItems<T>(List<T> foundItems, IList<T> items, bool returnFoundItems, Func<T, bool> IsMatch) where T : AFObject
        {   
            int index = 0;
            // A reverse index walks from the end so that the counter measures distance from the
            // last match.
            if (HasReverseIndex)
            {
                // Need to reverse iterate to count backwards
                for (int i = (items.Count - 1); i >= 0; --i)
                {
                    T item = items[i];
                    if (AddFoundItem<T>(foundItems, item, returnFoundItems, ref index, IsMatch))
                    {
                        break;
                    }
                }
            }
            else
            {
                foreach (T item in items)
                {
                    if (AddFoundItem<T>(foundItems, item, returnFoundItems, ref index, IsMatch))
                    {
                        break;
                    }
                }
            }
        }

        private bool AddFoundItem<T>(IList<T> foundItems, T item, bool returnFoundItems, ref int index, Func<T, bool> IsMatch) where T : AFObject
        {
            bool bRequestMet = false;
            // The position counter advances only on matching items, so the index counts matches,
            // not all items.
            if (IsMatch(item))
            {
                bRequestMet = AddFoundItem<T>(foundItems, item, returnFoundItems, ref index);
            }
            return bRequestMet;
        }
        
        private bool AddFoundItem<T>(IList<T> foundItems, T item, bool returnFoundItems, ref int index) where T : AFObject
        {
            // Returns true to stop after one item unless all matches are wanted.
            if (!HasIndex)
            {
                foundItems.Add(item);

                // Only get first item need to quit when we have one else continue
                 return !returnFoundItems;
            }
            else
            {
                // Else only add item if index value is met
                bool bRequestMet = false;
                // With an index, exactly one item is added and the scan stops, whatever
                // returnFoundItems says.
                if (Index >= 0)
                {
                    // Compare using actual index
                    if (index >= Index)
                    {
                        foundItems.Add(item);
                        bRequestMet = true;
                    }
                }
                else
                {
                    // Compare using reverse index
                    if (index >= Math.Abs(Index + 2))
                    {
                        foundItems.Add(item);
                        bRequestMet = true;
                    }
                }   
                index++;
                return bRequestMet;
            }   
        }

        internal string ToPathString()
        {
            // Path text is one-based: Index 0 is written as 1 and Index -2 as -1. An Index filter
            // with Index 2 writes "[@Index=3]". A filter with both an expression and Index 2
            // writes "[@<type>='<expr>'][3]".
            if (Type == AFPathFilterType.Index)
            {
                return String.Format(CultureInfo.InvariantCulture, "[@{0}={1}]", Type, Index + 1);
            }
            else if (HasIndex)
            {
                return String.Format(CultureInfo.InvariantCulture, "[@{0}='{1}'][{2}]", Type, Expression, Index + 1);
            }
            else
            {
                return String.Format(CultureInfo.InvariantCulture, "[@{0}='{1}']", Type, Expression);
            }
        }
        #endregion Internal Commands
    }
}
