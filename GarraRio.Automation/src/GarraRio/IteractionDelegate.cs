/*
 * Callback carrying the interaction text and the time it was seen.
 */
using System;

namespace GarraRio
{
    public delegate void IteractionDelegate(string interaction, DateTime time);
}
