using System.Collections.Generic;

/// <summary>
/// One entry of the measurement store: the latest values of the measurements stored in it, per key
/// (the measurement's scope), at most limit values each.
/// </summary>
internal class MeasurementModBase
{
	private readonly Dictionary<int, MeasurementPackets> packets = new Dictionary<int, MeasurementPackets>();
	private int limit;

	public MeasurementModBase(int limit)
	{
		this.limit = limit;
	}

	/// <summary>
	/// Stores a value under the key; duration, min and max (the span measured and the statistics'
	/// range so far) are not kept.
	/// </summary>
	public void Add(int key, float value, float duration, float min, float max)
	{
		lock (packets)
		{
			if (!packets.TryGetValue(key, out MeasurementPackets packet))
				packets.Add(key, packet = new MeasurementPackets());
			packet.Add(value, limit);
		}
	}

	public void SetLimit(int limit)
	{
		this.limit = limit;
	}

	/// <summary>Takes a new limit and trims every key's values to it.</summary>
	public void UpdateFFT(int length)
	{
		SetLimit(length);
		EvaluateBuffer();
	}

	/// <summary>Trims every key's values to the limit.</summary>
	public void EvaluateBuffer()
	{
		lock (packets)
			foreach (MeasurementPackets packet in packets.Values)
				packet.Trim(limit);
	}

	/// <summary>Empties every key's values, keeping the keys.</summary>
	public void ForceFFTCalculation()
	{
		lock (packets)
			foreach (MeasurementPackets packet in packets.Values)
				packet.ClearAllFiles();
	}

	public void Clear()
	{
		lock (packets)
			packets.Clear();
	}

	/// <summary>The key's values, null when none were stored under it.</summary>
	public float[] GetValues(int key)
	{
		MeasurementPackets packet = GetPacket(key);
		return packet == null ? null : packet.ToArray();
	}

	public int GetPacketPosition(int key)
	{
		MeasurementPackets packet = GetPacket(key);
		return packet == null ? 0 : packet.Count;
	}

	public MeasurementPackets GetPacket(int key)
	{
		lock (packets)
		{
			packets.TryGetValue(key, out MeasurementPackets packet);
			return packet;
		}
	}
}
