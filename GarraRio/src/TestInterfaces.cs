/*
 * Declares contracts for requesting acquisition data, running a test per buffer id and reading
 * back results and counts, plus an exporter for results keyed by int.
 */
using System.Collections.Generic;

/// <summary>
/// Callback receiving the result of a requested acquisition
/// </summary>
internal delegate void TestResultCallback(AcquisitionResult result);

internal interface ITestRunner
{
    event ValueChangedHandler<ITestRunner> TestChanged;

    void RequestData(BufferSynchroniser.SyncNode frame, uint bufferId, TestResultCallback callback);

    /// <summary>
    /// Unlike RequestData, which hands its result to the callback later, RunTest receives the
    /// result directly and returns a bool.
    /// </summary>
    bool RunTest(uint bufferId, AcquisitionResult result);

    void Clear(bool retest);
}

internal interface ITestResults
{
    bool TestResult(uint bufferIndex);

    bool HasTested(uint bufferIndex);

    void SetTestStore(TestDataStore testStore, Channel2 reference);

    TestDataStore GetTestStore { get; }

    uint GetFailureCount();

    uint GetTestCount();
}

internal interface IResultExporter
{
    void Save(IDictionary<int, AcquisitionResult> results);

    int MaxExportSamples { get; }
}
