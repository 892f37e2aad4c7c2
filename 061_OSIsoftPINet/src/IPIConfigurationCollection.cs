/*
 * A read-only view of configuration entries keyed by an enum-like type that must be convertible,
 * comparable and formattable. Entries the key type cannot name are exposed separately through
 * UnknownEntries, and HasUnknownEntries is marshalled as a one-byte bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace OSIsoft.PI.Net
{
	public interface IPIConfigurationCollection<TEnum> where TEnum : IConvertible, IComparable, IFormattable
	{
		bool HasUnknownEntries
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
		}
		IEnumerable<PIConfiguration<TEnum>> UnknownEntries
		{
			get;
		}
		PIConfiguration<TEnum> this[TEnum index]
		{
			get;
		}
		int Count
		{
			get;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		bool Contains(TEnum item);
		PIConfiguration<TEnum> Get(TEnum item);
	}
}
