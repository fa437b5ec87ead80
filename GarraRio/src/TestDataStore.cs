/*
 * Records pass or fail results of test runners per buffer id and counts them per test. RequestTest
 * asks a runner for data and increments outstandingRequests; the callback decrements it and queues
 * non-empty results on a background worker. The worker runs each test outside its own lock and
 * hands the outcome to StoreResult. StoreResult updates the maps under syncRoot, reports passes
 * for pending buffers to the controller and tries to free the sync node. When the worker's queue
 * drains and no request is outstanding, it calls store.fyn.
 */
using System;
using System.Collections.Generic;
using System.Threading;

partial class TestDataStore : IDataReceiver, IDisposable
{
    private readonly List<ITestRunner> tests;
    /// <summary>
    /// Maps each buffer id to each test's latest outcome; read queries also create entries here
    /// through GetResults.
    /// </summary>
    private readonly SortedList<uint, Dictionary<ITestRunner, bool>> resultsByBuffer;
    /// <summary>
    /// Counts stored results per test: StoreResult adds one for each result, and RequestTest does
    /// not touch it.
    /// </summary>
    private readonly Dictionary<ITestRunner, uint> requestCounts;
    private readonly Dictionary<ITestRunner, uint> successCounts;
    private readonly AcquisitionContext context;
    private uint latestBufferId;
    private readonly RequestWorker worker;
    private readonly BufferSynchroniser synchroniser;
    private readonly TestPassController controller;
    /// <summary>
    /// Maps a buffer id to the number of results still awaited; only ids already in this map are
    /// counted down.
    /// </summary>
    private readonly Dictionary<uint, uint> pendingBuffers;
    /// <summary>
    /// Changed only through Interlocked; the worker reads it to decide when to call fyn.
    /// </summary>
    private int outstandingRequests;
    private BufferSynchroniser.SyncNode syncNode;
    private readonly TestSyncState syncState = new TestSyncState();
    private readonly object syncRoot = new object();

    public TestPassController Controller { get { return controller; } }

    private void ClearResults()
    {
        lock (syncRoot)
        {
            resultsByBuffer.Clear();
            successCounts.Clear();
            requestCounts.Clear();
            pendingBuffers.Clear();

            // Runs after the maps are emptied, so the node is freed unless controller.IsHeld()
            // keeps it.
            ReleaseSyncNode();
            foreach (ITestRunner local in tests) { local.Clear(true); }
        }
    }

    private void RequestTest(ITestRunner runner, uint id, BufferSynchroniser.SyncNode node)
    {
        ITestRunner test = runner;
        uint bufferId = id;
        // Incremented before the request is sent, so the worker does not see zero while a callback
        // is still due.
        Interlocked.Increment(ref outstandingRequests);
        test.RequestData(node, bufferId, new TestResultCallback(delegate(AcquisitionResult result)
        {
            Interlocked.Decrement(ref outstandingRequests);

            // Only results that are not empty are queued for testing; otherwise the request
            // just ends with the counter decremented.
            if (!result.IsEmpty())
            {
                worker.Enqueue(test, bufferId, result);
            }
        }));
    }
    public bool HasResult(ITestRunner test, uint bufferId)
    {
        lock (syncRoot)
        {
            // GetResults inserts an empty map for an unknown buffer id, so this query also adds an
            // entry.
            Dictionary<ITestRunner, bool> results = GetResults(bufferId);
            return results.ContainsKey(test);
        }
    }
    public bool GetResult(ITestRunner test, uint bufferId)
    {
        lock (syncRoot)
        {
            Dictionary<ITestRunner, bool> results = GetResults(bufferId);

            // A test with no stored result counts as failed.
            if (!results.TryGetValue(test, out bool passed))
            {
                passed = false;
            }

            return passed;
        }
    }

    private void StoreResult(ITestRunner test, uint bufferId, bool passed)
    {
        lock (syncRoot)
        {
            // A later result for the same test and buffer overwrites the earlier one, but both
            // counters still grow.
            Dictionary<ITestRunner, bool> results = GetResults(bufferId);
            results[test] = passed;

            if (!requestCounts.TryGetValue(test, out uint count))
            {
                count = 0u;
            }
            requestCounts[test] = count + 1u;

            if (passed)
            {
                if (!successCounts.TryGetValue(test, out count))
                {
                    count = 0u;
                }
                successCounts[test] = count + 1u;
            }
            // Example: with pendingBuffers[7] at 2, a passing result calls OnPass and leaves 1;
            // the next result brings it to 0 and removes the entry.
            if (pendingBuffers.ContainsKey(bufferId))
            {
                if (passed)
                {
                    controller.OnPass(syncState, bufferId);
                }
                pendingBuffers[bufferId] -= 1u;
                if (pendingBuffers[bufferId] == 0u)
                {
                    pendingBuffers.Remove(bufferId);
                }
            }
            // Called after every result, so the node is freed as soon as nothing is pending or
            // syncState.IsWaiting() is false.
            ReleaseSyncNode();
        }
    }

