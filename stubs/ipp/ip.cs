// Stands in for the native Intel IPP shim's image resize (ippiResize_32f_C1R), in managed code:
// destination pixel (x, y) samples the source ROI at (x / xFactor, y / yFactor) with linear
// interpolation, edges clamped; steps are in bytes.
using System;

namespace ipp
{
	public static unsafe class ip
	{
		public static IppStatus Velbebex_ippiResize_32f_C1R(float* pSrc, IppiSize srcSize, int srcStep, IppiRect srcRoi, float* pDst, int dstStep,
			IppiSize dstRoiSize, double xFactor, double yFactor, IppInterpolation interpolation)
		{
			if (pSrc == null || pDst == null) return IppStatus.ippStsNullPtrErr;
			if (srcSize.width <= 0 || srcSize.height <= 0 || dstRoiSize.width <= 0 || dstRoiSize.height <= 0) return IppStatus.ippStsSizeErr;
			if (xFactor <= 0 || yFactor <= 0) return IppStatus.ippStsResizeFactorErr;
			if (interpolation != IppInterpolation.IPPI_INTER_LINEAR) return IppStatus.ippStsInterpolationErr;
			int x0 = Math.Max(srcRoi.x, 0), x1 = Math.Min(srcRoi.x + srcRoi.width, srcSize.width) - 1;
			int y0 = Math.Max(srcRoi.y, 0), y1 = Math.Min(srcRoi.y + srcRoi.height, srcSize.height) - 1;
			if (x1 < x0 || y1 < y0) return IppStatus.ippStsWrongIntersectROI;
			for (int y = 0; y < dstRoiSize.height; y++)
			{
				double sy = Math.Max(y0, Math.Min(y1, srcRoi.y + y / yFactor));
				int ya = (int)sy, yb = Math.Min(ya + 1, y1);
				float* rowA = (float*)((byte*)pSrc + (long)ya * srcStep), rowB = (float*)((byte*)pSrc + (long)yb * srcStep);
				float* dst = (float*)((byte*)pDst + (long)y * dstStep);
				for (int x = 0; x < dstRoiSize.width; x++)
				{
					double sx = Math.Max(x0, Math.Min(x1, srcRoi.x + x / xFactor));
					int xa = (int)sx, xb = Math.Min(xa + 1, x1);
					double fx = sx - xa, fy = sy - ya;
					double top = rowA[xa] + (rowA[xb] - rowA[xa]) * fx, bottom = rowB[xa] + (rowB[xb] - rowB[xa]) * fx;
					dst[x] = (float)(top + (bottom - top) * fy);
				}
			}
			return IppStatus.ippStsNoErr;
		}
	}
}
