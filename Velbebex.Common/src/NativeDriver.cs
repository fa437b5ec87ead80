using System;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The types that a scope driver's calls take.
/// </summary>
public static class NativeDriver
{
	public enum Channel
	{
		A,
		B,
		C,
		D,
		External
	}

	public delegate void ReadyCallback(short handle, StandardDriverStatusCode status, IntPtr parameter);

	public delegate void StreamingReadyCallback(short handle, int noOfSamples, uint startIndex, bool overflow, uint triggerAt, bool triggered, bool autoStop, IntPtr parameter);
}
