using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The values of the attributes a page shows, read once and kept until a change makes them stale,
    /// so painting, sorting and the property sub-pages do not read them from the server again.
    /// </summary>
    public partial class AFPropertyPage
    {
        private readonly object mAttributeValuesLock = new object();
        private readonly Dictionary<AFAttribute, AttributeValue> mAttributeValues = new Dictionary<AFAttribute, AttributeValue>();
        private bool mGetValuesThreadExecuting;

        /// <summary>The analysis case whose results are read instead of the attributes' values.</summary>
        protected virtual AFCase ValueCaseContext
        {
            get { return AFContext as AFCase; }
        }

        /// <summary>The value of the attribute, read once and then served from the cache.</summary>
        protected AFValue GetAFValue(AFAttribute attribute)
        {
            if (!AFValid(attribute))
                return null;
            lock (mAttributeValuesLock)
            {
                AttributeValue cached;
                if (mAttributeValues.TryGetValue(attribute, out cached) && !cached.Uninitialized)
                    return cached.AFValue;
            }
            AFValue value = ReadValue(attribute);
            AddAttributeValue(attribute, value);
            return value;
        }

        /// <summary>Reads the current value of the attribute (in the case shown, when there is one).</summary>
        private AFValue ReadValue(AFAttribute attribute)
        {
            mGetValuesThreadExecuting = true;
            try
            {
                return GetValue(attribute, ValueCaseContext, null);
            }
            finally
            {
                mGetValuesThreadExecuting = false;
            }
        }

        /// <summary>The values of the attributes of the list, from the cache where present.</summary>
        internal AFValues GetAFValues(AFAttributeList list)
        {
            AFValues values = new AFValues();
            if (list == null)
                return values;
            MergeAttributeValues(list);
            foreach (AFAttribute attribute in list)
            {
                AFValue value = GetAFValue(attribute);
                if (value != null)
                    values.Add(value);
            }
            return values;
        }

        /// <summary>True while values are read.</summary>
        protected bool GetValuesThreadExecuting
        {
            get { return mGetValuesThreadExecuting; }
        }

        /// <summary>Reads the value of the attribute again into the cache.</summary>
        internal void UpdateAFValueCache(AFAttribute attribute)
        {
            UpdateTheAFValueCache(attribute);
        }

        /// <summary>Reads the value of the attribute again into the cache.</summary>
        protected virtual void UpdateTheAFValueCache(AFAttribute attribute)
        {
            if (!AFValid(attribute))
                return;
            AddAttributeValue(attribute, ReadValue(attribute));
        }

        /// <summary>Puts a value of the attribute into the cache.</summary>
        protected void AddAttributeValue(AFAttribute attribute, AFValue value)
        {
            if (attribute == null)
                return;
            AttributeValue attributeValue = new AttributeValue(attribute, value);
            lock (mAttributeValuesLock)
            {
                mAttributeValues[attribute] = attributeValue;
            }
        }

        /// <summary>Drops the cached values of the attributes with the id.</summary>
        protected void RemoveAttributeValue(Guid id)
        {
            lock (mAttributeValuesLock)
            {
                List<AFAttribute> remove = new List<AFAttribute>();
                foreach (AFAttribute attribute in mAttributeValues.Keys)
                    if (attribute.ID == id)
                        remove.Add(attribute);
                foreach (AFAttribute attribute in remove)
                    mAttributeValues.Remove(attribute);
            }
        }

        /// <summary>Whether a value of the attribute (or of an attribute of the element) is cached.</summary>
        protected bool AttributeValuesContains(object afobject)
        {
            lock (mAttributeValuesLock)
            {
                AFAttribute attribute = afobject as AFAttribute;
                if (attribute != null)
                    return mAttributeValues.ContainsKey(attribute);
                AFBaseElement element = afobject as AFBaseElement;
                if (element == null)
                    return false;
                foreach (AFAttribute cached in mAttributeValues.Keys)
                    if (Equals(cached.Element, element))
                        return true;
                return false;
            }
        }

        /// <summary>Reads the values of the attributes not yet cached in one call and caches them.</summary>
        protected void MergeAttributeValues(AFAttributeList attributes)
        {
            if (attributes == null || attributes.Count == 0)
                return;
            AFAttributeList missing = new AFAttributeList();
            foreach (AFAttribute attribute in attributes)
                if (AFValid(attribute) && !AttributeValuesContains(attribute))
                    missing.Add(attribute);
            if (missing.Count == 0)
                return;
            AFCase afcase = ValueCaseContext;
            mGetValuesThreadExecuting = true;
            try
            {
                AFValues values = afcase != null ? missing.GetValue(afcase) : missing.GetValue();
                for (int i = 0; i < missing.Count && i < values.Count; i++)
                    AddAttributeValue(missing[i], values[i]);
            }
            catch (Exception)
            {
                // Reading the list failed as a whole: the values are read one by one instead.
                foreach (AFAttribute attribute in missing)
                    AddAttributeValue(attribute, GetValue(attribute, afcase, null));
            }
            finally
            {
                mGetValuesThreadExecuting = false;
            }
        }

        /// <summary>The cached values of all attributes are dropped.</summary>
        protected virtual void ClearAttributeValues()
        {
            lock (mAttributeValuesLock)
            {
                mAttributeValues.Clear();
            }
        }

        /// <summary>The cached values of the element's attributes (and, when asked, of their child attributes) are dropped.</summary>
        protected virtual void ClearAttributeValues(AFBaseElement element, bool includeChildren)
        {
            if (element == null)
                return;
            lock (mAttributeValuesLock)
            {
                List<AFAttribute> remove = new List<AFAttribute>();
                foreach (AFAttribute attribute in mAttributeValues.Keys)
                    if (Equals(attribute.Element, element) && (includeChildren || attribute.Parent == null))
                        remove.Add(attribute);
                foreach (AFAttribute attribute in remove)
                    mAttributeValues.Remove(attribute);
            }
        }

        /// <summary>Drops the cached values of the attributes (and, when asked, of their child attributes).</summary>
        protected void ClearAttributeValues(AFAttributeList attributes, bool includeChildren)
        {
            if (attributes == null)
                return;
            lock (mAttributeValuesLock)
            {
                foreach (AFAttribute attribute in attributes)
                {
                    if (attribute == null)
                        continue;
                    mAttributeValues.Remove(attribute);
                    if (includeChildren && attribute.HasChildren)
                        foreach (AFAttribute child in attribute.Attributes)
                            mAttributeValues.Remove(child);
                }
            }
        }

        /// <summary>Reads the values of the attributes again; with <paramref name="keepCachedValues"/> only those not cached.</summary>
        protected void RebuildAttributeValues(IList attributes, bool keepCachedValues)
        {
            if (attributes == null)
                return;
            AFAttributeList list = new AFAttributeList();
            foreach (object item in attributes)
            {
                AFAttribute attribute = item as AFAttribute;
                if (attribute == null)
                    continue;
                if (!keepCachedValues)
                {
                    lock (mAttributeValuesLock)
                        mAttributeValues.Remove(attribute);
                }
                list.Add(attribute);
            }
            MergeAttributeValues(list);
            SafeInvalidate(true);
        }

        /// <summary>An attribute was missing from the value cache: its value is read.</summary>
        protected virtual void RebuildAttributeValues(AFAttribute missingAttribute)
        {
            if (AFValid(missingAttribute))
                UpdateTheAFValueCache(missingAttribute);
        }

        /// <summary>How the configuration of the attribute's data reference compares with what is stored.</summary>
        internal DataReferenceConfigStatus GetDataReferenceConfigStatus(AFAttribute attribute)
        {
            if (!AFValid(attribute))
                return DataReferenceConfigStatus.OK;
            AttributeValue cached;
            lock (mAttributeValuesLock)
            {
                mAttributeValues.TryGetValue(attribute, out cached);
            }
            if (cached == null || cached.Uninitialized)
            {
                GetAFValue(attribute);
                lock (mAttributeValuesLock)
                {
                    mAttributeValues.TryGetValue(attribute, out cached);
                }
            }
            return cached == null ? DataReferenceConfigStatus.OK : cached.ConfigStatus;
        }
    }
}
