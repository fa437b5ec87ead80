/*
 * Computes magnitude or phase spectra of real sample blocks with IPP. ComputeSpectrum clamps,
 * windows and zero-pads a slice into a power-of-two buffer, Transform runs the real FFT and scales
 * the bins, and the results come back as frequency and spectrum arrays. The FFT spec is allocated
 * lazily, reallocated only when the transform order changes, and released by Dispose or the
 * finalizer. The window is built once from the constructor's length, and static helpers convert
 * between amplitude and decibels.
 */
namespace Velbebex.Common
{
	using System;

	public class FastFourierTransform : IDisposable
	{

		public enum FFTWindow
		{
			/// <summary>
			/// None and Rectangle share 0; CreateWindow has no case for it, so the window stays all
			/// ones.
			/// </summary>
			None = 0,
			Rectangle = 0,
			Bartlett = 1,
			Blackman = 2,
			Hamming = 3,
			Hann = 4,
			Gauss = 5,
			Triangle = 6,
			BlackmanHarris = 7,
			FlatTop = 8
		}

		public enum FFTHint
		{
			None = 0,
			Fast = 1,
			Accurate = 2
		}

		private static readonly float sqrt2over2 = (float) Math.Pow(2.0, -0.5);

		private unsafe ipp.IppsFFTSpec_R_32f* fftSpec;

		private ipp.IppHintAlgorithm hint;

		/// <summary>
		/// Order (log2 of the size) of the allocated spec, not a point count.
		/// </summary>
		private int currentFFTPointsCount;

		/// <summary>
		/// Must hold at least as many weights as the samples passed to ComputeSpectrum, since the
		/// multiply reads one weight per sample.
		/// </summary>
		private float[] windowWeights;

		public unsafe FastFourierTransform(FFTWindow windowType, int sampleLength)
		{
			fftSpec = (ipp.IppsFFTSpec_R_32f*) 0;
			hint = ipp.IppHintAlgorithm.ippAlgHintFast;
			currentFFTPointsCount = 0;
			windowWeights = WindowFunctions.CreateWindow(sampleLength, windowType);
		}

		~FastFourierTransform()
		{
			FreeResources();
		}

		public void Dispose()
		{
			FreeResources();
		}

		/// <summary>
		/// Resetting the pointer makes a second call harmless, so Dispose followed by the finalizer
		/// frees the spec only once.
		/// </summary>
		private unsafe void FreeResources()
		{
			if (fftSpec != (ipp.IppsFFTSpec_R_32f*) 0)
			{
				ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsFFTFree_R_32f(fftSpec));
			}
			fftSpec = (ipp.IppsFFTSpec_R_32f*) 0;
			windowWeights = null;
		}

