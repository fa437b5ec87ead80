/*
 * Keeps a fixed-capacity list of buffer elements that grows by appending until it holds
 * m_maxElements entries, then overwrites slots in place at a write index that advances modulo the
 * capacity. A separate read index picks the element on display, and the indexer, Goto and
 * DisplayIndex translate between positions counted from the oldest element and physical slots
 * using m_iWrite, m_bFull and m_bWrapOccurred. Most reads and writes of the list and indices are
 * guarded by m_lockObject, while cancellation takes m_cancelLockObject. Moving the read index
 * raises DisplayChanged and the automation callback. The nested ElementWriter reads the element at
 * the owner's read index and reports progress through the owner's m_progressChanged callback.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Funcitonality for a buffer of measurements where a new measurement overwrites the oldest one when the buffer is full.
/// </summary>
/// <remarks>
/// Knows about the next element to be written with
/// a new measurement and about the measurement being currently displayed.
/// The number of elements is always fixed. The job of the client is to remember the id's of the
/// elements.
/// </remarks>
sealed partial class CircularBuffer : AcquisitionContext, IDisposable
{
	#region Fields

	private List<BufferElement> m_elements;
	private int m_iRead;
	private int m_iWrite;
	private readonly CaptureWindow2 m_psInterface;
	private int m_pendingOperations;
	private int m_maxElements;
	private bool m_suppressAutomationNotify;
	private ITypeNamed m_elementFactory;
	private bool m_bFull;
	private ElementWriter m_newMeasurement;
	private bool m_cancelled;
	private int m_counter;
	private int m_progElementIndex;
	private readonly DataSource m_filterManager;
	private readonly DataPool m_dataPool;
	private bool m_bShowingProgressBar;
	private Action<bool> m_writeFinished;
	private Action<float> m_progressChanged;
	private Action<bool, bool> m_automationCompleted;
	private Action<bool> m_statusChanged;
	private readonly object m_lockObject;
	private readonly object m_cancelLockObject;
	private bool m_bWrapOccurred;

	#endregion

	#region Notifications

	/// <summary>
	/// Asks the active writer to stop; if no write is running, nothing happens.
	/// </summary>
	private void CancelMeasurement()
	{
		if (m_newMeasurement != null)
		{
			m_newMeasurement.Abort();
		}
	}

	private void RefreshAllElements()
	{
		lock (m_lockObject)
		{
			// Holds the list lock for the whole pass, so the list cannot be replaced by
			// SetMaxElements or written by ReplaceElement during the loop.
			foreach (BufferElement element in m_elements)
			{
				element.lgm();
			}
		}
	}

	private void PossiblyPerformExtraAction()
	{
		// Raises DisplayChanged when it has subscribers, then sends an automation completion with
		// both flags false, which NotifyAutomationCompleted drops while suppression is set.
		if (DisplayChanged != null)
		{
			DisplayChanged();
		}
		NotifyAutomationCompleted(false, false);
	}

	private void WriteFinished(bool success)
	{
		// The writer reference is cleared before the callback runs, so Cancel called from the
		// handler takes the no-writer path; the progress callback is cleared only when a finish
		// handler exists.
		m_newMeasurement = null;
		if (m_writeFinished != null)
		{
			m_writeFinished(success);
			m_progressChanged = null;
		}
	}

	private void NotifyProgressComplete()
	{
		if (m_progressChanged != null)
		{
			m_progressChanged(1f);
		}
	}

	private void NotifyAutomationCompleted(bool first, bool second)
	{
		if (m_automationCompleted != null && !m_suppressAutomationNotify)
		{
			m_automationCompleted(first, second);
		}
	}

	private void NotifyDataMonitorsEmpty()
	{
		if (BufferEmptied != null)
		{
			BufferEmptied();
		}
	}

	private void NotifyBufferReset()
	{
		if (BufferResetOccurred != null)
		{
			BufferResetOccurred();
		}
	}

	private void NotifyStatusChanged(bool value)
	{
		if (m_statusChanged != null)
		{
			m_statusChanged(value);
		}
	}

	#endregion

	#region Element access

	/// <summary>
	/// Returns early when the capacity is unchanged, so nothing is reset. Otherwise all elements
	/// are dropped and writing restarts at slot 0; for example, going from 10 to 20 leaves an empty
	/// list and m_iWrite 0 before Reset runs with the caller's notify flag.
	/// </summary>
	public void SetMaxElements(int maxElements, bool reset)
	{
		if (m_maxElements == maxElements)
		{
			return;
		}
		m_maxElements = maxElements;

		lock (m_lockObject)
		{
			m_elements = new List<BufferElement>(maxElements);
			m_iWrite = 0;
			m_bWrapOccurred = false;
		}
		Reset(reset);
	}


	/// <summary>
	/// Gets an enumarable of all the elements.
	/// </summary>
	/// <value>The elements.</value>
	public IEnumerable Elements
	{
		get
		{
			// Enumerates from the slot after the write index, wrapping to 0, for NumElements
			// items. With 5 stored elements and m_iWrite 2, the order is 3, 4, 0, 1, 2. An empty
			// or null list yields nothing.
			int index = m_iWrite + 1;
			lock (m_lockObject)
			{
				if (m_elements == null || m_elements.Count <= 0)
				{
					yield break;
				}
				if (index >= m_elements.Count)
				{
					index = 0;
				}
			}
			lock (m_lockObject)
			{
				for (int count = 0; count < NumElements; index++, count++)
				{
					if (index >= m_elements.Count)
					{
						index = 0;
					}
					if (m_elements.Count == 0)
					{
						yield break;
					}
					BufferElement element = m_elements[index];
					// The lock is released around each yield so the caller's loop body does not
					// run while holding the buffer lock. The finally block reacquires it so the
					// enclosing lock statement exits in balance, and the Count check above stops
					// the loop if the list was emptied in between.
					Monitor.Exit(m_lockObject);
					try
					{
						yield return element;
					}
					finally
					{
						Monitor.Enter(m_lockObject);
					}
				}
			}
		}
	}

	public uint ElementCount
	{
	    get
	    {
	        uint uiElementCount;

	        lock (m_lockObject)
			{
			    // Counts the stored slots, which is below the capacity until the buffer first
			    // fills.
			    uiElementCount = (uint)m_elements.Count;
			}
	        return uiElementCount;
	    }
	}

	public bool FilterEnabled
	{
		get
		{
			// True only when a filter manager exists and both a() and lur() return true.
			return (m_filterManager != null && m_filterManager.a() && m_filterManager.lur());
		}
	}

	public int FilterExtraSamples
	{
		get
		{
			// Reports the manager's extra samples only when a() returns true; otherwise 0.
			return (m_filterManager != null && m_filterManager.a()) ? m_filterManager.ExtraSamples : 0;
		}
	}

	/// <summary>
	/// Gets the element a specific index.
	/// </summary>
	/// <value>The <see cref="BufferElement" /> instance.</value>
	public BufferElement this[int index]
	{
		get
		{
			BufferElement measurement;

			lock (m_lockObject)
			{
				// An empty list or an out-of-range index returns a new placeholder instead of
				// throwing. When full and wrapped, logical index 0 maps to the slot after
				// m_iWrite: with 4 slots and m_iWrite 1, index 0 reads slot 2 and index 3 reads
				// slot (1+1+3)%4 = 1.
				if (m_elements.Count > 0 && index < m_elements.Count && index >= 0)
				{
				    if (m_bFull && m_bWrapOccurred)
					{
						measurement = m_elements[(m_iWrite + 1 + index) % m_elements.Count];
					}
					else
					{
						measurement = m_elements[index];
					}
				}
				else
				{
				    measurement = new NullDataCacheAdapter(m_psInterface.a().Device, m_psInterface);
                }
			}
			 return measurement;
		}
	}

	/// <summary>
	/// Attempts to find an element with the given id.
	/// </summary>
	/// <param name="elementId">The id to look for.</param>
	/// <returns>The associated measurement or null if the id cannot be found</returns>
	public BufferElement GetElement(uint elementId)
	{
		BufferElement element = null;

		lock (m_lockObject)
		{
			// Linear scan by id; reaching a null entry ends the search with null, so ids stored
			// after it are not found.
			foreach (BufferElement el in m_elements)
			{
				if (el == null)
				{
					element = null;
					break;
				}
				if (el.GetId() == elementId)
				{
					element = el;
					break;
				}
				element = null;
			}
		}
		return element;
	}

	public void Reset(bool notify)
	{
		// The full flag is cleared on every call, but cancellation and notifications run only
		// while no operations are pending.
		m_bFull = false;

		if (m_pendingOperations == 0)
		{
			Cancel();

			bool isEmpty = IsEmpty();
			if (isEmpty)
			{
				// Listeners hear that the buffer is empty only when IsEmpty() reports empty and
				// notify is set; the reset notification itself needs only notify.
				if (notify)
				{
					NotifyDataMonitorsEmpty();
					NotifyAutomationCompleted(false, false);
				}
			}
			if (notify)
			{
				NotifyBufferReset();
			}
		}
	}

	public void UpdateProgressiveElement(CaptureData data)
	{
		// An index of -1 means there is no progressive element. Otherwise the slot is read under
		// the lock, but the data is loaded outside it, and elements that are not a
		// DataCacheAdapter are ignored.
		if (m_progElementIndex == -1)
		{
			return;
		}

		DataCacheAdapter jx;
		lock (m_lockObject)
		{
			jx = m_elements[m_progElementIndex] as DataCacheAdapter;
		}

		if (jx != null)
		{
			jx.LoadData(data);
			NotifyAutomationCompleted(false, false);
		}
	}


	#endregion


	#region Public methods

	public bool Cancel()
	{
		bool b;
		// Returns true only when a writer was active and was told to abort. When a progress bar is
		// showing, listeners get OnDataCancelled; otherwise pending device data requests are
		// cancelled if the device can be reached.
		if (m_newMeasurement != null)
		{
			lock (m_cancelLockObject)
			{
				m_cancelled = true;
				CancelMeasurement();
				b = true;
			}
		}
		else
		{
			if (m_bShowingProgressBar)
			{
				lock (m_cancelLockObject)
				{
					m_cancelled = true;
					if (OnDataCancelled != null)
					{
						OnDataCancelled();
					}
					IsEmpty();
				}
			}
			else
			{
                if (m_psInterface != null && m_psInterface.a() != null && m_psInterface.a().Device != null)
                {
                    m_psInterface.a().Device.CancelDataRequests();
                }  
			}

			b = false;
		}
		return b;
	}

	#endregion

	#region Public properties

	public int WriteIndex
	{
		get
		{
			// The slot the next write will fill, in the range 0 to m_maxElements - 1.
			return m_iWrite;
		}
	}

	public BufferElement CurrentElement
	{
		get
		{
			BufferElement measurement;

			lock (m_lockObject)
			{
                // Returns the element at the read index, or a new placeholder when the list is
                // empty or the index is out of range.
                if (m_elements.Count > 0 && m_iRead < m_elements.Count && m_iRead >= 0)
				{
					measurement = m_elements[m_iRead];
				}
				else
				{
				    measurement = new NullDataCacheAdapter(m_psInterface.a().Device, m_psInterface);
                }
			}
			return measurement;
		}
	}

	public void Seek(BufferPosition seekType)
	{
		// Moves the read position first, so listeners notified afterwards see the new element.
		SeekByType(seekType);

		PossiblyPerformExtraAction();
	}

	public void Goto(int index)
	{
		lock (m_lockObject)
		{
			// Maps a logical index to a slot. Before a wrap the slot is index modulo the count.
			// After a wrap, counting starts past the write index, and landing on the write slot
			// moves one further: with 5 slots, m_iWrite 2, full, index 1 gives (2+1+1)%5 = 4. An
			// empty list throws DivideByZeroException from the modulo.
			m_iRead = (m_iWrite + ((m_bFull) ? 1 : 0) + index) % m_elements.Count;
			if (!m_bWrapOccurred)
			{
				m_iRead = index % m_elements.Count;
			}
			if (m_iRead == m_iWrite && m_bWrapOccurred)
			{
				m_iRead++;
				if (m_iRead >= m_elements.Count)
				{
					m_iRead = 0;
				}
			}
		}

		PossiblyPerformExtraAction();
	}


	public int NumElements
	{
		get
		{
			int numElements;
			lock (m_lockObject)
			{
				// After a wrap, one slot is left out of the count. With capacity 10 and 10 stored
				// elements this gives 9 when wrapped and 10 otherwise, never more than the stored
				// count.
				int iMax = (m_maxElements - 1);
				if (!m_bWrapOccurred)
				{
					iMax = m_maxElements;
				}
				numElements = Math.Min(m_elements.Count, iMax);
			}
			return numElements;
		}
	}

	public int DisplayIndex
	{
		get
		{
			int iIndexToDisplay;

			lock (m_lockObject)
			{
				//m_iWrite is next write element. When wrap around occur m_iWrite is to the right of oldest element. 
				if (!m_bFull || !m_bWrapOccurred)
				{
					// The raw slot is already the logical position until the buffer is both full
					// and wrapped.
					iIndexToDisplay = m_iRead;
				}
				else if (m_iRead < m_iWrite)
				{
					// With 5 slots and m_iWrite 2, slot 0 is logical position 0+5-2-1 = 2.
					iIndexToDisplay = m_iRead + m_elements.Count - m_iWrite - 1;
				}
				else
				{
					// With 5 slots and m_iWrite 2, slot 4 is logical position 4-2-1 = 1.
					iIndexToDisplay = m_iRead - m_iWrite - 1;
				}
			}
			return iIndexToDisplay;
		}
		set
		{
			int indexToDisplay;
			lock (m_lockObject)
			{
				// Values above the element count are clamped to the last slot; any other value is
				// stored directly as the read slot. The notification is raised while the lock is
				// held, unlike in Goto.
				indexToDisplay = (value > m_elements.Count) ? m_elements.Count - 1 : value;

				if (indexToDisplay != m_iRead)
				{
					m_iRead = indexToDisplay;
					PossiblyPerformExtraAction();
				}
			}
		}
	}

	public ITypeNamed ElementFactory
	{
		get
		{
			return m_elementFactory;
		}
		set
		{
			m_elementFactory = value;
		}
	}


	#endregion

	#region Public methods

	/// <summary>
	/// Replace the element being overwritten with a new one.
	/// </summary>
	/// <param name="measurement">The element to overwrite with.</param>
	private void ReplaceElement(BufferElement measurement)
	{
		lock (m_lockObject)
		{
			// Appends while the write index is past the end of the list and marks the buffer full
			// when the count reaches capacity. Otherwise the old occupant is disposed if it is
			// IDisposable, then replaced.
			if (WriteIndex >= m_elements.Count)
			{
				m_elements.Add(measurement);
				m_bFull = (m_elements.Count == m_maxElements);
			}
			else
			{
				var objectToDispose = m_elements[WriteIndex] as IDisposable;
				if (objectToDispose != null)
				{
					objectToDispose.Dispose();
				}
				m_elements[WriteIndex] = measurement;
			}
			m_iWrite++;
			// Wraps the index to the start: with capacity 3, writing slot 2 moves m_iWrite to 0.
			m_iWrite = m_iWrite % m_maxElements;

			NotifyBufferWrite(3);
			NotifyBufferWrite(3);
		}
	}

	/// <summary>
	/// Selects the element with the given id.
	/// </summary>
	/// <param name="id">The element to select.</param>
	public void SelectElement(uint id)
	{
		bool changed = false;
		lock (m_lockObject)
		{
			// Selects the first element whose id matches; if no element matches, the read index is
			// left unchanged.
			for (int i = 0; i < m_elements.Count; i++)
			{
				if (m_elements[i].GetId() == id)
				{
					changed = m_iRead != i;
					m_iRead = i;
					break;
				}
			}
		}
		// Notifies only when the read index actually moved, and only after the lock has been
		// released.
		if (changed)
		{
			PossiblyPerformExtraAction();
		}
	}

	public bool HasElement(uint id)
	{
		bool isActive = false;
		lock (m_lockObject)
		{
			// Linear scan; reports true on the first id match.
			foreach (BufferElement element in m_elements)
			{
				if (element.GetId() == id)
				{
					isActive = true;
					break;
				}
			}
		}
		return isActive;
	}

	#endregion

	#region Element writer

	private partial class ElementWriter
	{
		/// <summary>
		/// The writer reads and writes its owner's private fields directly, including the read
		/// index and the element list.
		/// </summary>
		private readonly CircularBuffer m_owner;
		private int m_currentFile;
		private int m_elementLength;
		private uint m_processed;
		private BufferElement m_element;
		private ElementReader m_reader;
		private int m_startIndex;
		private bool m_aborted;
		private uint m_total;
		private readonly int m_numFiles;
		private readonly object m_lockObject;

		public ElementWriter(CircularBuffer circularBuffer, SavePreference savePreference, int numFiles)
		{
			m_lockObject = new object();
			m_owner = circularBuffer;
			m_savePreference = savePreference;
			m_numFiles = numFiles;
		}

		/// <summary>
		/// Uses the writer's own lock rather than the owner's while it moves the owner's read index
		/// back to m_startIndex.
		/// </summary>
		public void Abort()
		{
			lock (m_lockObject)
			{
				m_aborted = true;
				m_owner.m_iRead = m_startIndex;
			}
		}

		/// <summary>
		/// Takes the element at the owner's read index under the owner's lock, hands it and its id
		/// to m_reader, records its size, resets the processed count to 0, then starts processing.
		/// </summary>
		private void BeginElement()
		{
			lock (m_owner.m_lockObject)
			{
				m_element = m_owner.m_elements[m_owner.m_iRead];
			}
			m_reader.a(m_element, m_element.GetId());
			m_elementLength = m_element.GetSize();
			m_processed = 0;
			ProcessElement();
		}

		/// <summary>
		/// Reports progress as a fraction of the element size: 500 of 2000 processed gives 0.25.
		/// </summary>
		private void ReportProgress(uint processed)
		{
			if (m_owner.m_progressChanged != null)
			{
				m_owner.m_progressChanged((float)processed / m_element.GetSize());
			}
		}
	}

	#endregion
}
