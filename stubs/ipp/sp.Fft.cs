// Stands in for the native Intel IPP shim's real FFT (ippsFFT*_R_*): a managed radix-2 FFT
// writing IPP's CCS format (N/2+1 complex bins: Re0, Im0, Re1, Im1 ... ) with the
// IPP_FFT_* normalisation flags, and the complex magnitude/phase that read it.
using System;
using System.Runtime.InteropServices;

namespace ipp
{
	public static unsafe partial class sp
	{
		const int DivFwdByN = 1, DivInvByN = 2, DivBySqrtN = 4, NoDivByAny = 8;

		static IppStatus InitSpec(int order, int flag, out int* spec)
		{
			spec = null;
			if (order < 0 || order > 27) return IppStatus.ippStsFftOrderErr;
			if (flag != DivFwdByN && flag != DivInvByN && flag != DivBySqrtN && flag != NoDivByAny) return IppStatus.ippStsFftFlagErr;
			spec = (int*)Marshal.AllocHGlobal(2 * sizeof(int));
			spec[0] = order;
			spec[1] = flag;
			return Ok;
		}

		static IppStatus FreeSpec(void* spec)
		{
			if (spec == null) return IppStatus.ippStsNullPtrErr;
			Marshal.FreeHGlobal((IntPtr)spec);
			return Ok;
		}

		/// <summary>In-place forward complex FFT, exp(-2πikn/N), of a power-of-two length; scaled per the IPP_FFT_* flag.</summary>
		static void Forward(double[] re, double[] im, int flag)
		{
			int n = re.Length;
			for (int i = 1, j = 0; i < n; i++)
			{
				int b = n >> 1;
				for (; (j & b) != 0; b >>= 1) j ^= b;
				j |= b;
				if (i < j)
				{
					double t = re[i]; re[i] = re[j]; re[j] = t;
					t = im[i]; im[i] = im[j]; im[j] = t;
				}
			}
			var wr = new double[n / 2];
			var wi = new double[n / 2];
			for (int k = 0; k < n / 2; k++)
			{
				wr[k] = Math.Cos(2 * Math.PI * k / n);
				wi[k] = -Math.Sin(2 * Math.PI * k / n);
			}
			for (int len = 2; len <= n; len <<= 1)
				for (int i = 0, half = len / 2, step = n / len; i < n; i += len)
					for (int k = 0; k < half; k++)
					{
						int p = i + k, q = p + half;
						double xr = re[q] * wr[k * step] - im[q] * wi[k * step], xi = re[q] * wi[k * step] + im[q] * wr[k * step];
						re[q] = re[p] - xr; im[q] = im[p] - xi;
						re[p] += xr; im[p] += xi;
					}
			double scale = flag == DivFwdByN ? 1.0 / n : flag == DivBySqrtN ? 1 / Math.Sqrt(n) : 1;
			for (int i = 0; i < n; i++)
			{
				re[i] *= scale;
				im[i] *= scale;
			}
		}

		public static IppStatus Velbebex_ippsFFTInitAlloc_R_32f(IppsFFTSpec_R_32f** ppFFTSpec, int order, int flag, IppHintAlgorithm hint)
		{
			if (ppFFTSpec == null) return IppStatus.ippStsNullPtrErr;
			var st = InitSpec(order, flag, out int* spec);
			*ppFFTSpec = (IppsFFTSpec_R_32f*)spec;
			return st;
		}

		public static IppStatus Velbebex_ippsFFTFree_R_32f(IppsFFTSpec_R_32f* pFFTSpec) => FreeSpec(pFFTSpec);

		public static IppStatus Velbebex_ippsFFTFwd_RToCCS_32f(float* pSrc, float* pDst, IppsFFTSpec_R_32f* pFFTSpec, byte* pBuffer)
		{
			if (pSrc == null || pDst == null || pFFTSpec == null) return IppStatus.ippStsNullPtrErr;
			int n = 1 << pFFTSpec->order;
			var re = new double[n];
			var im = new double[n];
			for (int i = 0; i < n; i++) re[i] = pSrc[i];
			Forward(re, im, pFFTSpec->flag);
			for (int k = 0; k <= n / 2; k++)
			{
				pDst[2 * k] = (float)re[k];
				pDst[2 * k + 1] = (float)im[k];
			}
			return Ok;
		}

		public static IppStatus Velbebex_ippsFFTInitAlloc_R_16s(IppsFFTSpec_R_16s** ppFFTSpec, int order, int flag, IppHintAlgorithm hint)
		{
			if (ppFFTSpec == null) return IppStatus.ippStsNullPtrErr;
			var st = InitSpec(order, flag, out int* spec);
			*ppFFTSpec = (IppsFFTSpec_R_16s*)spec;
			return st;
		}

		public static IppStatus Velbebex_ippsFFTFree_R_16s(IppsFFTSpec_R_16s* pFFTSpec) => FreeSpec(pFFTSpec);

		public static IppStatus Velbebex_ippsFFTFwd_RToCCS_16s_Sfs(short* pSrc, short* pDst, IppsFFTSpec_R_16s* pFFTSpec, int scaleFactor, byte* pBuffer)
		{
			if (pSrc == null || pDst == null || pFFTSpec == null) return IppStatus.ippStsNullPtrErr;
			int n = 1 << pFFTSpec->order;
			var re = new double[n];
			var im = new double[n];
			for (int i = 0; i < n; i++) re[i] = pSrc[i];
			Forward(re, im, pFFTSpec->flag);
			for (int k = 0; k <= n / 2; k++)
			{
				pDst[2 * k] = Sfs(re[k], scaleFactor);
				pDst[2 * k + 1] = Sfs(im[k], scaleFactor);
			}
			return Ok;
		}

		public static IppStatus Velbebex_ippsMagnitude_16sc_Sfs(Ipp16sc[] pSrc, short* pDst, int len, int scaleFactor)
		{
			fixed (Ipp16sc* s = pSrc)
			{
				var st = Arg(len, s, pDst);
				if (st != Ok) return st;
				for (int i = 0; i < len; i++) pDst[i] = Sfs(Math.Sqrt((double)s[i].re * s[i].re + (double)s[i].im * s[i].im), scaleFactor);
				return Ok;
			}
		}

		public static IppStatus Velbebex_ippsMagnitude_32fc(Ipp32fc[] pSrc, float* pDst, int len)
		{
			fixed (Ipp32fc* s = pSrc)
			{
				var st = Arg(len, s, pDst);
				if (st != Ok) return st;
				for (int i = 0; i < len; i++) pDst[i] = (float)Math.Sqrt((double)s[i].re * s[i].re + (double)s[i].im * s[i].im);
				return Ok;
			}
		}

		public static IppStatus Velbebex_ippsPhase_32fc(Ipp32fc[] pSrc, float* pDst, int len)
		{
			fixed (Ipp32fc* s = pSrc)
			{
				var st = Arg(len, s, pDst);
				if (st != Ok) return st;
				for (int i = 0; i < len; i++) pDst[i] = (float)Math.Atan2(s[i].im, s[i].re);
				return Ok;
			}
		}
	}
}
