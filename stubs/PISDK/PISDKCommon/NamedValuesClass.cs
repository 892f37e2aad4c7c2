// Stand-in for the COM client library's named-value collection (coclass NamedValues of PISDKCommon),
// built into OSIsoft.PISDKCommon in place of the [ComImport] shell: an ordered list of name/value
// pairs, found by name (case-insensitive) or by 1-based position.
namespace PISDKCommon
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    public class NamedValuesClass : NamedValues
    {
        private readonly List<NamedValueItem> _items = new List<NamedValueItem>();

        public int Count
        {
            get { return _items.Count; }
        }

        public NamedValue this[object NameOrIndex]
        {
            get
            {
                NamedValueItem item = Find(NameOrIndex);
                if (item == null)
                    throw new COMException("No named value " + NameOrIndex + " in the collection", ComErrors.E_INVALIDARG);
                return item;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public NamedValue Add(string Name, ref object Value)
        {
            NamedValueItem item = Find(Name);
            if (item == null)
                _items.Add(item = new NamedValueItem(Name));
            item.Value = Value;
            return item;
        }

        public NamedValue Copy(NamedValue pnvSource, bool ReplaceDuplicates = true)
        {
            NamedValueItem item = Find(pnvSource.Name);
            if (item != null && !ReplaceDuplicates)
                return item;
            object value = pnvSource.Value;
            return Add(pnvSource.Name, ref value);
        }

        public void Merge(NamedValues pnvSource, bool ReplaceDuplicates = true)
        {
            foreach (NamedValue nv in pnvSource)
                Copy(nv, ReplaceDuplicates);
        }

        public void SetSize(int NewSize)
        {
            _items.Capacity = Math.Max(NewSize, _items.Count);
        }

        /// <summary>
        /// This stub always throws NotSupportedException, while the library fills the collection
        /// from a string such as one DumpToString produced.
        /// </summary>
        public void LoadFromString(string str)
        {
            throw new NotSupportedException("LoadFromString is not supported by the PISDK stand-in");
        }

        /// <summary>
        /// This stub always throws NotSupportedException, while the library returns the collection
        /// written out as a string.
        /// </summary>
        public string DumpToString()
        {
            throw new NotSupportedException("DumpToString is not supported by the PISDK stand-in");
        }

        /// <summary>
        /// This body is empty, so the collection stays writable after the call, while the library's
        /// Freeze makes the collection read-only.
        /// </summary>
        public void Freeze()
        {
        }

        /// <summary>
        /// This stub always throws NotSupportedException, while the library reads the named values
        /// from the given registry key.
        /// </summary>
        public void LoadFromRegistry(pinvRegistryKeyConstants RootKey, string SubKey, pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions)
        {
            throw new NotSupportedException("LoadFromRegistry is not supported by the PISDK stand-in");
        }

        public void DumpToRegistry(pinvRegistryKeyConstants RootKey, string SubKey, pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions)
        {
            throw new NotSupportedException("DumpToRegistry is not supported by the PISDK stand-in");
        }

        private NamedValueItem Find(object nameOrIndex)
        {
            if (nameOrIndex is string name)
                return _items.Find(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            int index = Convert.ToInt32(nameOrIndex);
            return index >= 1 && index <= _items.Count ? _items[index - 1] : null;
        }
    }

    /// <summary>One entry of a <see cref="NamedValuesClass"/>.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class NamedValueItem : NamedValue
    {
        internal NamedValueItem(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The HRESULTs the stand-in's errors carry.</summary>
    internal static class ComErrors
    {
        internal const int E_INVALIDARG = unchecked((int)0x80070057);
        internal const int E_FAIL = unchecked((int)0x80004005);
    }
}
