using System.Collections.Generic;
using System.Drawing;
using Velbebex.Common.Dal;

/// <summary>
/// A maths channel: its samples are its formula computed by the formula engine over the samples of
/// the window's other channels in the same capture. Channels are named in formulas by letter ({A}).
/// </summary>
internal class ChannelNode : ChannelSource
{
    private readonly MathsFormula formula;
    private readonly ChannelRepository repository;
    private readonly IDeviceModel model;
    private bool enabled = true;

    public ChannelNode(int session, MathsFormula formula, ChannelRepository repository, IDeviceModel model)
        : base(session, -1, null, formula.Colour)
    {
        this.formula = formula;
        this.repository = repository;
        this.model = model;
    }

    public string GetId()
    {
        return formula.Name;
    }

    public MathsFormula Formula
    {
        get { return formula; }
    }

    public override bool IsEnabled
    {
        get { return enabled; }
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// The formula over this capture, or null when it names a channel that has no samples in it.
    /// </summary>
    public override IBufferIndexSet a(CaptureSignature signature)
    {
        List<Variable> channels = new List<Variable>();
        foreach (ChannelSource source in repository.lsr())
        {
            if (source.IsDevice && source.IsEnabled)
            {
                ChannelResult samples = source.a(signature) as ChannelResult;
                if (samples != null && samples.GetValues() != null)
                {
                    channels.Add(new ChannelVariable(((char)('A' + source.Channel)).ToString(), samples.GetValues(), model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6f));
                }
            }
        }
        Variable result = new VariableRepository(channels).GetVariable(formula);
        if (result == null || !result.CanEvaluate(0))
        {
            return null;
        }
        DataBlock block = result.Evaluate(true, 0)[0];
        float[] values = block.IsConstant ? new float[] { block.Constant } : block.Data;
        return new ChannelResult(new NonEquidistantArray(values, block.Unit ?? EngineeringUnit.Volts), new IndexRange(0, (uint)values.Length - 1), 0);
    }

    /// <summary>
    /// One channel's samples of a capture as a variable of the formula engine.
    /// </summary>
    private class ChannelVariable : Variable
    {
        private readonly string name;
        private readonly float[] volts;
        private readonly float interval;

        public ChannelVariable(string name, float[] volts, float interval)
        {
            this.name = name;
            this.volts = volts;
            this.interval = interval;
        }

        public string Name { get { return name; } }
        public string LocalisedName { get { return name; } }
        public bool IsConstant { get { return false; } }
        public bool IsFrequency { get { return false; } }
        public uint NumDataSources { get { return 1; } }

        public bool CanEvaluate(uint bufferIndex)
        {
            return volts.Length > 0;
        }

        public DataBlock[] Evaluate(bool calculateResult, uint bufferIndex)
        {
            float min = float.MaxValue, max = float.MinValue;
            foreach (float v in volts)
            {
                min = System.Math.Min(min, v);
                max = System.Math.Max(max, v);
            }
            Range<float> range = new Range<float>(min, max);
            NumberArray axis = new EquidistantNumberArray(0, interval, volts.Length, EngineeringUnit.Seconds);
            return new DataBlock[] { new DataBlock((float[])volts.Clone(), range, range, EngineeringUnit.Volts, new Range<int>(0, volts.Length - 1), axis, false) };
        }
    }
}
