// Stands in for the native Intel IPP shim: the IPP types and status codes its callers use,
// with Intel IPP's numeric values.
namespace ipp
{
	public enum IppStatus
	{
		ippStsResizeFactorErr = -23,
		ippStsInterpolationErr = -22,
		ippStsFftFlagErr = -16,
		ippStsFftOrderErr = -15,
		ippStsDivByZeroErr = -10,
		ippStsNullPtrErr = -8,
		ippStsSizeErr = -6,
		ippStsBadArgErr = -5,
		ippStsNoErr = 0,
		ippStsSqrtNegArg = 3,
		ippStsDivByZero = 6,
		ippStsSingularity = 18,
		ippStsDomain = 19,
		ippStsWrongIntersectROI = 29
	}

	public enum IppHintAlgorithm
	{
		ippAlgHintNone = 0,
		ippAlgHintFast = 1,
		ippAlgHintAccurate = 2
	}

	public enum IppCmpOp
	{
		ippCmpLess = 0,
		ippCmpGreater = 4
	}

	public struct Ipp32fc
	{
		public float re;
		public float im;
	}

	public struct Ipp16sc
	{
		public short re;
		public short im;
	}

	/// <summary>Opaque to callers: the FFT order and IPP_FFT_* normalisation flag.</summary>
	public struct IppsFFTSpec_R_32f
	{
		internal int order;
		internal int flag;
	}

	public struct IppsFFTSpec_R_16s
	{
		internal int order;
		internal int flag;
	}

	public struct IppiSize
	{
		public int width;
		public int height;

		public IppiSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public struct IppiRect
	{
		public int x;
		public int y;
		public int width;
		public int height;

		public IppiRect(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public enum IppInterpolation
	{
		IPPI_INTER_LINEAR = 2
	}
}
