/// <summary>
/// Bundles a uint index buffer, a down-sample ratio and a channel count.
/// </summary>
internal interface IDecimationSettings
{
	IIndexBuffer<uint> Indices { get; }

	uint DownSampleRatio { get; }

	int NumChannels { get; }
}
