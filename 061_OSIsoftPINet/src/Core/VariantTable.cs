using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace OSIsoft.PI.Net.Core
{
	/// <summary>
	/// Internal class to represent a VariantVarTable from C++ PISDK
	/// </summary>
	internal partial class VariantTable : IVariantTable
    {
        unsafe private z* _table;
        unsafe private bool _owner;
        /// <summary>
        /// Set once enumeration starts; the table can be enumerated only once for its whole
        /// lifetime.
        /// </summary>
        private bool _enumerated;
        private object _lock;
        private IEnumerable<KeyValuePair<string, object>> _enumerable;
        /// <summary>
        /// Reader delegates let one generic TryGetItem serve several key and value conversions.
        /// </summary>
        unsafe private delegate T VariantTableKeyReader<T>(PIstring* name);
		unsafe private delegate T VariantTableValueReader<T>(PIvariant* value);
		unsafe private static VariantTableKeyReader<string> _stringKeyReader = 
            new VariantTableKeyReader<string>(GetKey);
       
		unsafe private static VariantTableValueReader<object> _objectValueReader
					= new VariantTableValueReader<object>(GetValueAsObject);
		unsafe private static VariantTableValueReader<IVariantTable> _variantTableValueReader
					= new VariantTableValueReader<IVariantTable>(GetValueAsVariantTable);

        unsafe private static string GetKey(PIstring* name)
        {
            string key;
            return (((key = PInvoke.aagp(name))));
		}
		
        unsafe private static object GetValueAsObject(PIvariant* value)
        {
            object result;
            return (((result = PInvoke.aaha(value))));
		}

		unsafe private static IVariantTable GetValueAsVariantTable(PIvariant* value)
		{
            IVariantTable result;
            return (((result = PInvoke.aagu(value))));
		}
        
       

		[return: MarshalAs(UnmanagedType.U1)]
		private bool TryGetItem(ref int position, out KeyValuePair<string, IVariantTable> item)
		{
			return TryGetItem<string, IVariantTable>(
				VariantTable._stringKeyReader,
				VariantTable._variantTableValueReader,
				ref position,
				out item);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool TryGetItem(ref int position, out KeyValuePair<string, object> item)
		{
			return TryGetItem<string, object>(
				VariantTable._stringKeyReader,
				VariantTable._objectValueReader,
				ref position,
				out item);
		}


		private void DisposeInternal([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			Release();
		}
		
		#region IVariantTable members

		#region Constructors

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The wrapper borrows the table and never owns it; a null pointer is rejected at once.
		/// </summary>
		unsafe public VariantTable(z* table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			_table = (table);
			_owner = (false);
			_enumerated = (false);
			_enumerable = (null);
			_lock = (new object());
		}

		#endregion
        
        #region Methods

		private void Destroy()
		{
			Release();
		}

		/// <summary>
		/// Retrieves a value with the specified name, as a byte[] object
		/// </summary>
		/// <param name="key">name of the constant to retrieve</param>
		/// <param name="value">value of the constant, or null if not found</param>
		/// <returns>true if successful, false if the key was not found</returns>
		unsafe public bool TryGetValue(PIstring* key, out byte[] value)
		{
			PIvariant* variant;
			// A null result from the lookup means the key is absent; no type check is done, so any
			// variant type is converted to bytes.
			PIvariant* found = (((variant = PInvoke.acoq(ConstantTable, key))));
			if (found == null)
			{
				value = null;
				return false;;
			}
			else
			{
				value = PInvoke.aagx(variant);
				return true;;
			}
		}

		/// <summary>
		/// Retrieves a value with the specified name, as an object
		/// </summary>
		/// <param name="key">name of the constant to retrieve</param>
		/// <param name="value">value of the constant, or null if not found</param>
		/// <returns>true if successful, false if the key was not found</returns>
		unsafe public bool TryGetValue(PIstring* key, out object value)
		{
			PIvariant* variant;
			PIvariant* found = (((variant = PInvoke.acoq(ConstantTable, key))));
			if (found == null)
			{
				value = null;
				return false;;
			}
			else
			{
				object converted;
				value = (((converted = PInvoke.aaha(variant))));
				return true;;
			}
		}

		/// <summary>
		/// Retrieves a value with the specified name, as a VariantTableTable object
		/// </summary>
		/// <param name="key">name of the constant to retrieve</param>
		/// <param name="value">value of the constant, or null if not found</param>
		/// <returns>true if successful, false if the key was not found or is the wrong type</returns>
		unsafe public bool TryGetValue(PIstring* key, out VariantTableTable value)
		{
			PIvariant* variant;
			PIvariant* found = (((variant = PInvoke.acoq(ConstantTable, key))));
			if (found == null)
			{
				value = null;
				return false;;
			}
			else
			{
				// A present key whose variant has another type returns false, the same as a
				// missing key.
				if (PIvariant.PIVariantType.VariantTableTable != PInvoke.abyg(variant))
				{
					value = null;
					return false;;
				}

				VariantTableTable converted;
				value = (((converted = PInvoke.aagv(variant))));
				return true;;
			}
		}

		/// <summary>
		/// Retrieves a value with the specified name, as a VariantTable object
		/// </summary>
		/// <param name="key">name of the constant to retrieve</param>
		/// <param name="value">value of the constant, or null if not found</param>
		/// <returns>true if successful, false if the key was not found or is the wrong type</returns>
		unsafe public bool TryGetValue(PIstring* key, out VariantTable value)
		{
			PIvariant* variant;
			PIvariant* found = (((variant = PInvoke.acoq(ConstantTable, key))));
			if (found == null)
			{
				value = null;
				return false;;
			}
			else
			{
				if (PIvariant.PIVariantType.VariantTable != PInvoke.abyg(variant))
				{
					value = null;
					return false;;
				}

				VariantTable converted;
				value = (((converted = PInvoke.aagu(variant))));
				return true;;
			}
		}

		/// <summary>
		/// Retrieves a value with the specified name, as a string of MBCS characters
		/// </summary>
		/// <param name="key">name of the constant to retrieve</param>
		/// <param name="value">value of the constant, or null if not found</param>
		/// <returns>true if successful, false if the key was not found or was not a string type</returns>
		unsafe public bool TryGetValue(PIstring* key, out string value)
		{
			PIvariant* variant;
			PIvariant* found = (((variant = PInvoke.acoq(ConstantTable, key))));
			if (found == null)
			{
				value = null;
				return false;;
			}
			else
			{
				if (PIvariant.PIVariantType.String != PInvoke.abyg(variant))
				{
					value = null;
					return false;;
				}

				string converted;
				value = (((converted = PInvoke.aagq(variant))));
				return true;;
			}
		}

		/// <summary>
		/// Retrieves a value with the specified name, as a DateTime structure
		/// </summary>
		/// <param name="key">name of the constant to retrieve</param>
		/// <param name="value">value of the constant, or default(DateTime) if not found</param>
		/// <returns>true if successful, false if <paramref name="key"/> not
		/// found or the variant is not of the correct type
		/// </returns>
		unsafe public bool TryGetValue(PIstring* key, out DateTime value)
		{
			PIvariant* variant = PInvoke.acoq(ConstantTable, key);
			if (variant == null)
			{
				value = default(DateTime);
				return false;
			}
			if (PIvariant.PIVariantType.DateTime != PInvoke.abyg(variant))
			{
				value = default(DateTime);
				return false;
			}
			value = PInvoke.aago(variant);
			return true;
		}

		/// <summary>
		/// Retrieves a value with the specified name, as a boolean
		/// </summary>
		/// <param name="name">name of the constant to retrieve</param>
		/// <param name="value">value of the constant</param>
		/// <returns>true if successful, false if <paramref name="name"/> not
		/// found or the variant is not of the correct type
		/// </returns>
        virtual unsafe public bool TryGetValue(PIString name, out bool value)
        {
            return TryGetValue(name.Value, out value);
        }

        virtual unsafe public bool TryGetValue(PIString name, out byte value)
        {
            return TryGetValue(name.Value, out value);
        }

		virtual unsafe public bool TryGetValue(PIString name, out string value)
        {
            return TryGetValue(name.Value, out value);
        }

		virtual unsafe public bool TryGetValue(PIString name, out int value)
        {
            return TryGetValue(name.Value, out value);
        }

		/// <summary>
		/// Retrieves a value with the specified name, as an object
		/// </summary>
		/// <param name="name">name of the constant to retrieve</param>
		/// <param name="value">value of the constant, or null if not found</param>
		/// <returns>true if successful, false if the key was not found</returns>
		virtual unsafe public bool TryGetValue(PIString name, out object value)
		{
			PIstring* key = name.Value;
			PIvariant* variant;
			PIvariant* found = (((variant = PInvoke.acoq(ConstantTable, key))));
			
			if (found == null)
			{
				value = null;
				return false;;
			}
			else
			{
				value = (PInvoke.aaha(variant));
				return true;
			}
		}

		/// <summary>
		/// Gets the DateTime value at the specified position
		/// </summary>
		virtual unsafe public DateTime GetDateTimeByIndex(int index)
		{
			// Bounds are checked against the live native count; negative indexes are rejected
			// before the cast to uint.
			if(index >= 0 && index < this.Count)
            {
                DateTime result;
                return (((result = PInvoke.aago(PInvoke.acox(ConstantTable, (uint)index)))));
			}
			throw new ArgumentOutOfRangeException("index");
		}

		/// <summary>
		/// Gets the string value at the specified position
		/// </summary>
		virtual unsafe public string GetStringByIndex(int index)
		{
			if (index >= 0 && index < this.Count)
			{
                string result;
                return (((result = PInvoke.aagq(PInvoke.acox(ConstantTable, (uint)index)))));
			}
			throw new ArgumentOutOfRangeException("index");
		}

		/// <summary>
		/// Gets the VariantTable value at the specified position
		/// </summary>
		virtual unsafe public IVariantTable GetVariantTableByIndex(int index)
		{
			if (index >= 0 && index < this.Count)
			{
                IVariantTable result;
                return (((result = PInvoke.aagu(PInvoke.acox(ConstantTable, (uint)index)))));
			}
			throw new ArgumentOutOfRangeException("index");
		}

        #endregion

        #region Properties

        virtual unsafe public int Count
		{
			get
			{
				// ConstantTable throws ObjectDisposedException once the pointer has been cleared,
				// so Count cannot read a released table.
				return (int)PInvoke.ackn((PInt*)ConstantTable);
			}
		}

        unsafe public z* ConstantTable
        {
			get
			{
				z* table = (this._table);
				if (table == null)
				{
					throw new ObjectDisposedException(typeof(VariantTable).Name);
				}
				return table;
			}
		}
        
        unsafe public z* Table
		{
			get
			{
				z* table = (this._table);
				if (table == null)
				{
					throw new ObjectDisposedException(typeof(VariantTable).Name);
				}
				return table;
			}
		}
		
        unsafe public int Pointer
		{
			get
			{
				// Truncates the pointer to 32 bits; on a 64-bit process the high bits are lost.
				return ((int)this._table);
			}
		}
        #endregion


		/// <summary>
		/// Gets an enumerator to enumerate all name/variant pairs
		/// </summary>
		/// <remarks>
		/// This enumerator does not allow any operation that may change the
		/// value of the variants contained (eg. <see cref="IEnumerator.Reset"/>)
		/// </remarks>
		virtual public IEnumerable<KeyValuePair<string, IVariantTable>> AsVariantTables()
		{
			// This check is outside the lock, so two threads can both pass it; only the flag set
			// inside the lock is serialized.
			if (_enumerated)
			{
				throw new InvalidOperationException("VariantTable cannot be enumerated more than once");
			}
            IEnumerable<KeyValuePair<string, IVariantTable>> enumerable = default(IEnumerable<KeyValuePair<string, IVariantTable>>);
            bool lockTaken = default(bool);
			try
            {
                Monitor.Enter(this._lock, ref lockTaken);
                _enumerated = (true);
				
				// The enumerable's dispose handler releases this table, so disposing the
				// enumerator also ends the table.
				enumerable = (new OSIsoft.PI.Collections.GenericEnumerable<KeyValuePair<string, IVariantTable>>(
						new OSIsoft.PI.Collections.GetItemHandler<KeyValuePair<string, IVariantTable>>(TryGetItem),
						null,
						new OSIsoft.PI.Collections.DisposeHandler(DisposeInternal)));
			}
            finally
            {
				if(lockTaken) Monitor.Exit(this._lock);
			}
			return enumerable;
		}

		/// <summary>
		/// Gets an enumerator to enumerate all name/variant pairs
		/// </summary>
		/// <remarks>
		/// This enumerator does not allow any operation that may change the
		/// value of the variants contained (eg. <see cref="IEnumerator.Reset"/>)
		/// </remarks>
		virtual public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			if (_enumerated)
			{
				throw new InvalidOperationException("VariantTable cannot be enumerated more than once");
			}
            bool lockTaken = default(bool);
			try
            {
                Monitor.Enter(this._lock, ref lockTaken);
                _enumerated = (true);
				
                _enumerable = (new OSIsoft.PI.Collections.GenericEnumerable<KeyValuePair<string, object>>(
						new OSIsoft.PI.Collections.GetItemHandler<KeyValuePair<string, object>>(TryGetItem),
						null,
						new OSIsoft.PI.Collections.DisposeHandler(DisposeInternal)));
			}
            finally
            {
				if(lockTaken) Monitor.Exit(this._lock);
			}
			return _enumerable.GetEnumerator();
		}
        
        unsafe public void Add(PIString attributeName, object value)
        {
            Add(attributeName.Value, value);
        }

		#endregion

		#region IVariantTable members

        unsafe public bool TryAdd(PIString attributeName, object value)
        {
            // Adds only when the key is absent; an existing value is left untouched.
            if (PInvoke.acoq(ConstantTable, attributeName.Value) == null)
            {
                Add(attributeName.Value, value);
                return true;
            }
            return false;
        }
		#endregion

		#region Object overrides

		unsafe public override string ToString()
		{
			if(this._table == null)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
            uint i;
            StringBuilder builder = new StringBuilder(string.Format("VariantTable: count = {0}\n", this.Count));
            i = 0U;
            // The count is re-read on each pass; an empty table prints only the header line.
            if((uint)(i) < (uint)(PInvoke.ackn((PInt*)ConstantTable)))
            {
                do
                {
                    object value = PInvoke.aaha(PInvoke.acox(ConstantTable, i));
                    PIstring* key = PInvoke.acku((PInt*)ConstantTable, i);
                    builder.AppendFormat(" key: {0}, value: {1}\n", PInvoke.aagp(key), value);
                    i = i + 1U;
                }
                while(i < (uint)(PInvoke.ackn((PInt*)ConstantTable)));
            }
            return builder.ToString();
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Release runs on both paths; Destroy only forwards to Release.
		/// </summary>
		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				Destroy();
			}
			else
			{
				Release();
			}
		}
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		#endregion
	}
}
