/*
 * Builds FFT window weights of a given length. CreateWindow starts from all ones, applies an IPP
 * window in place or substitutes a locally computed one, and then scales the result so its mean is
 * 1. Rectangle and None leave the ones untouched. FastFourierTransform multiplies its samples by
 * these weights.
 */
namespace Velbebex.Common
{
	using System;
	using Velbebex.Common;

	internal class WindowFunctions
	{
		public static unsafe float[] CreateWindow(int length, FastFourierTransform.FFTWindow type)
		{
			float[] windowV = new float[length];
			fixed (float* windowV2 = windowV)
			{
				// The IPP windows below multiply in place, so starting from ones leaves the bare
				// window shape.
				ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsSet_32f(1f, windowV2, length));
			}

			switch (type)
			{
				case FastFourierTransform.FFTWindow.Bartlett:

					fixed (float* windowV3 = windowV)
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsWinBartlett_32f_I(windowV3, length));

					break;
				case FastFourierTransform.FFTWindow.Blackman:

					fixed (float* windowV4 = windowV)
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsWinBlackmanStd_32f_I(windowV4, length));

					break;
				case FastFourierTransform.FFTWindow.Hamming:

					fixed (float* windowV5 = windowV)
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsWinHamming_32f_I(windowV5, length));

					break;
				case FastFourierTransform.FFTWindow.Hann:

					fixed (float* windowV6 = windowV)
						ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsWinHann_32f_I(windowV6, length));

					break;
				case FastFourierTransform.FFTWindow.Gauss:

					windowV = Gauss(length);

					break;

				case FastFourierTransform.FFTWindow.Triangle:
					windowV = Triangle(length);
					break;
				case FastFourierTransform.FFTWindow.BlackmanHarris:
					windowV = BlackmanHarris(length);
					break;
				case FastFourierTransform.FFTWindow.FlatTop:
					windowV = FlatTop(length);
					break;
			}
			
			// Dividing by the mean keeps the average gain at 1; for example, a window averaging
			// 0.5 is doubled.
			NormalizeToMean(windowV);
			return windowV;
		}

		public static unsafe void NormalizeToMean(float[] windowV)
		{
			float mean;
			fixed (float* zeroM = windowV)
			{
				ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsMean_32f(zeroM, (int) windowV.Length, &mean, ipp.IppHintAlgorithm.ippAlgHintFast));
				ipp.IppSelfCheckingStatus.Check(ipp.sp.Velbebex_ippsDivC_32f_I(mean, zeroM, (int) windowV.Length));
			}
		}

		private static float[] Gauss(int length)
		{
			float[] result = new float[length];

			const float        d2 = 0.4f;
			// Integer division happens before the cast: length 9 gives 4, so the width term is 1.6
			// and the first weight is exp(-0.5·2.5²) ≈ 0.044. Lengths 1 and 2 give 0, and the
			// division then yields NaN or infinity.
			float              num2 = (float)((length - 1) / 2);
			int                i = 0 ;
			while (i < length)
			{
				double num3 = ((float)i - num2) / (d2 * num2);
				result[i] = (float)Math.Exp(-0.5 * num3 * num3);
				i++;
			}

			return result;
		}

		private static float[] Triangle(int length)
		{
			float[] num1 = new float[length];
			// Length 8 gives a peak index of 4, with weights 0 at i=0, 1 at i=4 and 0.25 at i=7;
			// length 1 makes num2 0 and divides by zero.
			int num2 = length / 2;
			for (int i = 0; i < length; i++)
			{
				num1[i] = (float) ( num2 - Math.Abs(i - num2)) / (float) num2;
			}
			return num1;
		}

		private static float[] BlackmanHarris(int length)
		{

			float[]       result = new float[length];
			double        num2 = 0.35875;
			double        num3 = 0.48829;
			double        num4 = 0.14128;
			double        num5 = 0.01168;
			// The angle step spans 0 to 2π across the window; the four terms sum to about 0.00006
			// at the ends and 1.0 at the centre.
			double        num6 = 3.1415926535897931 / (double) (length - 1);
			int           i = 0 ;
			while (i < length)
			{
				double num7 = num3 * Math.Cos(2.0 * num6 * (double)i);
				double num8 = num4 * Math.Cos(4.0 * num6 * (double)i);
				double num9 = num5 * Math.Cos(6.0 * num6 * (double)i);
				result[i] = (float)(num2 - num7 + num8 - num9);
				i++;
			}
			return result;
		}

		private static float[] FlatTop(int length)
		{
			float[] resultV = new float[length];
			const double        num2 = 1.0;
			const double        num3 = 1.93;
			const double        num4 = 1.29;
			const double        num5 = 0.388;
			const double        num6 = 0.032;
			// A five-term cosine sum that gives about 0.004 at the ends and 4.64 at the centre
			// before mean normalization.
			double              num7 = System.Math.PI / ((double)length - 1);
		 
			 for (int i = 0; i < length; i++)
			{
				double num8 = num3 *  Math.Cos(2.0 * num7 * i);
				 double num9 = num4 * Math.Cos(4.0 * num7 * i);
				 double num10 = num5 * Math.Cos(6.0 * num7 * i);
				 double num11 = num6 * Math.Cos(8.0 * num7 * i);
				resultV[i] = (float)(num2 - num8 + num9 - num10 + num11);
			}
			 return resultV;
		}



	}

}
