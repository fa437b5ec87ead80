/*
 * Disposable object that reports its processing time as an unsigned tick count.
 */
using System;

internal interface IProcessingTimed : IDisposable
{
	uint ProcessingTicks { get; }
}
