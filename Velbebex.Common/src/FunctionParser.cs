using System;
using Velbebex.Common;
using System.Collections.Generic;
using System.Globalization;
using ipp;

/// <summary>
/// Parses functions such as sin or sqrt applied to a variable or a constant
/// </summary>
public class FunctionParser : FunctionFormulaParser
{
    /// <summary>
    /// The names form the regex alternation in order, so longer names that share a prefix with
    /// another (such as "cosh" before a possible "cos" match) depend on regex backtracking to match
    /// whole.
    /// </summary>
    private List<string> operations = new List<string>(new string[]
        {
            "abs",
            "acos",
            "asin",
            "atan",
            "ceil",
            "cos",
            "cosh",
            "derivative",
            "exp",
            "floor",
            "freq",
            "integral",
            "ln",
            "log",
            "sign",
            "sin",
            "sinh",
            "sqrt",
            "tan",
            "tanh",
            "norm"
        });

    /// <summary>
    /// Stays 1, so angles are taken in radians by every trigonometric function here.
    /// </summary>
    private float anglesToDegrees = 1.0f;

    /// <summary>
    /// Construct from the variables available to the formulas
    /// </summary>
    /// <param name="variables"></param>
    public FunctionParser(System.Collections.Generic.Dictionary<string, Variable> variables)
        : base(variables)
    {
        // The operand may be either a variable or a constant, so one pattern covers both.
        string operandStr = this.BuildAlternation(FunctionFormulaParser.VariableGroup, FunctionFormulaParser.ConstantGroup, true);
        string operationStr = this.BuildNamedGroup(FunctionFormulaParser.SymbolGroup, @"(" + string.Join(@"|", this.operations.ToArray()) + @")");
        this.pattern = new System.Text.RegularExpressions.Regex(
            operationStr
            + operandStr,
            System.Text.RegularExpressions.RegexOptions.IgnoreCase
            | System.Text.RegularExpressions.RegexOptions.Compiled);
    }
    /// <summary>
    /// Is the function a function or a normal variable
    /// </summary>
    /// <param name="function"></param>
    /// <returns></returns>
    protected override bool IsFunction(string function)
    {
        return this.operations.IndexOf(function.ToLower(CultureInfo.InvariantCulture)) > -1;
    }
    /// <summary>
    /// Parse a function applied to a constant or variable
    /// </summary>
    /// <param name="function"></param>
    /// <param name="source"></param>
    /// <returns></returns>
    private DataBlock ParseFunctionOnSource(string function, DataBlock source)
    {
        float[] vars = null;

        // Functions that leave the unit unset return an unknown unit, since a trigonometric or log
        // result has no unit of the source.
        EngineeringUnit ts = FormulaParserBase.GetUnknownUnit();

        //assume full range
        Range<float> xRange = new Range<float>(-1.0f, 1.0f);
        // Functions that do not set ranges keep this default of -1 to 1.
        Range<float> yRange = new Range<float>(-1.0f, 1.0f);

        switch (function.ToLower(CultureInfo.InvariantCulture))
        {
            case "abs":
                if (source.Length > 0)
                {
                    vars = this.Abs(source);
                }

                // use the original range limits
                ts = source.Unit;
                // The range is the largest magnitude of either end; e.g. -5 to 3 becomes 0 to 5.
                xRange = new Range<float>(0,
                    Math.Max(Math.Abs(source.XRange.Min), Math.Abs(source.XRange.Max)));
                yRange = new Range<float>(0,
                    Math.Max(Math.Abs(source.YRange.Min), Math.Abs(source.YRange.Max)));
                break;
            case "acos":
                if (source.Length > 0)
                {
                    vars = this.Acos(source, this.anglesToDegrees);
                }

                // acos gives a value in [0, pi]
                xRange = new Range<float>(0, (float)Math.PI);
                yRange = xRange;
                break;
            case "asin":
                if (source.Length > 0)
                {
                    vars = this.Asin(source, this.anglesToDegrees);
                }

                // -pi/2 to pi/2
                xRange = new Range<float>(-(float)Math.PI / 2.0f, (float)Math.PI / 2.0f);
                yRange = xRange;
                break;
            case "atan":
                if (source.Length > 0)
                {
                    vars = this.Atan(source, this.anglesToDegrees);
                }

                // -pi/2 to pi/2
                xRange = new Range<float>(-(float)Math.PI / 2.0f, (float)Math.PI / 2.0f);
                yRange = xRange;
                break;
            case "cos":
                if (source.Length > 0)
                {
                    vars = this.Cos(source, this.anglesToDegrees);
                }
                break;
            case "ceil":
                if (source.Length > 0)
                {
                    vars = this.Ceil(source);
                }

                // Ceiling of each and every value
                ts = source.Unit;
                xRange = source.XRange;
                yRange = source.YRange;
                break;
            case "cosh":
                if (source.Length > 0)
                {
                    vars = this.Cosh(source, this.anglesToDegrees);
                }

                xRange = new Range<float>(0, source.XRange.Max);
                yRange = new Range<float>(0, source.YRange.Max);
                break;
            case "derivative":
                EquidistantNumberArray derivativeAxis = source.XAxis as EquidistantNumberArray;
                if (derivativeAxis != null)
                {
                    // Both derivative and integral need evenly spaced samples; for any other axis
                    // the values stay null and the default ranges are used.
                    float length = derivativeAxis.GetInterval();
                    if (source.Length > 0)
                    {
                        vars = FunctionParser.Derivative(source, length);
                    }

                    // Range bound scaled by 2/interval; e.g. -1 to 1 with interval 0.5 gives -4 to
                    // 4.
                    xRange = new Range<float>(
                        2.0f * source.XRange.Min / length,
                        2.0f * source.XRange.Max / length);
                    yRange = new Range<float>(
                        2.0f * source.YRange.Min / length,
                        2.0f * source.YRange.Max / length);
                }
                break;
            case "integral":
                EquidistantNumberArray integralAxis = source.XAxis as EquidistantNumberArray;
                if (integralAxis != null)
                {
                    float length = integralAxis.GetInterval();
                    if (source.Length > 0)
                    {
                        vars = FunctionParser.Integral(source, length);
                    }

                    // Integral range is the source range scaled by the full axis span; e.g. a 0 to
                    // 10 axis turns -1 to 1 into -10 to 10.
                    float totalRange = source.XAxis.Range.Upper.Number - source.XAxis.Range.Lower.Number;
                    xRange = new Range<float>(
                        source.XRange.Min * totalRange,
                        source.XRange.Max * totalRange);
                    yRange = new Range<float>(
                        source.YRange.Min * totalRange,
                        source.YRange.Max * totalRange);
                    // The unit joins source and axis units, e.g. volts integrated over seconds
                    // gives "Vs".
                    ts = new EngineeringUnit(
                        string.Concat(source.Unit.FullName, source.XAxis.Unit.FullName),
                        string.Concat(source.Unit.ShortName, source.XAxis.Unit.ShortName),
                        source.Unit.IsSIUnit | source.XAxis.Unit.IsSIUnit);
                }
                break;
            case "exp":
                if (source.Length > 0)
                {
                    vars = this.Exp(source);
                }

                // as we are altering x with an arbitrary amount, we must assume the worst
                ts = source.Unit;
                xRange = new Range<float>(0, (float)Math.Exp(source.XRange.Max));
                yRange = new Range<float>(0, (float)Math.Exp(source.YRange.Max));
                break;
            case "floor":
                if (source.Length > 0)
                {
                    vars = this.Floor(source);
                }

                // Floor of each value in range
                ts = source.Unit;
                xRange = source.XRange;
                yRange = source.YRange;
                break;
            case "freq":
                if (source.Length > 0)
                {
                    vars = Frequency(source);
                }

                // the range is given by the bandwidth
                xRange = yRange = ((IBandwidthVariable)this.variables["BANDWIDTH"]).BandwidthRange;
                ts = EngineeringUnit.Hertz;
                break;
            case "ln":
                if (source.Length > 0)
                {
                    vars = this.NonippLogBase(source, Math.Exp(1.0f));
                }

                // law of logs
                xRange = new Range<float>(0,
                    (float)Math.Log(Math.Abs(source.XRange.Max), 2.7182818284590451));
                yRange = new Range<float>(0,
                    (float)Math.Log(Math.Abs(source.YRange.Max), 2.7182818284590451));
                break;
            case "log":
                if (source.Length > 0)
                {
                    vars = this.Log10(source);
                }

                xRange = new Range<float>(0, (float)Math.Log(Math.Abs(source.XRange.Max)));
                yRange = new Range<float>(0, (float)Math.Log(Math.Abs(source.YRange.Max)));
                break;
            case "sign":
                if (source.Length > 0)
                {
                    vars = this.Sign(source);
                }

                // keep the ranges as is and the units
                ts = source.Unit;
                break;
            case "sin":
                if (source.Length > 0)
                {
                    vars = this.Sin(source, this.anglesToDegrees);
                }
                break;
            case "sinh":
                if (source.Length > 0)
                {
                    vars = this.Sinh(source, this.anglesToDegrees);
                }

                xRange = source.XRange;
                yRange = source.YRange;
                break;
            case "sqrt":
                if (source.Length > 0)
                {
                    vars = this.Sqrt(source);
                }

                // we must WORST case this guy and assume the ranges are by themselves
                xRange = new Range<float>(0, (float)Math.Sqrt(Math.Abs(source.XRange.Max)));
                yRange = new Range<float>(0, (float)Math.Sqrt(Math.Abs(source.YRange.Max)));
                break;
            case "tan":
                if (source.Length > 0)
                {
                    vars = this.Tan(source, this.anglesToDegrees);
                }
                break;
            case "tanh":
                if (source.Length > 0)
                {
                    vars = this.Tanh(source, this.anglesToDegrees);
                }
                break;
            // any value passed to norm is normalised, so it can be replaced by the constant 1
            case "norm":
                if (source.Length > 0)
                {
                    vars = this.NormaliseVariable(source);
                }

                // same goes for the range
                ts = source.Unit;
                xRange = new Range<float>(0, 1);
                yRange = new Range<float>(0, 1);
                break;
        }

        // vars is null when the source is empty or the axis is not equidistant.
        return new DataBlock(vars, xRange, yRange, ts, source.XAxis, source.Timestamp, source.IsFrequency);
    }
    /// <summary>
    /// Estimates the frequency from the rising crossings of the data
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private unsafe static float[] Frequency(DataBlock input)
    {
        // Every sample starts as NaN; only samples between two detected crossings receive a value.
        float[] retVal = new float[input.Length];

        float std;
        unsafe
        {
            // get the standard deviation
            IppStatus status;
            fixed (float* sourcePtr = input.Values)
            {
                status = sp.Velbebex_ippsStdDev_32f(sourcePtr, input.Values.Length, &std, IppHintAlgorithm.ippAlgHintFast);
            }
            IppSelfCheckingStatus.Check(status);
        }

        // Hysteresis of a fifth of the standard deviation either side of zero; the signal must dip
        // below min and then rise above max to count as a crossing.
        float min = -std / 5.0f;
        float max = std / 5.0f;
        double first = input.XAxis.ValueAtD(0);
        double prev = first;
        bool found = false;
        int lastFound = -1;
        for (int i = 0; i < input.Values.Length; i++)
        {
            found |= (input.Values[i] < min);
            retVal[i] = float.NaN;
            if (input.Values[i] > max)
            {
                if (found)
                {
                    double curr = input.XAxis.ValueAtD(i);
                    if (lastFound >= 0)
                    {
                        // The reciprocal of the time between crossings, e.g. crossings at 0.2 and
                        // 0.7 give 2.
                        double gradient = 1.0d / (curr - prev);

                        float prevGrad = retVal[lastFound];
                        if (float.IsNaN(prevGrad))
                        {
                            prevGrad = (float)gradient;
                        }

                        // Values between the two crossings are blended linearly from the previous
                        // frequency to the new one.
                        for (int j = 0; j <= i - lastFound; j++)
                        {
                            float mix = (float)j / (float)(i - lastFound);
                            retVal[j + lastFound] = (float)(prevGrad * (1.0f - mix) + gradient * mix);
                        }
                    }

                    prev = curr;
                    lastFound = i;

                    found = false;
                }
            }
        }

        return retVal;
    }

