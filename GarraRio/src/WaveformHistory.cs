/// <summary>
/// Keeps an undo/redo list of WaveformState snapshots taken from a WaveformEditor, with Index
/// pointing at the snapshot currently shown. Initialize or Restart seeds the list, Record appends a
/// clone of the editor's waveform after the current entry, and Undo and Redo step Index and hand
/// that entry back through SetWaveform. The methods also switch the toolbar states through
/// SetPrimaryEnabled and SetSecondaryEnabled.
/// </summary>
internal class WaveformHistory
{
    private int _undoRedoGeneratedDynamicWaveformPos;
    private readonly WaveformEditor _SmartView;
    private readonly System.Collections.Generic.List<WaveformState> _GeneratedDynamicWaveformList;
    public System.Collections.Generic.List<WaveformState> Entries
    {
        get { return _GeneratedDynamicWaveformList; }
    }

    public int Index
    {
        get { return _undoRedoGeneratedDynamicWaveformPos; }
    }

    public WaveformHistory(WaveformEditor smartView)
    {
        _SmartView = smartView;
        _undoRedoGeneratedDynamicWaveformPos = 0;
        _GeneratedDynamicWaveformList = new System.Collections.Generic.List<WaveformState>();
    }

    /// <summary>
    /// An entry must exist after Index before calling this; otherwise the list indexer throws.
    /// </summary>
    public void Redo()
    {
        _undoRedoGeneratedDynamicWaveformPos++;
        _SmartView.SetWaveform(_GeneratedDynamicWaveformList[_undoRedoGeneratedDynamicWaveformPos]);
    }

    /// <summary>
    /// Undo the DynamicWaveformGenerator Data and Setting Values
    /// </summary>
    public void Undo()
    {
        // Index must be above 0 before calling this, or the list indexer throws.
        _undoRedoGeneratedDynamicWaveformPos--;
        _SmartView.SetWaveform(_GeneratedDynamicWaveformList[_undoRedoGeneratedDynamicWaveformPos]);
    }

    public void Initialize()
    {
        _undoRedoGeneratedDynamicWaveformPos = 0;
        _GeneratedDynamicWaveformList.Clear();
        // The base entry is a fresh clone of the editor's current waveform.
        _GeneratedDynamicWaveformList.Add(_SmartView.CloneWaveform());
        _SmartView.Settings.Waveform.SetPrimaryEnabled(false);
        _SmartView.Settings.Waveform.SetSecondaryEnabled(false);
    }

    public void Restart()
    {
        _undoRedoGeneratedDynamicWaveformPos = 0;
        _GeneratedDynamicWaveformList.Clear();
        // Seeds with PreviousWaveform as returned, without calling CloneWaveform; when it is null
        // the list stays empty.
        if (_SmartView.PreviousWaveform != null)
        {
            _GeneratedDynamicWaveformList.Add(_SmartView.PreviousWaveform);
        }
        _SmartView.Settings.Waveform.SetPrimaryEnabled(false);
        _SmartView.Settings.Waveform.SetSecondaryEnabled(false);
    }

    /// <summary>
    /// Adding data in the list for undo and redo instance
    /// </summary>
    public void Record()
    {
        // At Index 0, every entry after the base snapshot is dropped so the new edit replaces the
        // redo branch. At other indices, entries after Index are dropped as well, so the new
        // snapshot follows the current one.
        if (_undoRedoGeneratedDynamicWaveformPos == 0)
        {
            if (_GeneratedDynamicWaveformList.Count > 0)
            {
                for (int i = _GeneratedDynamicWaveformList.Count - 1; i > 0; i--)
                {
                    _GeneratedDynamicWaveformList.RemoveAt(i);
                    _SmartView.Settings.Waveform.SetSecondaryEnabled(false);
                }
            }
            _GeneratedDynamicWaveformList.Add(_SmartView.CloneWaveform());
        }
        else
        {
            for (int i = _GeneratedDynamicWaveformList.Count - 1; i > _undoRedoGeneratedDynamicWaveformPos; i--)
            {
                _GeneratedDynamicWaveformList.RemoveAt(i);
                _SmartView.Settings.Waveform.SetSecondaryEnabled(false);
            }
            _GeneratedDynamicWaveformList.Add(_SmartView.CloneWaveform());
        }
        // Example: list [A, B, C] at Index 1 drops C, appends the new D and moves Index to 2, so D
        // is the last entry.
        _undoRedoGeneratedDynamicWaveformPos++;

        if (_SmartView.Settings != null && _SmartView.Settings.Waveform != null)
        {
            // Only the primary state is turned on here; any trimming above has turned the
            // secondary state off.
            _SmartView.Settings.Waveform.SetPrimaryEnabled(true);
        }
    }
}