		/// <summary>
		/// Computes 20·log10(v / maximumMultiplier) in place; an empty array throws when its first
		/// element is pinned.
		/// </summary>
		public static unsafe void ConvertToDecibels(float[] valuesV, float maximumMultiplier)
		{
			fixed (float* scaleV = &valuesV[0])
			{
				if (maximumMultiplier != 1.0f)
				{
					ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMulC_32f_I(1f / maximumMultiplier, scaleV, (int) valuesV.Length));
				}
				try
				{
					// Warning statuses from the logarithm are swallowed so that the final scaling
					// still runs.
					ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsLog10_32f_A21(scaleV, scaleV, (int) valuesV.Length));
				}
				catch (ipp.IppsWarningReturnCodeException)
				{
				}
				ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMulC_32f_I(20f, scaleV, (int) valuesV.Length));
			}
		}

		public static double ToDecibels(double inputVoltage, double reference)
		{
			return 20.0 * Math.Log10(inputVoltage / reference);
		}

		public static double ToDecibels(double voltage)
		{
			return ToDecibels(voltage, 1.0);
		}

		public static double FromDecibels(double decibels)
		{
			return Math.Pow(10.0, decibels / 20.0);
		}

		public FFTHint GetHint()
		{
			// The casts map by numeric value between FFTHint and the IPP hint enum.
			return (FFTHint) hint;
		}

		public void SetHint(FFTHint value)
		{
			hint = (ipp.IppHintAlgorithm) value;
		}

		/// <summary>
		/// Returns 2^(ceil(log2 length) − 1): 1000 gives 512, and 1024 also gives 512.
		/// </summary>
		public static int RoundUpToPowerOfTwo(int length)
		{
			int num1 = Log2Ceiling(length);
			return BinCount(num1);
		}

		public unsafe void ComputeSpectrum(NumberArray phase, NumberArray mag, Range<int> range, int fftSize, out NumberArray frequencies, out NumberArray spectrum, bool isPhaseDifference, UnitValue sampleInterval, Range<UnitValue> lvl)
		{
			if (mag == null || phase == null)
			{
				frequencies = null;
				spectrum = null;
				return;
			}
			// Example: range 0..999 with fftSize 1024 uses 1000 samples, order 10, a 1024-point
			// buffer and 512 output bins.
			int num1 = Math.Min(range.Max - range.Min + 1, fftSize);
			int num2 = Log2Ceiling(num1);
			// The spec is reallocated only on an order change, so repeated calls of the same size
			// reuse it.
			if (fftSpec == (ipp.IppsFFTSpec_R_32f*) 0 || num2 != currentFFTPointsCount)
			{
				currentFFTPointsCount = num2;
				if (fftSpec != (ipp.IppsFFTSpec_R_32f*) 0)
				{
					ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsFFTFree_R_32f(fftSpec));
					fftSpec = (ipp.IppsFFTSpec_R_32f*) 0;
				}
				fixed (ipp.IppsFFTSpec_R_32f** specV = &fftSpec) {
					ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsFFTInitAlloc_R_32f(specV, num2, 8, hint));
				}
			}
			int num3 = 1 << num2;
			int num4 = BinCount(num2);
			float[] resultV = new float[num4];
			float[] resultV2 = (!isPhaseDifference ? (float[]) null : new float[num4]);
			float[] inputV = new float[num3];
			// range.Min must lie inside mag's values or the pin throws.
			fixed (float* samplesV2 = &mag.GetValues[range.Min])
			{
				fixed (float* inputV2 = &inputV[0])
				{
					ipp.sp.Velbebex_ippsCopy_32f(samplesV2, inputV2, num1);
					// Samples are clamped to lvl before windowing.
					ipp.sp.Velbebex_ippsThreshold_32f_I(inputV2, num1, lvl.Max.Number, ipp.IppCmpOp.ippCmpGreater);
					ipp.sp.Velbebex_ippsThreshold_32f_I(inputV2, num1, lvl.Min.Number, ipp.IppCmpOp.ippCmpLess);
					fixed (float* windowV = windowWeights)
					{
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMul_32f_I(windowV, inputV2, num1));
					}
					// Zeros fill the buffer past the real samples; their count feeds the amplitude
					// correction in Transform.
					ipp.sp.Velbebex_ippsZero_32f(inputV2 + num1, inputV.Length - num1);
					Transform(resultV, resultV2, inputV2, num3, inputV.Length - num1);
				}
			}

			// For a phase difference, the returned spectrum is the phase in degrees; otherwise it
			// is the magnitudes in mag's unit.
			spectrum = isPhaseDifference ? new NonEquidistantArray(resultV2, EngineeringUnit.Degrees) : new NonEquidistantArray(resultV, mag.Unit);
			// Bin spacing is 1/(N·dt): 1024 points at 0.001 s give about 0.977 Hz.
			float step = (float) (1.0 / (num3 * sampleInterval.Number));
			frequencies = new EquidistantNumberArray(0.0, step, num4, EngineeringUnit.Hertz);
		}

		private unsafe void Transform(float[] resultV, float[] resultV2, float* valuesV, int fftSize, int zeroCount)
		{
			// Holds the packed complex output, fftSize/2+1 values, of which only the first
			// resultV.Length are used.
			ipp.Ipp32fc[] ippc1 = new ipp.Ipp32fc[fftSize / 2 + 1];
			fixed (ipp.Ipp32fc* ippc4 = &ippc1[0])
			{
				ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsFFTFwd_RToCCS_32f(valuesV, (float*)ippc4, fftSpec, null));
				fixed (float* resultV5 = &resultV[0])
				{
					ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMagnitude_32fc(ippc1, resultV5, (int) resultV.Length));
					// Compensates for zero padding: 1000 real samples in 1024 give 1.024. Bins
					// above DC are further scaled by √2/2 and divided by the bin count, while DC
					// is only divided by the bin count.
					float num1 = (float)fftSize / ((float) fftSize - (float) zeroCount);
					ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMulC_32f_I(num1 * sqrt2over2 / resultV.Length, resultV5 + 1, resultV.Length - 1));
					resultV[0] /= (float) resultV.Length;
				}
				if (resultV2 != null)
				{
					fixed (float* resultV6 = &resultV2[0])
					{
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsPhase_32fc(ippc1, resultV6, (int) resultV2.Length));
						// Converts radians to degrees.
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMulC_32f_I(57.29578f, resultV6, (int) resultV2.Length));
					}
					float mean;
					fixed (float* values = resultV)
					{
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMean_32f(values, (int) resultV.Length, &mean, ipp.IppHintAlgorithm.ippAlgHintFast));
					}
					for (int i = 0; i < resultV.Length; i++)
					{
						// Phases of bins whose magnitude is below the mean magnitude plus 0.1 are
						// zeroed, so only prominent bins keep a phase.
						if (resultV[i] < mean + 0.1f)
						{
							resultV2[i] = 0.0f;
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the rounded log2 when it matches within FloatComparer tolerance, otherwise the
		/// ceiling: 1024 gives 10, 1000 (9.97) gives 10, and 1025 gives 11.
		/// </summary>
		private static int Log2Ceiling(int length)
		{
			float num1 = (float) Math.Log((double) length, 2.0);
			float num2 = (float) Math.Round((double)num1);
			int num3;
			if (FloatComparer.AreEqual(num1, num2))
			{
				num3 = (int) num2;
			}
			else
			{
				num3 = (int) Math.Round(Math.Ceiling((double)num1));
			}
			return num3;
		}

		private static int BinCount(int length)
		{
			// Half of 2^order, with order 0 giving 1.
			return 1 << Math.Max(length - 1, 0) ;
		}
	}
}
