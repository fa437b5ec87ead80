/*
 * Declares a parameterless Changed event that listeners can subscribe to.
 */
using System;

internal partial class PersistanceConfig
{
	public event Action Changed;
}
