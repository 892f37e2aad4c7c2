using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// A list of entities compares, updates and merges itself entry by entry (by key), and each
    /// entry that both lists hold compares, updates or merges itself.
    /// </summary>
    public partial class BaseEntityList<E, T>
    {
        public List<DirectoryEntityChange> GetChanges(object other)
        {
            var changes = new List<DirectoryEntityChange>();
            var otherList = other as BaseEntityList<E, T>;
            if (otherList == null)
            {
                return changes;
            }

            foreach (var pair in this)
            {
                E otherEntity;
                if (otherList.TryGetValue(pair.Key, out otherEntity))
                {
                    changes.AddRange(pair.Value.GetChanges(otherEntity));
                }
                else
                {
                    changes.Add(new DirectoryEntityChange { DirectoryEntityName = pair.Value.ToString(), OldValue = pair.Value.Name, NewValue = null });
                }
            }
            foreach (var pair in otherList.Where(p => !ContainsKey(p.Key)))
            {
                changes.Add(new DirectoryEntityChange { DirectoryEntityName = pair.Value.ToString(), OldValue = null, NewValue = pair.Value.Name });
            }
            return changes;
        }

        /// <summary>
        /// Makes this list hold the entries of the other: changed entries are updated, new ones
        /// added and missing ones removed.
        /// </summary>
        public bool Update(object other)
        {
            var otherList = other as BaseEntityList<E, T>;
            if (otherList == null)
            {
                return false;
            }

            bool changed = false;
            foreach (var key in Keys.Where(k => !otherList.ContainsKey(k)).ToList())
            {
                Remove(key);
                changed = true;
            }
            foreach (var pair in otherList)
            {
                changed |= AddOrApply(pair, (mine, theirs) => mine.Update(theirs));
            }
            return changed;
        }

        /// <summary>
        /// Adds the other list's new entries and merges the ones both hold; nothing is removed.
        /// </summary>
        public bool Merge(object other)
        {
            var otherList = other as BaseEntityList<E, T>;
            if (otherList == null)
            {
                return false;
            }

            bool changed = false;
            foreach (var pair in otherList)
            {
                changed |= AddOrApply(pair, (mine, theirs) => mine.Merge(theirs));
            }
            return changed;
        }

        private bool AddOrApply(KeyValuePair<T, E> pair, System.Func<E, E, bool> apply)
        {
            E mine;
            if (base.TryGetValue(pair.Key, out mine))
            {
                return apply(mine, pair.Value);
            }
            Add(pair.Value);
            return true;
        }
    }
}
