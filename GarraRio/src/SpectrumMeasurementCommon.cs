using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// Base of the measurements read from a spectrum (RMS amplitude per frequency bin): the derived
/// class sets its name, id and scopes, then calls MeasurementInit.
/// </summary>
internal abstract class SpectrumMeasurementCommon : MeasurementBase
{
	protected string m_szuiName;
	protected Guid m_szMeasurementName;
	protected MeasurementScope m_Scope;
	private string friendlyName;

	protected void MeasurementInit()
	{
		friendlyName = AppConfig.GetString(GetMeasurementName);
	}

	public virtual string GetMeasurementName
	{
		get { return m_szuiName; }
	}

	public virtual bool RequiresHarmonicOptions
	{
		get { return false; }
	}

	public string Name { get { return GetMeasurementName; } }

	public string FriendlyName { get { return friendlyName; } }

	public Guid Guid { get { return m_szMeasurementName; } }

	public MeasurementScope AvailableMeasurementScopes { get { return m_Scope; } }

	public bool RequireCompleteCycles { get { return false; } }

	public bool ThresholdApplicable { get { return false; } }

	public bool LowpassApplicable { get { return false; } }

	public Type[] GetDependances { get { return null; } }

	public MeasurementKind MeasurementType { get { return MeasurementKind.Numeric; } }

	public override int GetHashCode()
	{
		return GetMeasurementName.GetHashCode();
	}

	/// <summary>
	/// The value of this measurement on a spectrum. The bins falling from bin 0 are taken as DC and
	/// left out; each tone's power is summed over harmonicArea bins either side of its peak, and a
	/// harmonic whose bins would meet the fundamental's is not told from it and left out.
	/// Marker bins are -1 when there is no marker. Ratios are in dB, THD% in percent, the total
	/// power in V² (the sum of the squared RMS bins over the window's noise bandwidth in bins).
	/// </summary>
	public double Calculate(MeasurementScope scope, float[] spectrum, double binWidth, int harmonicLevel, int harmonicArea, int marker1Bin, int marker2Bin, double noiseBandwidth = 1)
	{
		int first = 0;
		while (first + 1 < spectrum.Length && spectrum[first + 1] < spectrum[first])
			first++;
		if (GetMeasurementName == "MeasurementAverageAmplitude" || GetMeasurementName == "MeasurementTotalPower")
		{
			MeasurementCalculator.GetSpan(scope, spectrum.Length, marker1Bin, marker2Bin, -1, out int from, out int to);
			from = Math.Max(from, first);
			double sum = 0, power = 0;
			for (int i = from; i <= to; i++)
			{
				sum += spectrum[i];
				power += (double)spectrum[i] * spectrum[i];
			}
			return GetMeasurementName == "MeasurementTotalPower" ? power / noiseBandwidth : sum / (to - from + 1);
		}
		int fundamental = Peak(spectrum, first, -1, 0);
		if (scope == MeasurementScope.PeakNearestMarker1 && marker1Bin >= 0)
			fundamental = Climb(spectrum, marker1Bin);
		else if (scope == MeasurementScope.PeakNearestMarker2 && marker2Bin >= 0)
			fundamental = Climb(spectrum, marker2Bin);

		switch (GetMeasurementName)
		{
			case "MeasurementSpectrumFrequency":
				return Centre(spectrum, fundamental, harmonicArea) * binWidth;
			case "MeasurementSpectrumAmplitude":
				return spectrum[fundamental];
			case "MeasurementSFDR":
				int spur = Peak(spectrum, first, fundamental, harmonicArea);
				return 20 * Math.Log10(spectrum[fundamental] / spectrum[spur]);
			case "MeasurementIMD":
				int second = Peak(spectrum, first, fundamental, harmonicArea);
				if (scope == MeasurementScope.AtMarkers1and2 && marker1Bin >= 0 && marker2Bin >= 0)
				{
					fundamental = Climb(spectrum, marker1Bin);
					second = Climb(spectrum, marker2Bin);
				}
				double products = 0;
				foreach (int bin in new[] { 2 * fundamental - second, 2 * second - fundamental, Math.Abs(second - fundamental), fundamental + second })
					if (bin >= first && bin < spectrum.Length)
						products += Power(spectrum, Climb(spectrum, bin, harmonicArea), harmonicArea);
				return 10 * Math.Log10(products / (Power(spectrum, fundamental, harmonicArea) + Power(spectrum, second, harmonicArea)));
		}

		double signal = Power(spectrum, fundamental, harmonicArea);
		double harmonics = 0;
		for (int n = 2; n <= harmonicLevel && n * fundamental < spectrum.Length; n++)
		{
			int harmonic = Climb(spectrum, n * fundamental, harmonicArea);
			if (Math.Abs(harmonic - fundamental) > 2 * harmonicArea)
				harmonics += Power(spectrum, harmonic, harmonicArea);
		}
		double noise = -signal - harmonics;
		for (int i = first; i < spectrum.Length; i++)
			noise += (double)spectrum[i] * spectrum[i];
		noise = Math.Max(noise, 0);

		switch (GetMeasurementName)
		{
			case "MeasurementTHD":
				return 10 * Math.Log10(harmonics / signal);
			case "MeasurementTHDPercent":
				return 100 * Math.Sqrt(harmonics / signal);
			case "MeasurementTHDN":
				return 10 * Math.Log10((harmonics + noise) / signal);
			case "MeasurementSINAD":
				return 10 * Math.Log10(signal / (harmonics + noise));
			case "MeasurementSNR":
				return 10 * Math.Log10(signal / noise);
		}
		return double.NaN;
	}

	/// <summary>
	/// The largest bin from first on, leaving out the bins within area of exclude.
	/// </summary>
	private static int Peak(float[] spectrum, int first, int exclude, int area)
	{
		int peak = -1;
		for (int i = first; i < spectrum.Length; i++)
			if ((exclude < 0 || Math.Abs(i - exclude) > area) && (peak < 0 || spectrum[i] > spectrum[peak]))
				peak = i;
		return peak;
	}

	/// <summary>
	/// The peak reached by climbing uphill from a bin, at most limit bins away.
	/// </summary>
	private static int Climb(float[] spectrum, int bin, int limit = int.MaxValue)
	{
		int start = bin = Math.Max(0, Math.Min(bin, spectrum.Length - 1));
		while (Math.Abs(bin - start) < limit)
		{
			if (bin + 1 < spectrum.Length && spectrum[bin + 1] > spectrum[bin])
				bin++;
			else if (bin > 0 && spectrum[bin - 1] > spectrum[bin])
				bin--;
			else
				break;
		}
		return bin;
	}

	/// <summary>
	/// The bin, between bins, at the centre of the power within area of a peak.
	/// </summary>
	private static double Centre(float[] spectrum, int peak, int area)
	{
		double power = 0, moment = 0;
		for (int i = Math.Max(peak - area, 0); i <= Math.Min(peak + area, spectrum.Length - 1); i++)
		{
			power += (double)spectrum[i] * spectrum[i];
			moment += i * (double)spectrum[i] * spectrum[i];
		}
		return moment / power;
	}

	/// <summary>
	/// Sum of the squared bins within area of centre.
	/// </summary>
	private static double Power(float[] spectrum, int centre, int area)
	{
		double sum = 0;
		for (int i = Math.Max(centre - area, 0); i <= Math.Min(centre + area, spectrum.Length - 1); i++)
			sum += (double)spectrum[i] * spectrum[i];
		return sum;
	}
}
