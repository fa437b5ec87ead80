using System;
using System.Collections.Generic;

sealed partial class CircularBuffer
{
	public event Action DisplayChanged;
	public event Action BufferEmptied;
	public event Action BufferResetOccurred;
	public event Action OnDataCancelled;
	public event Action<int> BufferWritten;

	/// <summary>
	/// An empty ring of maxElements slots for the captures of one window.
	/// </summary>
	public CircularBuffer(CaptureWindow2 psInterface, DataSource filterManager, DataPool dataPool, int maxElements)
	{
		m_psInterface = psInterface;
		m_filterManager = filterManager;
		m_dataPool = dataPool;
		m_lockObject = new object();
		m_cancelLockObject = new object();
		m_progElementIndex = -1;
		m_maxElements = maxElements;
		m_elements = new List<BufferElement>(maxElements);
	}

	/// <summary>
	/// Writes a new capture over the oldest one once the ring is full and shows it.
	/// </summary>
	public void AddElement(BufferElement element)
	{
		lock (m_lockObject)
		{
			if (m_iWrite < m_elements.Count)
			{
				m_bWrapOccurred = true;
			}
			m_iRead = m_iWrite;
			ReplaceElement(element);
		}
		PossiblyPerformExtraAction();
	}

	private void NotifyBufferWrite(int kind)
	{
		if (BufferWritten != null)
		{
			BufferWritten(kind);
		}
	}

	/// <summary>
	/// An empty ring starts again from its first slot.
	/// </summary>
	private bool IsEmpty()
	{
		lock (m_lockObject)
		{
			if (m_elements.Count > 0)
			{
				return false;
			}
			m_iRead = 0;
			m_iWrite = 0;
			m_bWrapOccurred = false;
			return true;
		}
	}

	private void SeekByType(BufferPosition seekType)
	{
		lock (m_lockObject)
		{
			int count = NumElements;
			if (count == 0)
			{
				return;
			}
			int index = DisplayIndex;
			switch (seekType)
			{
				case BufferPosition.First:
					index = 0;
					break;
				case BufferPosition.Previous:
					index = Math.Max(index - 1, 0);
					break;
				case BufferPosition.Next:
					index = Math.Min(index + 1, count - 1);
					break;
				case BufferPosition.Last:
					index = count - 1;
					break;
			}
			m_iRead = (m_bFull && m_bWrapOccurred) ? (m_iWrite + 1 + index) % m_elements.Count : index;
		}
	}

	public void Dispose()
	{
		Cancel();
		lock (m_lockObject)
		{
			foreach (BufferElement element in m_elements)
			{
				element.Dispose();
			}
			m_elements.Clear();
		}
	}

	private partial class ElementWriter
	{
		private readonly SavePreference m_savePreference;

		/// <summary>
		/// Reads the element's samples through the reader; the writer is done when they are read
		/// or the write was aborted.
		/// </summary>
		private void ProcessElement()
		{
			m_processed = m_reader.Read(m_element);
			ReportProgress(m_processed);
			lock (m_lockObject)
			{
				m_owner.WriteFinished(!m_aborted);
			}
		}
	}
}
