// Stands in for the native Intel IPP shim's signal functions (ipps*), computed in managed code
// with Intel IPP's documented semantics: argument order, in-place (_I) forms, status codes.
using System;

namespace ipp
{
	public static unsafe partial class sp
	{
		const IppStatus Ok = IppStatus.ippStsNoErr;

		static IppStatus Arg(int len, void* a, void* b)
		{
			return a == null || b == null ? IppStatus.ippStsNullPtrErr : len <= 0 ? IppStatus.ippStsSizeErr : Ok;
		}

		static IppStatus Map(float* src, float* dst, int len, Func<float, float> f, Func<float, IppStatus> warn = null)
		{
			var st = Arg(len, src, dst);
			if (st != Ok) return st;
			for (int i = 0; i < len; i++)
			{
				float x = src[i];
				if (warn != null && st == Ok) st = warn(x);
				dst[i] = f(x);
			}
			return st;
		}

		static IppStatus Map(float[] src, float[] dst, int len, Func<float, float> f, Func<float, IppStatus> warn = null)
		{
			fixed (float* s = src) fixed (float* d = dst) return Map(s, d, len, f, warn);
		}

		static IppStatus Map2(float* src1, float* src2, float* dst, int len, Func<float, float, float> f, Func<float, float, IppStatus> warn = null)
		{
			var st = Arg(len, src1, src2);
			if (st == Ok && dst == null) st = IppStatus.ippStsNullPtrErr;
			if (st != Ok) return st;
			for (int i = 0; i < len; i++)
			{
				float a = src1[i], b = src2[i];
				if (warn != null && st == Ok) st = warn(a, b);
				dst[i] = f(a, b);
			}
			return st;
		}

		static IppStatus LogWarn(float x) => x == 0 ? IppStatus.ippStsSingularity : x < 0 ? IppStatus.ippStsDomain : Ok;

		static IppStatus ArcWarn(float x) => Math.Abs(x) > 1 ? IppStatus.ippStsDomain : Ok;

		static IppStatus PowWarn(float x, float y) =>
			x < 0 && y != Math.Floor(y) ? IppStatus.ippStsDomain : x == 0 && y < 0 ? IppStatus.ippStsSingularity : Ok;

		// Sub and Div take the subtrahend/divisor first: dst = src2 - src1, src2 / src1.
		public static IppStatus Velbebex_ippsAdd_32f(float* pSrc1, float* pSrc2, float* pDst, int len) => Map2(pSrc1, pSrc2, pDst, len, (a, b) => a + b);
		public static IppStatus Velbebex_ippsSub_32f(float* pSrc1, float* pSrc2, float* pDst, int len) => Map2(pSrc1, pSrc2, pDst, len, (a, b) => b - a);
		public static IppStatus Velbebex_ippsMul_32f(float* pSrc1, float* pSrc2, float* pDst, int len) => Map2(pSrc1, pSrc2, pDst, len, (a, b) => a * b);
		public static IppStatus Velbebex_ippsDiv_32f(float* pSrc1, float* pSrc2, float* pDst, int len) =>
			Map2(pSrc1, pSrc2, pDst, len, (a, b) => b / a, (a, b) => a == 0 ? IppStatus.ippStsDivByZero : Ok);

		public static IppStatus Velbebex_ippsAdd_32f_I(float* pSrc, float* pSrcDst, int len) => Map2(pSrc, pSrcDst, pSrcDst, len, (a, b) => a + b);
		public static IppStatus Velbebex_ippsMul_32f_I(float* pSrc, float* pSrcDst, int len) => Map2(pSrc, pSrcDst, pSrcDst, len, (a, b) => a * b);
		public static IppStatus Velbebex_ippsMinEvery_32f_I(float* pSrc, float* pSrcDst, int len) => Map2(pSrc, pSrcDst, pSrcDst, len, Math.Min);
		public static IppStatus Velbebex_ippsMaxEvery_32f_I(float* pSrc, float* pSrcDst, int len) => Map2(pSrc, pSrcDst, pSrcDst, len, Math.Max);

		public static IppStatus Velbebex_ippsAddC_32f(float* pSrc, float val, float* pDst, int len) => Map(pSrc, pDst, len, x => x + val);
		public static IppStatus Velbebex_ippsSubC_32f(float* pSrc, float val, float* pDst, int len) => Map(pSrc, pDst, len, x => x - val);
		public static IppStatus Velbebex_ippsSubCRev_32f(float* pSrc, float val, float* pDst, int len) => Map(pSrc, pDst, len, x => val - x);
		public static IppStatus Velbebex_ippsMulC_32f(float* pSrc, float val, float* pDst, int len) => Map(pSrc, pDst, len, x => x * val);
		public static IppStatus Velbebex_ippsDivCRev_32f(float* pSrc, float val, float* pDst, int len) =>
			Map(pSrc, pDst, len, x => val / x, x => x == 0 ? IppStatus.ippStsDivByZero : Ok);
		public static IppStatus Velbebex_ippsMulC_32f_I(float val, float* pSrcDst, int len) => Map(pSrcDst, pSrcDst, len, x => x * val);

