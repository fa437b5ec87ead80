using System;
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
        : base(session, session, null, formula.Colour)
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
    /// Reads the formula over the window's channels: one the formula engine can't read throws.
    /// </summary>
    public void Parse()
    {
        if (Variables(null).GetVariable(formula) == null)
        {
            throw new FormatException(string.Format("The formula {0} can't be read.", formula.Formula));
        }
    }

    /// <summary>
    /// The formula over this capture, or null when it names a channel that has no samples in it.
    /// </summary>
    public override IBufferIndexSet a(CaptureSignature signature)
    {
        Variable result = Variables(signature).GetVariable(formula);
        if (result == null || !result.CanEvaluate(0))
        {
            return null;
        }
        DataBlock block = result.Evaluate(true, 0)[0];
        float[] values = block.IsConstant ? new float[] { block.Constant } : block.Data;
        return new ChannelResult(new NonEquidistantArray(values, block.Unit ?? EngineeringUnit.Volts), new IndexRange(0, (uint)values.Length - 1), 0);
    }

    /// <summary>
    /// The ± range of the channel's axis: the formula's own range, else the range the formula engine
    /// calculates from the ranges of the channels it names.
    /// </summary>
    public float GetRange()
    {
        Range<float> range = formula.Range ?? new FormulaItem(Variables(null), formula).GetCalculatedRange();
        return range == null ? 0f : System.Math.Max(System.Math.Abs(range.Min), System.Math.Abs(range.Max));
    }

    /// <summary>
    /// The window's enabled device channels as variables named by letter: their samples of the
    /// capture, or (no capture) only their ranges.
    /// </summary>
    private VariableRepository Variables(CaptureSignature signature)
    {
        List<Variable> channels = new List<Variable>();
        foreach (ChannelSource source in repository.lsr())
        {
            if (source.IsDevice && source.IsEnabled)
            {
                ChannelResult samples = signature == null ? null : source.a(signature) as ChannelResult;
                if (signature == null || (samples != null && samples.GetValues() != null))
                {
                    float range = model.ChannelConfig(source.Channel).ProbeRange.ScaledRange.Max.GetValueOrDefault();
                    channels.Add(new ChannelVariable(((char)('A' + source.Channel)).ToString(), samples == null ? null : samples.GetValues(), model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6f, new Range<float>(-range, range)));
                }
            }
        }
        return new VariableRepository(channels);
    }

    /// <summary>
    /// One channel's samples of a capture as a variable of the formula engine.
    /// </summary>
    private class ChannelVariable : Variable
    {
        private readonly string name;
        private readonly float[] volts;
        private readonly float interval;
        private readonly Range<float> range;

        public ChannelVariable(string name, float[] volts, float interval, Range<float> range)
        {
            this.name = name;
            this.volts = volts;
            this.interval = interval;
            this.range = range;
        }

        public string Name { get { return name; } }
        public string LocalisedName { get { return name; } }
        public bool IsConstant { get { return false; } }
        public bool IsFrequency { get { return false; } }
        public uint NumDataSources { get { return 1; } }

        public bool CanEvaluate(uint bufferIndex)
        {
            return volts == null || volts.Length > 0;
        }

        /// <summary>
        /// The samples with the channel's ± range; without samples (a range-only evaluation) the range alone.
        /// </summary>
        public DataBlock[] Evaluate(bool calculateResult, uint bufferIndex)
        {
            float[] data = volts == null ? null : (float[])volts.Clone();
            NumberArray axis = new EquidistantNumberArray(0, interval, data == null ? 0 : data.Length, EngineeringUnit.Seconds);
            return new DataBlock[] { new DataBlock(data, range, range, EngineeringUnit.Volts, new Range<int>(0, data == null ? 0 : data.Length - 1), axis, false) };
        }
    }
}