    /// <summary>
    /// Calculates the running sum of a variable, scaled by the sample interval
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private unsafe static float[] Integral(DataBlock input, float maxLength)
    {
        float[] sumVariable = new float[input.Length];

        // Throws on an empty input; callers only call it when Length is above zero.
        sumVariable[0] = input.Values[0];
        for (int i = 1; i < sumVariable.Length; i++)
        {
            // Simple running sum; multiplying by the interval then gives the rectangle-rule area,
            // e.g. 1,2,3 with interval 0.5 gives 0.5,1.5,3.
            sumVariable[i] = sumVariable[i - 1] + input.Values[i];
        }
        fixed (float* res = sumVariable)
        {
            sp.Velbebex_ippsMulC_32f_I(maxLength, res, (int)input.Length);
        }

        return sumVariable;
    }

    /// <summary>
    /// Calculates the derivative of a variable from the difference of neighbouring samples,
    /// divided by twice the sample interval
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe static float[] Derivative(DataBlock input, float maxLength)
    {
        float[] d1 = new float[input.Length];
        float[] d2 = new float[input.Length];

        // shift the data each way and subtract
        System.Array.Copy(input.Values, 1, d1, 0, input.Length - 1);
        System.Array.Copy(input.Values, 0, d2, 1, input.Length - 1);
        // fill the ends
        d1[0] = float.NaN;
        d2[input.Length - 1] = float.NaN;

        unsafe
        {
            fixed (float* f1 = d1)
            {
                fixed (float* f2 = d2)
                {
                    // Computes next minus previous into d1; e.g. samples 1,3,7 give NaN,6,NaN
                    // before division.
                    sp.Velbebex_ippsSub_32f(f2, f1, f1, (int)input.Length);

                    // divide by twice the interval, the span between next and previous samples
                    sp.Velbebex_ippsDivC_32f_I(2.0f * maxLength, f1, (int)input.Length);
                }
            }
        }

        return d1;
    }

