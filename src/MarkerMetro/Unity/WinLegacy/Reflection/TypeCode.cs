/*
 * Eighteen type codes, from Byte at 0 to Object at 17, numbered differently from System.TypeCode.
 */
using System;

namespace MarkerMetro.Unity.WinLegacy.Reflection
{
	public enum TypeCode
	{
		Byte,
		Int16,
		Int32,
		Int64,
		SByte,
		UInt16,
		UInt32,
		UInt64,
		Single,
		Double,
		Char,
		Boolean,
		String,
		DateTime,
		Decimal,
		Empty,
		DBNull,
		Object
	}
}
