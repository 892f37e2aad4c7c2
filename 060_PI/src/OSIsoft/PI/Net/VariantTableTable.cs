/*
 * Wraps a native table that maps string keys to nested variant tables, offering lookup by key or
 * index, enumeration, insertion and clearing through P/Invoke calls on one native pointer. Every
 * operation reaches that pointer through the Pointer property, which throws
 * ObjectDisposedException once an owned handle has been released. Nested tables read from it are
 * wrapped with owner set to false, leaving their native memory under this table's control.
 * Disposal destroys the native table only when this instance was created as its owner.
 */
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    internal class VariantTableTable : IVariantTableTable
    {
        #region Constructors
        /// <summary>
        /// Creates a fresh native table and takes ownership of it, so Dispose or the finalizer
        /// destroys it.
        /// </summary>
        public VariantTableTable()
            : this(UnsafeNativeMethods.PIvarianttabletable.Construct(), true)
        {
            //nop
        }

        /// <summary>
        /// With takeAsOwner false, Dispose never zeroes or frees the pointer, so this wrapper stays
        /// usable after disposal.
        /// </summary>
        public VariantTableTable(System.IntPtr table, bool takeAsOwner)
        {
            if (table == System.IntPtr.Zero)
                throw new System.ArgumentNullException("table");

            _table = table;
            _owner = takeAsOwner;
        }
        #endregion

        #region IVariantTableTable Members

        #region Methods

        public bool TryGetValue(string key, out IVariantTable value)
        {
            // The key goes to native code as a byte array with its length passed explicitly.
            byte[] keyBytes = key.ToByteArray();
            System.IntPtr tablePtr;

            // Convert.ToBoolean turns the native result into a found flag; for a numeric result,
            // any nonzero value means found.
            bool tryGetValueReturn = System.Convert.ToBoolean(
                UnsafeNativeMethods.PIvarianttabletable.GetValueAsVT(
                    this.Pointer,
                    keyBytes,
                    keyBytes.Length,
                    out tablePtr
                    )
            );

            if (tryGetValueReturn)
            {
                // Wrapped with owner set to false, so the returned table does not take over the
                // native entry.
                value = new VariantTable(tablePtr, false);
                return true;
            }
            else
            {
                value = null;
                return false;
            }
        }

        public void ForEach(System.Action<string, IVariantTable> action)
        {
            // Count is read once before the loop, so entries that the action adds are not visited.
            for (int count = this.Count, i = 0; i < count; ++i)
            {
                var key = GetKeyByIndex(i);
                // Each table wrapper is disposed right after the action returns, so the action
                // should not keep it.
                using (var table = GetTableByIndex(i))
                    action(key, table);
            }
        }

        #endregion

        #region Properties

        public IVariantTable this[int index]
        {
            get
            {
                // Checks the range before the call, because GetTableByIndex does no bounds check
                // itself.
                if (index < 0 || index >= this.Count)
                    throw new System.ArgumentOutOfRangeException("index");

                return this.GetTableByIndex(index);
            }
        }

        public IVariantTable this[string key]
        {
            get
            {
                IVariantTable value;
                // Unlike TryGetValue, a missing key throws here instead of returning null.
                if (!TryGetValue(key, out value))
                    throw new System.Collections.Generic.KeyNotFoundException();

                return value;
            }
        }

        #endregion

        #endregion


        #region IEnumeratorIndexer Members

        #region Methods

        public string GetKeyByIndex(int index)
        {
            if (index < 0 || index >= this.Count)
                throw new System.ArgumentOutOfRangeException("index");

            int pi_rc;
            // The status code is checked before the returned pointer is dereferenced.
            var keyPtr = UnsafeNativeMethods.PIvarianttabletable.GetKeyByIndex(this.Pointer, index, out pi_rc);
            PIStatus.ThrowIfBad(pi_rc, PIObjectType.Unknown);

            unsafe
            {
                // Copies the bytes up to the terminating zero into a managed string, so no
                // reference to the native buffer is kept.
                return new string((sbyte*)keyPtr.ToPointer());
            }
        }
        #endregion

        #region Properties

        public int Count
        {
            get
            {
                return UnsafeNativeMethods.PIvarianttabletable.Count(this.Pointer);
            }
        }

        #endregion

        #endregion

        #region IPointerAccess Members

        #region Properties
        public System.IntPtr Pointer
        {
            get
            {
                if (_table == System.IntPtr.Zero)
                    throw new System.ObjectDisposedException("VariantTableTable");

                return _table;
            }
        }
        #endregion

        #endregion

        #region Private Methods
        /// <summary>
        /// Callers must pass an index in 0..Count-1: the indexer checks this, and the loops only
        /// produce such values.
        /// </summary>
        private VariantTable GetTableByIndex(int index)
        {
            int pi_rc;
            var result = UnsafeNativeMethods.PIvarianttabletable.GetVTByIndex(this.Pointer, index, out pi_rc);
            PIStatus.ThrowIfBad(pi_rc, PIObjectType.Unknown);

            return new VariantTable(result, false);
        }
        #endregion

        public void Add(string key, VariantTable value)
        {
            // Callers should treat value as consumed, because it is disposed before Add returns.
            var pKey = key.ToByteArray();

            // if value is null, create an empty VariantTable instead of erroring
            if (value == null)
                value = new VariantTable();

            UnsafeNativeMethods.PIvarianttabletable.AddVT(this.Pointer, pKey, pKey.Length, value.Pointer);

            // PIvarianttabletable_AddVT creates a copy of the VariantTable (passed in) in the VariantTableTable
            // dispose the original so it does not leak.
            value.Dispose();
        }

        public void Add(string key, uint value)
        {
            var pKey = key.ToByteArray();

            UnsafeNativeMethods.PIvarianttabletable.AddUInt32(this.Pointer, pKey, pKey.Length, value);
        }

        public void Clear()
        {
            // A bad status from the native clear becomes an exception.
            int result = UnsafeNativeMethods.PIvarianttabletable.Clear(this.Pointer);
            PIStatus.ThrowIfBad(result, PIObjectType.Unknown);
        }

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns>
        /// A System.String that represents the current System.Object.
        /// </returns>

        public override string ToString()
        {
            // Produces, for example, "OSIsoft.PI.Net.VariantTableTable: count = 3"; reading Count
            // makes this throw after an owned table is disposed.
            return string.Format("{0}: count = {1}", base.ToString(), this.Count);
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            // Zeroing _table makes a repeated Dispose do nothing and makes later Pointer access
            // throw; the disposing flag does not change the path.
            if (_owner && _table != System.IntPtr.Zero)
            {
                UnsafeNativeMethods.PIvarianttabletable.Destruct(_table);
                _table = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Releases an owned native table if Dispose was never called.
        /// </summary>
        ~VariantTableTable()
        {
            this.Dispose(false);
        }

        #endregion

        #region ICollection Members
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A System.Collections.IEnumerator that can be used to iterate through the collection.
        /// </returns>

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,IVariantTable>> Members
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A collection of <c>KeyValuePair</c> objects.
        /// </returns>

        public IEnumerator<KeyValuePair<string, IVariantTable>> GetEnumerator()
        {
            // Runs lazily, one native call per MoveNext, and re-reads Count on each pass; the
            // yielded tables are not disposed by the enumerator.
            for (var i = 0; i < this.Count; i++)
            {
                var key = this.GetKeyByIndex(i);
                var variantTable = this.GetTableByIndex(i);

                yield return new KeyValuePair<string, IVariantTable>(key, variantTable);
            }
        }
        #endregion

        private readonly bool _owner;

        /// <summary>
        /// Zero only after an owned table has been destroyed; Pointer treats zero as disposed.
        /// </summary>
        private System.IntPtr _table;
        /// <summary>
        /// Releases unmanaged and managed resources.
        /// </summary>

        public void Dispose()
        {
            this.Dispose(true);
            // The native table is already released, so the finalizer is suppressed to avoid a
            // second pass.
            System.GC.SuppressFinalize(this);
        }
    }
}