		public static IppStatus Velbebex_ippsDivC_32f_I(float val, float* pSrcDst, int len) =>
			val == 0 ? IppStatus.ippStsDivByZeroErr : Map(pSrcDst, pSrcDst, len, x => x / val);

		public static IppStatus Velbebex_ippsNormalize_32f(float* pSrc, float* pDst, int len, float vSub, float vDiv) =>
			vDiv == 0 ? IppStatus.ippStsDivByZeroErr : Map(pSrc, pDst, len, x => (x - vSub) / vDiv);

		public static IppStatus Velbebex_ippsThreshold_32f_I(float* pSrcDst, int len, float level, IppCmpOp relOp)
		{
			if (relOp == IppCmpOp.ippCmpLess) return Map(pSrcDst, pSrcDst, len, x => x < level ? level : x);
			if (relOp == IppCmpOp.ippCmpGreater) return Map(pSrcDst, pSrcDst, len, x => x > level ? level : x);
			return IppStatus.ippStsBadArgErr;
		}

		public static IppStatus Velbebex_ippsCopy_32f(float* pSrc, float* pDst, int len) => Map(pSrc, pDst, len, x => x);
		public static IppStatus Velbebex_ippsSet_32f(float val, float* pDst, int len) => Map(pDst, pDst, len, x => val);
		public static IppStatus Velbebex_ippsZero_32f(float* pDst, int len) => Map(pDst, pDst, len, x => 0f);

		public static IppStatus Velbebex_ippsSet_8u(byte val, byte* pDst, int len)
		{
			var st = Arg(len, pDst, pDst);
			if (st != Ok) return st;
			for (int i = 0; i < len; i++) pDst[i] = val;
			return Ok;
		}

		public static IppStatus Velbebex_ippsSqrt_32f(float* pSrc, float* pDst, int len) =>
			Map(pSrc, pDst, len, x => (float)Math.Sqrt(x), x => x < 0 ? IppStatus.ippStsSqrtNegArg : Ok);
		public static IppStatus Velbebex_ippsAbs_32f(float* pSrc, float* pDst, int len) => Map(pSrc, pDst, len, Math.Abs);
		public static IppStatus Velbebex_ippsLog10_32f_A21(float* pSrc, float* pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Log10(x), LogWarn);

