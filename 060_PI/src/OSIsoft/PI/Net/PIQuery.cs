/*
 * Wraps a native PI SDK query structure, built from one comparison value and one relational
 * operator, behind a managed pointer. The public constructor picks a typed native factory from the
 * runtime type of the value and owns the result. The internal constructor wraps an existing
 * pointer without owning it. Dispose and the finalizer free the native structure only when it is
 * owned, and ToString reads the operator and value back from native memory to render text such as
 * "> 5".
 */
using System;
using System.Reflection;
using System.Security.Principal;
using System.Security.Permissions;
using System.Diagnostics.Contracts;
using System.Security.AccessControl;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	internal class PIQuery : IDisposable
    {
		#region Constructors

		// This constructor sets _owner to false so that the PI SDK native structure behind this
		// pointer is not destroyed when the PIQuery object is disposed.
		internal PIQuery(IntPtr pointer)
		{
			this.Pointer = pointer;
			_owner = false;
		}

		/// <summary>
		/// Type checks run in order and the first match wins. A PointType value goes to the byte
		/// factory as its byte value. Any other type, including null, throws ArgumentException
		/// before _owner is set.
		/// </summary>
		public PIQuery(object value, PIRelationalOperator comparisonOperator)
		{
			if (value is bool)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_BooleanValue((bool)value, comparisonOperator);
			}
			else if (value is byte)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_ByteValue((byte)value, comparisonOperator);
			}
			else if (value is sbyte)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_SByteValue((sbyte)value, comparisonOperator);
			}
			else if (value is Int16)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_Int16Value((Int16)value, comparisonOperator);
			}
			else if (value is UInt16)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_UInt16Value((UInt16)value, comparisonOperator);
			}
			else if (value is PointType)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_ByteValue((byte)((PointType)value), comparisonOperator);
			}
			else if (value is Int32)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_Int32Value((Int32)value, comparisonOperator);
			}
			else if (value is UInt32)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_UInt32Value((UInt32)value, comparisonOperator);
			}
			else if (value is Int64)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_Int64Value((Int64)value, comparisonOperator);
			}
			else if (value is UInt64)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_UInt64Value((UInt64)value, comparisonOperator);
			}
			else if (value is float)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_SingleValue((float)value, comparisonOperator);
			}
			else if (value is double)
			{
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_DoubleValue((double)value, comparisonOperator);
			}
			else if (value is string)
			{
				// The string is converted to a byte buffer first, and its length is passed along
				// with it to the native factory.
				byte[] buffer = ((string)value).ToByteArray();
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_StringValue(buffer, buffer.Length, comparisonOperator);
			}
			else if (value is DateTime)
			{
				// A DateTime reaches the native side as the tick count from ToValidPITicks, not as
				// a DateTime.
				long time = ((DateTime)value).ToValidPITicks();
				this.Pointer = UnsafeNativeMethods.PIquery.CreateQuery_TimeTicksValue(time, comparisonOperator);
			}
			else
			{
				throw new ArgumentException("Unsupported object type for PIQuery object.");
			}

			_owner = true;
		}

		#endregion Constructors

		#region Destructors

		protected virtual void Dispose(bool disposing)
		{
			// Non-owned instances return before _disposedValue is checked, so disposing them does
			// nothing and Pointer keeps its value.
			if (!_owner)
			{
				// The SDK structure is not owned by this instance of the query object
				// and should not be disposed here.
				return;
			}

			if (!_disposedValue)
			{
				// Zeroing Pointer after Destruct makes a later ToString throw
				// ObjectDisposedException instead of reading freed memory.
				if (this.Pointer != IntPtr.Zero)
				{
					UnsafeNativeMethods.PIquery.Destruct(this.Pointer);
					this.Pointer = IntPtr.Zero;
				}

				_disposedValue = true;
			}
		}

		~PIQuery()
		{
			// The disposing flag makes no difference in Dispose(bool), because the only work is
			// freeing native memory.
			Dispose(false);
		}

		#endregion Destructors

		#region Methods

		#region IDisposable Implementation

		public void Dispose()
		{
			Dispose(true);
			// Skipping finalization after an explicit Dispose keeps the finalizer from running the
			// dispose path again.
			System.GC.SuppressFinalize(this);
		}

		#endregion IDisposable Implementation

		public override string ToString()
		{
			// A zero pointer is treated as disposed. This includes a non-owned wrapper created
			// around IntPtr.Zero.
			if (this.Pointer == IntPtr.Zero)
			{
				throw new System.ObjectDisposedException(GetType().Name);
			}

			IntPtr valuePointer;
			byte variantType;
			byte comparisonOperator;
			int rc = UnsafeNativeMethods.PIquery.TryGet(
				this.Pointer, out valuePointer, out variantType, out comparisonOperator);
			// A bad status from TryGet throws before valuePointer or the other outputs are used.
			PIStatus.ThrowIfBad(rc, PIObjectType.Unknown);

			string symbol = String.Empty;
			// An operator outside these six cases leaves symbol empty, so the text starts with a
			// space. For example, GreaterThanOrEqual with 5 gives ">= 5".
			switch ((PIRelationalOperator)comparisonOperator)
			{
				case PIRelationalOperator.Equal:
					symbol = "==";
					break;
				case PIRelationalOperator.GreaterThan:
					symbol = ">";
					break;
				case PIRelationalOperator.GreaterThanOrEqual:
					symbol = ">=";
					break;
				case PIRelationalOperator.LessThan:
					symbol = "<";
					break;
				case PIRelationalOperator.LessThanOrEqual:
					symbol = "<=";
					break;
				case PIRelationalOperator.NotEqual:
					symbol = "<>";
					break;
			}

			object value = PIVariant.AsObject(valuePointer, (PIVariantType)variantType);
			return String.Format("{0} {1}", symbol, value);
		}
		#endregion Methods

		#region Properties

		internal IntPtr Pointer { get; private set; }

		#endregion Properties

		#region Private Fields

		/// <summary>
		/// Set once at construction. It decides whether Dispose frees the native structure.
		/// </summary>
		private readonly bool _owner;
		private bool _disposedValue;

		#endregion Private Fields
	}
}
