/*
 * Paces single-value reads against a microsecond Stopwatch clock. Each deadline is set from the
 * previous planned one, so a late read does not push later reads back.
 */
using System;
using System.Diagnostics;
using System.Threading;

partial class SampleRingBuffer {

    long calculatedCollectionStartTime;
}

partial class AsyncBlockCollector {

    readonly MicrosecondClock highResolutionTimer = new MicrosecondClock ();

    /// <summary>
    /// Reads one value per interval until the block is full or collection stops.
    /// </summary>
    void RunCollection() {
        long next = highResolutionTimer.ElapsedMicroseconds ();
        while ( !stopping && !progressiveBlockBuffer.IsComplete ) {
            CollectSingleValue ();
            // Converts intervalNs to microseconds, at least 1: 2,500,000 ns adds 2500 µs.
            next += Math.Max ( intervalNs / 1000, 1 );
            // Rounds the wait down to whole milliseconds: 2500 µs ahead sleeps 2 ms, and less than
            // 1 ms ahead does not sleep.
            long wait = ( next - highResolutionTimer.ElapsedMicroseconds () ) / 1000;
            if ( wait > 0 ) {
                Thread.Sleep ( (int)wait );
            }
        }
    }

    sealed class MicrosecondClock {
        readonly Stopwatch stopwatch = Stopwatch.StartNew ();

        public long ElapsedMicroseconds() {
            return stopwatch.ElapsedTicks * 1000000 / Stopwatch.Frequency;
        }
    }
}