    /// <summary>
    /// Does slow logbase
    /// </summary>
    /// <param name="variable">The variable to get the log of</param>
    /// <param name="baseValue">The base to use</param>
    /// <returns></returns>
    private unsafe float[] NonippLogBase(DataBlock variable, double baseValue)
    {
        float[] results = new float[variable.Length];
        for (int i = 0; i < results.Length; i++)
        {
            results[i] = (float)Math.Log(variable.Values[i], baseValue);
        }
        return results;
    }

    /// <summary>
    /// Gets the log base 10 of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Log10(DataBlock variable)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsLog10_32f_A11(input, output, output.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the sign of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Sign(DataBlock variable)
    {
        float[] results = new float[variable.Length];
        for (int i = 0; i < results.Length; i++)
        {
            results[i] = Math.Sign(variable.Values[i]);
        }
        return results;
    }

    /// <summary>
    /// Gets the exponential (e) of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Exp(DataBlock variable)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsExp_32f_A11(input, output, output.Length);
        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the square root of a variable.
    /// </summary>
    /// <param name="variable">The incoming variable.</param>
    /// <returns>The square root of the target variable</returns>
    private unsafe float[] Sqrt(DataBlock variable)
    {
        float[] results = new float[variable.Length];

        fixed (float* vars = variable.Values)
        {
            fixed (float* res = results)
            {
                IppStatus status = sp.Velbebex_ippsSqrt_32f(vars, res, results.Length);

                IppSelfCheckingStatus.Check(status);
            }
        }

        return results;
    }

