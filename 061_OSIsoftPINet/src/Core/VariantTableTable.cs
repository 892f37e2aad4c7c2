using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;

namespace OSIsoft.PI.Net.Core
{
	/// <summary>
	/// Internal class to represent a VariantVarTableTable from C++ PISDK
	/// </summary>
	internal partial class VariantTableTable : IVariantTableTable
	{
		unsafe private be* _table;
		unsafe private bool _owner;
		private IEnumerable<KeyValuePair<string, IVariantTable>> _enumerable;
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		#region Constructors

		/// <summary>
		/// Borrows the native table; every enumeration shares the single enumerable built here.
		/// </summary>
		unsafe public VariantTableTable(be* table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			_table = (table);
			_owner = (false);
			_enumerable = (
				new OSIsoft.PI.Collections.GenericEnumerable<KeyValuePair<string, IVariantTable>>(
					new OSIsoft.PI.Collections.GetItemHandler<KeyValuePair<string, IVariantTable>>(TryGetItem), null, null));
		}

		#endregion

		#region Methods

		private void Destroy()
		{
			Release();
		}
		virtual public IEnumerator<KeyValuePair<string, IVariantTable>> GetEnumerator()
		{
			return _enumerable.GetEnumerator();
		}

		#endregion

		#region IVariantTableTable members

		#region Methods

		/// <summary>
		/// Retrieves a value with a given key, as a VariantTable value
		/// </summary>
		/// <param name="key">key of the tabke to retrieve</param>
		/// <param name="value">value of the table, or null if not found</param>
		/// <returns>true if successful, false if the key was not found</returns>
		unsafe public bool TryGetValue(PIstring* key, out VariantTable value)
		{
			z* table;
			// Each hit wraps the nested pointer in a new borrowing VariantTable that the caller
			// should dispose.
			z* found = (((table = PInvoke.acop(Table, key))));
			if (found == null)
			{
				value = null;
				return false;;
			}
			else
			{
				VariantTable created;
				value = (((created = new VariantTable(table))));
				return true;;
			}
		}
		
		/// <summary>
		/// Executes a specified function for each key/variant table pair in the variant table table
		/// </summary>
		/// <remarks>
		/// Each <see cref="VariantTable"/> passed to the delegate is disposed after the delegate returns
		/// </remarks>
		virtual unsafe public void ForEach(Action<string, IVariantTable> action)
		{
            uint i;
            IVariantTable table;
            string _key;
            // The count is taken once; the index accessors still recheck their bounds on every
            // call.
            uint count = PInvoke.ackn((PInt*)ConstantTable);
            i = 0U;
			while (i < count)
			{
                _key = GetKeyByIndex((int)i);
                table = this.GetTableByIndex((int)i);
                
                try
                {
                    action.Invoke(_key, table);
                }
                finally 
                {
                    // Each wrapper is disposed even if the action throws, so the action must not
                    // keep the table it receives.
                    if (table != null)
                    {
                        table.Dispose();
                    }
                }
				i = i + 1U;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the table from the specified key
		/// </summary>
		virtual public IVariantTable this[string key]
		{
			get
			{
                IVariantTable table = null;
                if (!TryGetValue(key, out table))
                {
                    throw new KeyNotFoundException();
                }
                return table;
			}
		}
        /// <summary>
        /// Gets the variant table from the specified index
        /// </summary>
        virtual public IVariantTable this[int index]
        {
            get
            {
                // Returns a new wrapper on every call; disposing it is the caller's task.
                return GetTableByIndex(index);
            }
        }

		/// <summary>
		/// Gets the key from the specified index
		/// </summary>
		/// <remarks>
		/// Typically used in conjunction with the <see cref="Count"/> gettor to allow
		/// index-based enumeration of the table table
		/// </remarks>
		virtual unsafe public string GetKeyByIndex(int index)
		{
			if (index >= 0 && index < this.Count)
			{
                string key;
                return (((key = PInvoke.aagp(PInvoke.acwc((PInt*)Table, (uint)index)))));
			}
			throw new ArgumentOutOfRangeException("index");
		}

		/// <summary>
		/// Gets the variant table from the specified index
		/// </summary>
		/// <remarks>
		/// Typically used in conjunction with the <see cref="Count"/> gettor to allow
		/// index-based enumeration of the table table
		/// </remarks>
		unsafe public VariantTable GetTableByIndex(int index)
		{
			if (index >= 0 && (uint)(index) < (uint)(PInvoke.ackn((PInt*)ConstantTable)))
			{
                VariantTable table;
                return (((table = new VariantTable(PInvoke.acow(Table, (uint)index)))));
			}
			throw new ArgumentOutOfRangeException("index");
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of key/value pairs contained in the underlying table table
		/// </summary>
		virtual unsafe public int Count
		{
			get
			{
				return (int)PInvoke.ackn((PInt*)ConstantTable);
			}
		}

        unsafe public be* ConstantTable
        {
			get
			{
				be* table = (this._table);
				if (table == null)
				{
					throw new ObjectDisposedException(typeof(VariantTableTable).Name);
				}
				return table;
			}
		}

        unsafe public be* Table
		{
			get
			{
				be* table = (this._table);
				if (table == null)
				{
					throw new ObjectDisposedException(typeof(VariantTableTable).Name);
				}
				return table;
			}
		}

        unsafe public int Pointer
		{
			get
			{
				return ((int)this._table);
			}
		}

		#endregion

		#endregion


		#region Object overrides

		unsafe public override string ToString()
		{
			if (this._table == null)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
			uint i;
			VariantTable table;
			StringBuilder builder = ((new StringBuilder("VariantTableTable\n")));
			i = 0U;
			while (i < PInvoke.ackn((PInt*)ConstantTable))
			{
				// A temporary wrapper is made per entry just for formatting and disposed straight
				// after.
				table = (new VariantTable(PInvoke.acow(Table, i)));
				try
				{
					PIstring* key = PInvoke.acku((PInt*)ConstantTable, i);
					builder.AppendFormat(" key: {0}, value: {1}\n", PInvoke.aagp(key), table);
				}
				finally
				{
					if (table != null)
                    {
                            ((IDisposable)table).Dispose();
                    }
				}
				i = i + 1U;
			}
			return builder.ToString();
		}

		#endregion

		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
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
