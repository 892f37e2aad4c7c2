/*
 * A read-only view of statistics keyed by an enum-like type that must be convertible, comparable
 * and formattable. Statistics the key type cannot name are listed through UnknownEntries, and
 * HasUnknownEntries is marshalled as a one-byte bool.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
namespace OSIsoft.PI.Net
{
	public interface IPIStatisticCollection<TEnum> where TEnum : IConvertible, IComparable, IFormattable
	{
		bool HasUnknownEntries
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
		}
		IEnumerable<PIStatistic<TEnum>> UnknownEntries
		{
			get;
		}
		PIStatistic<TEnum> this[TEnum index]
		{
			get;
		}
		int Count
		{
			get;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		bool Contains(TEnum item);
		PIStatistic<TEnum> Get(TEnum item);
	}
}