    /// <summary>
    /// Gets the absolute of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Abs(DataBlock variable)
    {
        float[] results = new float[variable.Length];

        fixed (float* vars = variable.Values)
        {
            fixed (float* res = results)
            {
                IppStatus status = sp.Velbebex_ippsAbs_32f(vars, res, results.Length);

                IppSelfCheckingStatus.Check(status);
            }
        }

        return results;
    }

    /// <summary>
    /// Multiplies an array by a constant value
    /// </summary>
    /// <param name="var">The array to multiply</param>
    /// <param name="constant">The value to use as the multiplier</param>
    /// <returns></returns>
    private unsafe float[] Mulc(float[] var, float constant)
    {
        float[] results = new float[var.Length];

        fixed (float* var1ptr = var)
        {
            fixed (float* resultPtr = results)
            {
                IppStatus status = sp.Velbebex_ippsMulC_32f(var1ptr, constant, resultPtr, results.Length);

                IppSelfCheckingStatus.Check(status);
            }
        }

        return results;
    }

    /// <summary>
    /// Gets the arc cos of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Acos(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsAcos_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the arcsine of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Asin(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsAsin_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the arc tangent of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Atan(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsAtan_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the cos of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Cos(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsCos_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the sin of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Sin(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsSin_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the tan of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Tan(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsTan_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the ceiling of a variable.  The ceiling is the smallest integer greater than or equal
    /// to the number.
    /// </summary>
    /// <param name="variable">The incoming variable.</param>
    /// <returns>The variable's ceiling</returns>
    private unsafe float[] Ceil(DataBlock variable)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsCeil_32f(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets the floor of a variable.  The floor is the largest integer smaller than or equal
    /// to the number.
    /// </summary>
    /// <param name="variable">The incoming variable.</param>
    /// <returns>The variable's floor</returns>
    private unsafe float[] Floor(DataBlock variable)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        for (int i = 0; i < output.Length; i++)
        {
            output[i] = (float)Math.Floor(input[i]);
        }

        return output;
    }

