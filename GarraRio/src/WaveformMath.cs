internal static class WaveformMath
{
    /// <summary>
    /// The canvas spans +-1 over its height: the middle is 0, and each of the 8 divisions is 0.25.
    /// With height 160, pixel 40 gives 0.5.
    /// </summary>
    public static float PixelToVoltage(float pixel, int height)
    {
        float Y_val = (height / 2.0f) - (pixel);
        float y = (Y_val / (height / 8.0f)) * 0.25f;
        return y;
    }

    /// <summary>
    /// Convert voltage value to Y pixel
    /// </summary>
    /// <param name="voltage"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static float VoltageToPixel(float voltage, int height)
    {
        // Inverse of PixelToVoltage: with height 160, a value of 0.5 maps to pixel 40.
        float Y_val = voltage / 0.25F * (height / 8.0f);
        float y = (height / 2.0f) - (Y_val);
        return y;
    }

    /// <summary>
    /// Difference of two values, rounded to three decimals
    /// </summary>
    /// <param name="p1x"></param>
    /// <param name="p1y"></param>
    public static float RoundedDifference(float p1x, float p1y)
    {
        float p1xVal = p1x - (p1y);
        p1xVal = (float)System.Math.Round(p1xVal, 3);
        return p1xVal;
    }

    /// <summary>
    /// Returns the midpoint of the two values, rounded to 3 places: 2 and 4 give 3.
    /// </summary>
    public static float Midpoint(float p2x, float p2y)
    {
        float p2xVal = p2x - (p2y);
        float p2Xposition = p2x - p2xVal / 2;
        p2Xposition = (float)System.Math.Round(p2Xposition, 3);
        return p2Xposition;
    }

    /// <summary>
    /// Normalise the X values
    /// </summary>
    /// <param name="XVal"></param>
    /// <param name="minVal"></param>
    /// <param name="maxVal"></param>
    /// <returns></returns>
    public static int ClampToInt(float XVal, int minVal, int maxVal)
    {
        // Math.Round uses banker's rounding, so 2.5 becomes 2; the result is then clamped to the
        // given range.
        int xDecimalVal = System.Convert.ToInt32(System.Math.Round(XVal, 0));
        if (xDecimalVal < minVal)
        {
            xDecimalVal = minVal;
        }
        else if (xDecimalVal > maxVal)
        {
            xDecimalVal = maxVal;
        }
        return xDecimalVal;
    }

    public static float Clamp(float value, float minVal, float maxVal)
    {
        if (value < minVal)
        {
            value = minVal;
        }
        else if (value > maxVal)
        {
            value = maxVal;
        }
        return value;
    }

    /// <summary>
    /// Interpolates/decimates the given floating point data array to a specific number of samples.
    /// </summary>
    /// <param name="numSamples">The number of samples required.</param>
    /// <param name="floats">A floating point array representing the data normalised between [0,1].</param>
    /// <remarks>
    /// The passed floating point array is not changed. The returned array is a new instance of 
    /// float[] and is distinct from the one passed. Can handle decimation and interpolation.
    /// </remarks>
    public static unsafe float[] ResampleArray(float[] floats, int numSamples)
    {
        if (floats == null)
        {
            return null;
        }

        // When the length already matches, the same array is returned, not a copy, despite the
        // remarks.
        if (numSamples == floats.LongLength)
        {
            return floats;
        }

        float[] floatsOriginal = floats;

        floats = new float[numSamples];
        ipp.IppiSize iSrc = new ipp.IppiSize(floatsOriginal.Length, 1);
        ipp.IppiSize iDst = new ipp.IppiSize(numSamples, 1);
        ipp.IppiRect iSrcROI = new ipp.IppiRect(0, 0, floatsOriginal.Length, 1);
        // This is a one-row image resize along X only, with linear interpolation and a Y factor of
        // 1. Scaling 100 samples to 250 gives a factor of 2.5.
        double xFactor = (float)numSamples / (float)floatsOriginal.Length;

        fixed (float* pSrc = floatsOriginal)
        {
            fixed (float* pDst = floats)
            {
                ipp.ip.Velbebex_ippiResize_32f_C1R(pSrc, iSrc, iSrc.width * sizeof(float), iSrcROI, pDst, iDst.width * sizeof(float), iDst, xFactor, 1.0, ipp.IppInterpolation.IPPI_INTER_LINEAR);
            }
        }
        return floats;
    }

    /// <summary>
    /// Normalizes the voltage array to [-1,+1]
    /// </summary>
    /// <param name="dataPoints"></param>
    /// <param name="normalize"></param>
    /// <returns></returns>
    public static float[] Normalize(float[] dataPoints, bool normalize)
    {
        if (dataPoints == null)
        {
            return null;
        }

        float[] normalisedPoints = new float[dataPoints.Length];
        bool normalized = false;
        float yMax = MaxValue(dataPoints);
        float yMin = MinValue(dataPoints);
        // Data already within [-1,1] is returned unchanged unless scaling is forced. Otherwise
        // each value is divided by the largest magnitude, so [-2,1] becomes [-1,0.5].
        if ((yMin < -1.0f) || (yMax > 1.0f))
        {
            normalized = true;
        }
        if (normalized || normalize)
        {
            float absoluteYMax = System.Math.Max(System.Math.Abs(yMax), System.Math.Abs(yMin));
            for (int i = 0; i < dataPoints.Length; i++)
            {
                // All-zero data would divide by zero, so it becomes zeros.
                if (absoluteYMax == 0.0f)
                {
                    normalisedPoints.SetValue(0.0f, i);
                }
                else
                {
                    float value = dataPoints[i] / absoluteYMax;
                    if (value > 1.0f)
                    {
                        value = 1.0f;
                    }
                    else if (value < -1.0f)
                    {
                        value = -1.0f;
                    }
                    normalisedPoints.SetValue(value, i);
                }
            }
            return normalisedPoints;
        }
        return dataPoints;
    }

    /// <summary>
    /// This function returns the minimum value in the data points array
    /// </summary>
    /// <param name="dataPoints"></param>
    public static float MinValue(float[] dataPoints)
    {
        if (dataPoints == null || dataPoints.Length <= 0)
            return 0;
        float minVal = dataPoints[0];
        for (int i = 1; i < dataPoints.Length; i++)
        {
            if (dataPoints[i] < minVal)
            {
                minVal = dataPoints[i];
            }
        }
        // The extremes are rounded to 3 places, so values just over 1 such as 1.0004 round to 1
        // and count as in range.
        minVal = (float)System.Math.Round(minVal, 3);
        return minVal;
    }

    /// <summary>
    /// This function returns the maximum value in the data points array
    /// </summary>
    /// <param name="dataPoints"></param>
    public static float MaxValue(float[] dataPoints)
    {
        if (dataPoints == null || dataPoints.Length <= 0)
            return 0;
        float maxVal = dataPoints[0];
        for (int i = 1; i < dataPoints.Length; i++)
        {
            if (dataPoints[i] > maxVal)
            {
                maxVal = dataPoints[i];
            }
        }
        maxVal = (float)System.Math.Round(maxVal, 3);
        return maxVal;
    }
}