		public static IppStatus Velbebex_ippsLog10_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Log10(x), LogWarn);
		public static IppStatus Velbebex_ippsExp_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Exp(x));
		public static IppStatus Velbebex_ippsAcos_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Acos(x), ArcWarn);
		public static IppStatus Velbebex_ippsAsin_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Asin(x), ArcWarn);
		public static IppStatus Velbebex_ippsAtan_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Atan(x));
		public static IppStatus Velbebex_ippsCos_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Cos(x));
		public static IppStatus Velbebex_ippsSin_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Sin(x));
		public static IppStatus Velbebex_ippsTan_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Tan(x));
		public static IppStatus Velbebex_ippsCosh_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Cosh(x));
		public static IppStatus Velbebex_ippsSinh_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Sinh(x));
		public static IppStatus Velbebex_ippsTanh_32f_A11(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Tanh(x));
		public static IppStatus Velbebex_ippsFloor_32f(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Floor(x));
		public static IppStatus Velbebex_ippsCeil_32f(float[] pSrc, float[] pDst, int len) => Map(pSrc, pDst, len, x => (float)Math.Ceiling(x));

		public static IppStatus Velbebex_ippsPowx_32f_A11(float[] pSrc1, float val, float[] pDst, int len) =>
			Map(pSrc1, pDst, len, x => (float)Math.Pow(x, val), x => PowWarn(x, val));

		public static IppStatus Velbebex_ippsPow_32f_A11(float[] pSrc1, float[] pSrc2, float[] pDst, int len)
		{
			fixed (float* a = pSrc1) fixed (float* b = pSrc2) fixed (float* d = pDst)
				return Map2(a, b, d, len, (x, y) => (float)Math.Pow(x, y), PowWarn);
		}

		public static IppStatus Velbebex_ippsMean_32f(float* pSrc, int len, float* pMean, IppHintAlgorithm hint)
		{
			var st = Arg(len, pSrc, pMean);
			if (st != Ok) return st;
			double sum = 0;
			for (int i = 0; i < len; i++) sum += pSrc[i];
			*pMean = (float)(sum / len);
			return Ok;
		}

		/// <summary>Sample standard deviation (divided by len − 1), as IPP computes it.</summary>
		public static IppStatus Velbebex_ippsStdDev_32f(float* pSrc, int len, float* pStdDev, IppHintAlgorithm hint)
		{
			var st = Arg(len - 1, pSrc, pStdDev);
			if (st != Ok) return st;
			double sum = 0, sq = 0;
			for (int i = 0; i < len; i++) sum += pSrc[i];
			double mean = sum / len;
			for (int i = 0; i < len; i++) sq += (pSrc[i] - mean) * (pSrc[i] - mean);
			*pStdDev = (float)Math.Sqrt(sq / (len - 1));
			return Ok;
		}

		public static IppStatus Velbebex_ippsMax_32f(float* pSrc, int len, float* pMax)
		{
			float min;
			return Velbebex_ippsMinMax_32f(pSrc, len, &min, pMax);
		}

		public static IppStatus Velbebex_ippsMin_32f(float* pSrc, int len, float* pMin)
		{
			float max;
			return Velbebex_ippsMinMax_32f(pSrc, len, pMin, &max);
		}

		public static IppStatus Velbebex_ippsMinMax_32f(float* pSrc, int len, float* pMin, float* pMax)
		{
			var st = Arg(len, pSrc, pMin);
			if (st == Ok && pMax == null) st = IppStatus.ippStsNullPtrErr;
			if (st != Ok) return st;
			float min = pSrc[0], max = pSrc[0];
			for (int i = 1; i < len; i++)
			{
				if (pSrc[i] < min) min = pSrc[i];
				if (pSrc[i] > max) max = pSrc[i];
			}
			*pMin = min;
			*pMax = max;
			return Ok;
		}

		static IppStatus Window(float* p, int len, Func<double, double> w)
		{
			if (p == null) return IppStatus.ippStsNullPtrErr;
			if (len < 3) return IppStatus.ippStsSizeErr;
			for (int n = 0; n < len; n++) p[n] = (float)(p[n] * w((double)n / (len - 1)));
			return Ok;
		}

		public static IppStatus Velbebex_ippsWinBartlett_32f_I(float* pSrcDst, int len) => Window(pSrcDst, len, t => 1 - Math.Abs(2 * t - 1));
		public static IppStatus Velbebex_ippsWinHann_32f_I(float* pSrcDst, int len) => Window(pSrcDst, len, t => 0.5 - 0.5 * Math.Cos(2 * Math.PI * t));
		public static IppStatus Velbebex_ippsWinHamming_32f_I(float* pSrcDst, int len) => Window(pSrcDst, len, Hamming);
		public static IppStatus Velbebex_ippsWinBlackmanStd_32f_I(float* pSrcDst, int len) =>
			Window(pSrcDst, len, t => 0.42 - 0.5 * Math.Cos(2 * Math.PI * t) + 0.08 * Math.Cos(4 * Math.PI * t));

		/// <summary>Integer scaling of the _Sfs functions: v·2^-scaleFactor, rounded to nearest and saturated.</summary>
		static short Sfs(double v, int scaleFactor)
		{
			v = Math.Round(v * Math.Pow(2, -scaleFactor));
			return (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, v));
		}

		public static IppStatus Velbebex_ippsWinHamming_16s_I(short* pSrcDst, int len)
		{
			if (pSrcDst == null) return IppStatus.ippStsNullPtrErr;
			if (len < 3) return IppStatus.ippStsSizeErr;
			for (int n = 0; n < len; n++) pSrcDst[n] = Sfs(pSrcDst[n] * Hamming((double)n / (len - 1)), 0);
			return Ok;
		}

		public static IppStatus Velbebex_ippsMean_16s_Sfs(short* pSrc, int len, short* pMean, int scaleFactor)
		{
			var st = Arg(len, pSrc, pMean);
			if (st != Ok) return st;
			double sum = 0;
			for (int i = 0; i < len; i++) sum += pSrc[i];
			*pMean = Sfs(sum / len, scaleFactor);
			return Ok;
		}

		public static IppStatus Velbebex_ippsMax_16s(short* pSrc, int len, short* pMax)
		{
			var st = Arg(len, pSrc, pMax);
			if (st != Ok) return st;
			short max = pSrc[0];
			for (int i = 1; i < len; i++) if (pSrc[i] > max) max = pSrc[i];
			*pMax = max;
			return Ok;
		}

		static double Hamming(double t) => 0.54 - 0.46 * Math.Cos(2 * Math.PI * t);
	}
}