    private Dictionary<ITestRunner, bool> GetResults(uint bufferId)
    {
        if (!resultsByBuffer.TryGetValue(bufferId, out Dictionary<ITestRunner, bool> results))
        {
            results = new Dictionary<ITestRunner, bool>();
            resultsByBuffer[bufferId] = results;
        }

        return results;
    }
    /// <summary>
    /// Reads under syncRoot, as StoreResult writes on the worker thread.
    /// </summary>
    public uint GetRequestCount(ITestRunner test)
    {
        lock (syncRoot)
        {
            if (!requestCounts.TryGetValue(test, out uint count))
            {
                return 0u;
            }
            return count;
        }
    }
    public uint GetSuccessCount(ITestRunner test)
    {
        lock (syncRoot)
        {
            if (!successCounts.TryGetValue(test, out uint count))
            {
                return 0u;
            }
            return count;
        }
    }

    /// <summary>
    /// Frees the node only when no buffers are pending or syncState.IsWaiting() is false. If controller.IsHeld()
    /// is true the node is kept for a later call.
    /// </summary>
    private void ReleaseSyncNode()
    {
        // Monitor locks are reentrant, so StoreResult and ClearResults can call this while already
        // holding syncRoot.
        lock (syncRoot)
        {
            if (pendingBuffers.Count == 0 || !syncState.IsWaiting())
            {
                if (syncNode != null)
                {
                    if (controller.IsHeld())
                    {
                        return;
                    }

                    syncNode.Dispose();
                    syncNode = null;
                }
            }
        }
    }
    public bool HasAnyResult(uint bufferId)
    {
        lock (syncRoot)
        {
            Dictionary<ITestRunner, bool> results = GetResults(bufferId);
            if (results == null)
            {
                return false;
            }
            // True only when at least one test passed for the buffer; a buffer with only failures
            // returns false.
            foreach (bool passed in results.Values) { if (passed) { return true; } }
        }
        return false;
    }

    private class RequestWorker : IDisposable
    {
        private readonly TestDataStore store;
        private readonly Thread thread;
        private readonly object syncRoot = new object();
        private readonly List<PendingRequest> queue = new List<PendingRequest>();

        public RequestWorker(TestDataStore store)
        {
            this.store = store;
            // A background thread does not keep the process running after the other threads end.
            this.thread = new Thread(new ThreadStart(Run));
            this.thread.Name = "TestStoreWorkerThread";
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        public void Dispose()
        {
            lock (this.syncRoot)
            {
                // Drops queued work and leaves only a null-test entry, which makes Run return when
                // it reaches it.
                this.queue.Clear();
                this.Enqueue(null, 0, null);
            }
        }

        public void RemoveRequests(ITestRunner test)
        {
            lock (this.syncRoot)
            {
                // Walks backwards so RemoveAt does not shift entries that have not been visited
                // yet.
                for (int i = this.queue.Count - 1; i >= 0; i--)
                {
                    if (ReferenceEquals(this.queue[i].Test, test))
                    {
                        this.queue.RemoveAt(i);
                    }
                }
            }
        }

        public void Enqueue(ITestRunner test, uint bufferId, AcquisitionResult result)
        {
            lock (this.syncRoot)
            {
                // Inserting at the front while Run takes from the front makes the queue last-in
                // first-out: the newest result is tested first.
                this.queue.Insert(0, new PendingRequest(test, bufferId, result));
                // Wakes Run if it is waiting on an empty queue.
                Monitor.PulseAll(this.syncRoot);
            }
        }

        private void Run()
        {
            lock (this.syncRoot)
            {
                while (true)
                {
                    while (this.queue.Count == 0)
                    {
                        // Wait releases syncRoot until Enqueue pulses, so producers can add work
                        // while the worker sleeps.
                        Monitor.Wait(this.syncRoot);
                    }
                    while (this.queue.Count > 0)
                    {
                        PendingRequest request = this.queue[0];
                        this.queue.RemoveAt(0);
                        if (request == null || request.Test == null)
                        {
                            return;
                        }

                        // The lock is released while the test runs and its result is stored, so
                        // Enqueue and RemoveRequests are not blocked; it is taken again before the
                        // queue is touched.
                        Monitor.Exit(this.syncRoot);
                        this.store.StoreResult(request.Test, request.BufferId, request.Test.RunTest(request.BufferId, request.Result));
                        Monitor.Enter(this.syncRoot);
                    }

                    // Checked only once the queue is empty; fyn is called outside the lock, and
                    // only when no request is still waiting for its callback.
                    if (!ReferenceEquals(this.store.fyn, null))
                    {
                        if (this.store.outstandingRequests == 0)
                        {
                            Monitor.Exit(this.syncRoot);
                            this.store.fyn();
                            Monitor.Enter(this.syncRoot);
                        }
                    }
                }
            }
        }

        private class PendingRequest
        {
            public readonly ITestRunner Test;
            public readonly uint BufferId;
            public readonly AcquisitionResult Result;

            public PendingRequest(ITestRunner test, uint id, AcquisitionResult result)
            {
                this.Test = test;
                this.BufferId = id;
                this.Result = result;
            }
        }
    }
}
