/*
 * Runs every registered test on each newly captured buffer and holds back that buffer's
 * publication through a sync node until the results arrive. The test list and counters are guarded
 * by syncRoot, while requests go through the worker. Dispose stops the worker, then clears the
 * wait and releases the node.
 */
using System;
using System.Collections.Generic;

partial class TestDataStore
{
    /// <summary>
    /// Raised on the worker thread once the queue is drained and no request is outstanding.
    /// </summary>
    public event Action fyn;

    public TestDataStore(AcquisitionContext context, BufferSynchroniser synchroniser)
    {
        this.context = context;
        this.synchroniser = synchroniser;
        this.tests = new List<ITestRunner>();
        this.resultsByBuffer = new SortedList<uint, Dictionary<ITestRunner, bool>>();
        this.requestCounts = new Dictionary<ITestRunner, uint>();
        this.successCounts = new Dictionary<ITestRunner, uint>();
        this.pendingBuffers = new Dictionary<uint, uint>();
        this.controller = new TestPassController();
        this.worker = new RequestWorker(this);
    }

    public void AddTest(ITestRunner test)
    {
        lock (syncRoot)
        {
            tests.Add(test);
        }
    }

    public void RemoveTest(ITestRunner test)
    {
        lock (syncRoot)
        {
            tests.Remove(test);
        }
        // Outstanding requests for the test are dropped outside the lock.
        worker.RemoveRequests(test);
    }

    /// <summary>
    /// Each new element is tested by every test; the node holds the publication until the results
    /// are in.
    /// </summary>
    public void ReceiveData(AcquisitionState state, BufferSynchroniser.SyncNode node)
    {
        BufferElement element = context.CurrentElement;
        // Does nothing without a current element or newly captured data.
        if (element == null || !state.HasNewlyCapturedData)
        {
            return;
        }
        uint bufferId = element.GetId();
        List<ITestRunner> runners;
        lock (syncRoot)
        {
            // Skips the buffer when there are no tests or it already has results, so no wait is
            // set.
            if (tests.Count == 0 || resultsByBuffer.ContainsKey(bufferId))
            {
                return;
            }
            latestBufferId = bufferId;
            // The copy lets the requests below run outside the lock, unaffected by tests added or
            // removed meanwhile.
            runners = new List<ITestRunner>(tests);
            // The buffer awaits one result per test, so three tests give 3.
            pendingBuffers[bufferId] = (uint)runners.Count;
            // A single node is created and reused until it is released.
            if (syncNode == null)
            {
                syncNode = new BufferSynchroniser.SyncNode(node);
            }
            syncState.SetWaiting(true);
        }
        foreach (ITestRunner runner in runners)
        {
            RequestTest(runner, bufferId, syncNode);
        }
    }

    public void Dispose()
    {
        // The worker is disposed before the wait is cleared and the node released.
        worker.Dispose();
        lock (syncRoot)
        {
            syncState.SetWaiting(false);
            ReleaseSyncNode();
        }
    }
}
