/*
 * Keeps earlier data in order, held only weakly.
 */
using System;
using System.Collections.Generic;

internal sealed partial class WeakDataCache
{
    private readonly LinkedList<WeakReference> myPreviousData = new LinkedList<WeakReference>();
}
