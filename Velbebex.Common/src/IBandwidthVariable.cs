/// <summary>
/// The BANDWIDTH variable: gives the frequency range that freq() results lie in.
/// </summary>
public interface IBandwidthVariable : Variable
{
	Range<float> BandwidthRange { get; }
}
