/*
 * Pairs a data object with its runtime Type, so callers can check before casting.
 */
using System;

internal interface IDataItem
{
	Type DataType { get; }

	object Data { get; }
}