    /// <summary>
    /// Gets tanh of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Tanh(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsTanh_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets cosh of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Cosh(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsCosh_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Gets sinh of a variable
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] Sinh(DataBlock variable, float multiplyByConst)
    {
        float[] input = variable.Values;
        float[] output = new float[variable.Length];

        IppStatus status = sp.Velbebex_ippsSinh_32f_A11(input, output, (int)variable.Length);

        IppSelfCheckingStatus.Check(status);

        return output;
    }

    /// <summary>
    /// Normalises the data between 0 and 1
    /// </summary>
    /// <param name="variable"></param>
    /// <returns></returns>
    private unsafe float[] NormaliseVariable(DataBlock variable)
    {
        int length = (int)variable.Length;
        float[] vars = new float[length];

        IppStatus status;

        float max, min;
        unsafe
        {
            fixed (float* varPtr = variable.Values)
            {
                fixed (float* resultsPtr = vars)
                {
                    // The range is found first so every sample maps into 0 to 1 as (x - min) /
                    // (max - min); constant data uses a divisor of one instead of zero.
                    status = sp.Velbebex_ippsMinMax_32f(varPtr, length, &min, &max);
                    IppSelfCheckingStatus.Check(status);
                    float diff = max - min;
                    if (diff == 0.0f)
                    {
                        diff = 1.0f;
                    }
                    status = sp.Velbebex_ippsNormalize_32f(varPtr, resultsPtr, length, min, diff);
                    IppSelfCheckingStatus.Check(status);
                }
            }
        }

        return vars;
    }

    /// <summary>
    /// Parses a constant by applying an operation on it
    /// </summary>
    /// <param name="function"></param>
    /// <param name="constant"></param>
    /// <returns></returns>
    protected override float ParseConstant(string function, float constant)
    {
        float result = float.NaN;

        switch (function.ToLower(CultureInfo.InvariantCulture))
        {
            case "abs":
                result = Math.Abs(constant);
                break;
            case "acos":
                // With anglesToDegrees at 1 the multiplication leaves the constant unchanged.
                result = (float)Math.Acos(this.anglesToDegrees * constant);
                break;
            case "asin":
                result = (float)Math.Asin(this.anglesToDegrees * constant);
                break;
            case "atan":
                result = (float)Math.Atan(this.anglesToDegrees * constant);
                break;
            case "cos":
                result = (float)Math.Cos(this.anglesToDegrees * constant);
                break;
            case "ceil":
                result = (float)Math.Ceiling(constant);
                break;
            case "cosh":
                result = (float)Math.Cosh(this.anglesToDegrees * constant);
                break;
            case "derivative":
                // A constant has no change over time and no crossings, so derivative, freq and
                // integral return 0.
                result = 0.0f;
                break;
            case "exp":
                result = (float)Math.Exp(constant);
                break;
            case "floor":
                result = (float)Math.Floor(constant);
                break;
            case "freq":
                result = 0.0f;
                break;
            case "integral":
                result = 0.0f;
                break;
            case "ln":
                result = (float)Math.Log(constant, Math.Exp(1.0f));
                break;
            case "log":
                result = (float)Math.Log10(constant);
                break;
            case "sign":
                result = Math.Sign(constant);
                break;
            case "sin":
                result = (float)Math.Sin(this.anglesToDegrees * constant);
                break;
            case "sinh":
                result = (float)Math.Sinh(this.anglesToDegrees * constant);
                break;
            case "sqrt":
                result = (float)Math.Sqrt(constant);
                break;
            case "tan":
                result = (float)Math.Tan(this.anglesToDegrees * constant);
                break;
            case "tanh":
                result = (float)Math.Tanh(this.anglesToDegrees * constant);
                break;
            case "norm":
                // Any normalised constant is taken as 1.
                result = 1.0f;
                break;
        }

        return result;
    }
    /// <summary>
    /// Parses variable by executing an operation on it
    /// </summary>
    /// <param name="function"></param>
    /// <param name="variable"></param>
    /// <returns></returns>
    protected override Variable ParseVariable(string function, Variable variable)
    {
        // Constant blocks are computed with ParseConstant instead of the array routines.
        var opUsed = new FunctionVariable.NegateOperation((source) =>
        {
            //check for an already parsed constant
            return source.IsConstant ? new DataBlock(ParseConstant(
                            function, source.ConstantValue), source.IsFrequency)
            : ParseFunctionOnSource(function, source);
        });

        // The function name plus the wrapped operand name makes the resulting variable's name.
        string varName = function + WrapAbsName(variable);

        return new FunctionVariable(variable, opUsed, varName, variable.IsFrequency);
    }
}
