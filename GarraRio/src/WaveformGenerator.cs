/*
 * Fills a WaveformEditor's samples with standard shapes or with a drawn line. Generate clears the
 * samples, then the chosen shape builds a value from -1 to 1 for each index, scales it by half the
 * RoundedDifference of the max and min voltages, shifts it by their Midpoint and writes it with
 * SetSample. DrawLine instead writes through SetSampleAt, which maps pixel rows to voltages using
 * the editor's Height.
 */
using System;
using System.Drawing;
using AWGWaveType = Velbebex.GarraRio.Toolbars.Siggen.ArbitraryWaveformGenerator.AWGWaveType;

internal class WaveformGenerator
{
	private readonly WaveformEditor editor;

	public WaveformGenerator(WaveformEditor smartView)
	{
		this.editor = smartView;
	}

	public void Generate(AWGWaveType waveType)
	{
		this.editor.ClearSamples();
		switch (waveType)
		{
		// Any type without a case, such as NONE, UNKNOWN, MANUALDRAW or BITSTREAM, leaves the
		// all-zero samples from ClearSamples.
		default:
			return;
		case AWGWaveType.SINE:
			this.GenerateSine();
			return;
		case AWGWaveType.SQUARE:
			this.GenerateSquare();
			return;
		case AWGWaveType.TRIANGLE:
			this.GenerateTriangle();
			return;
		case AWGWaveType.RAMPUP:
			this.GenerateRampUp();
			return;
		case AWGWaveType.RAMPDOWN:
			this.GenerateRampDown();
			return;
		case AWGWaveType.EXPONENTIAL:
			this.GenerateExponential();
			return;
		}
	}

	public void DrawLine(PointF start, PointF end)
	{
		// One point per integer column between the ends, both included. Example: (2,10) to (5,4)
		// gives count 4, x = 2, 3, 4, 5 and slope -2, so y = 10, 8, 6, 4.
		int count = Math.Abs((int)end.X - (int)start.X) + 1;
		PointF[] points = new PointF[count];
		int index = 0;
		for (int i = 0; i < count; i++)
		{
			points[index] = default(PointF);
			if (end.X > start.X)
			{
				points[index].X = (float)((int)start.X + i);
			}
			else if (end.X < start.X)
			{
				points[index].X = (float)((int)end.X + i);
			}
			else if (end.Y < start.Y)
			{
				points[index].X = start.X;
			}
			else
			{
				// Reached only when both x values are equal; identical end points return here
				// without writing any sample.
				if (!(end.Y > start.Y))
				{
					return;
				}
				points[index].X = start.X;
			}
			float deltaY = end.Y - start.Y;
			float deltaX = end.X - start.X;
			float y;
			// Slope-intercept form y = m·x + (start.Y - m·start.X); with equal x there is no
			// slope, and the single point keeps start.Y.
			if (end.X != start.X)
			{
				y = deltaY / deltaX * points[index].X + (start.Y - deltaY / deltaX * start.X);
			}
			else
			{
				y = start.Y;
			}
			points[index].Y = y;
			index++;
		}
		foreach (PointF point in points)
		{
			this.editor.SetSampleAt(point.X, point.Y, this.editor.Height);
		}
	}

	private void GenerateSquare()
	{
		float samplesPerCycle = (float)this.editor.Waveform.DataSettings.NumSamples / (float)this.editor.Waveform.DataSettings.NumCycles;
		for (int i = 0; i < this.editor.Waveform.DataSettings.NumSamples; i++)
		{
			float position = (float)i / samplesPerCycle;
			// Example with 1024 samples and 2 cycles, so 512 samples per cycle: i = 100 gives
			// fraction 0.195, at or below duty 0.5, so +1; i = 300 gives 0.586, so -1.
			float value = ((!(position - (float)Math.Truncate(position) <= this.editor.Waveform.DataSettings.DutyCycle)) ? (-1f) : 1f);
			float amplitude = WaveformMath.RoundedDifference(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			float offset = WaveformMath.Midpoint(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			value *= amplitude / 2f;
			value += offset;
			this.editor.SetSample(i, value);
		}
	}

	private void GenerateTriangle()
	{
		float samplesPerCycle = (float)this.editor.Waveform.DataSettings.NumSamples / (float)this.editor.Waveform.DataSettings.NumCycles;
		for (int i = 0; i < this.editor.Waveform.DataSettings.NumSamples; i++)
		{
			float value;
			float phase = (float)((double)((float)i / samplesPerCycle) - Math.Truncate((float)i / samplesPerCycle));
			// Rises from -1 to 1 over the duty fraction, then falls back. Example with duty 0.5:
			// phase 0.25 gives 0 on the way up and phase 0.75 gives 0 on the way down. The duty >
			// 0 check keeps a zero duty from dividing by zero and sends every phase to the falling
			// branch.
			if (phase <= this.editor.Waveform.DataSettings.DutyCycle && this.editor.Waveform.DataSettings.DutyCycle > 0f)
			{
				value = 2f * phase / this.editor.Waveform.DataSettings.DutyCycle - 1f;
			}
			else
			{
				value = 1f - 2f * (phase - this.editor.Waveform.DataSettings.DutyCycle) / (1f - this.editor.Waveform.DataSettings.DutyCycle);
			}
			float amplitude = WaveformMath.RoundedDifference(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			float offset = WaveformMath.Midpoint(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			value *= amplitude / 2f;
			value += offset;
			this.editor.SetSample(i, value);
		}
	}

	private void GenerateSine()
	{
		for (int i = 0; i < this.editor.Waveform.DataSettings.NumSamples; i++)
		{
			// Example with 2 cycles over 1024 samples: i = 128 gives 0.25 and sin(π/2) = 1; i =
			// 256 gives 0.5 and sin(π) = 0.
			float value = (float)i * (float)this.editor.Waveform.DataSettings.NumCycles / (float)this.editor.Waveform.DataSettings.NumSamples;
			value = (float)Math.Sin(2.0 * (double)value * Math.PI);
			float amplitude = WaveformMath.RoundedDifference(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			float offset = WaveformMath.Midpoint(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			value *= amplitude / 2f;
			value += offset;
			this.editor.SetSample(i, value);
		}
	}

	private void GenerateRampUp()
	{
		for (int i = 0; i < this.editor.Waveform.DataSettings.NumSamples; i++)
		{
			float value = (float)(i * 2) * (float)this.editor.Waveform.DataSettings.NumCycles / (float)this.editor.Waveform.DataSettings.NumSamples;
			// Example with 2 cycles over 1024 samples: i = 256 gives 1, so 0; i = 512 gives 2,
			// which wraps to -1 as the second cycle starts.
			value = value % 2f - 1f;
			float amplitude = WaveformMath.RoundedDifference(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			float offset = WaveformMath.Midpoint(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			value *= amplitude / 2f;
			value += offset;
			this.editor.SetSample(i, value);
		}
	}

	private void GenerateRampDown()
	{
		for (int i = 0; i < this.editor.Waveform.DataSettings.NumSamples; i++)
		{
			float value = (float)(i * 2) * (float)this.editor.Waveform.DataSettings.NumCycles / (float)this.editor.Waveform.DataSettings.NumSamples;
			// Same phase as the ramp up, counted down: with 2 cycles over 1024 samples, i = 0 and
			// i = 512 give 1 and i = 256 gives 0.
			value = 1f - value % 2f;
			float amplitude = WaveformMath.RoundedDifference(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			float offset = WaveformMath.Midpoint(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			value *= amplitude / 2f;
			value += offset;
			this.editor.SetSample(i, value);
		}
	}

	private void GenerateExponential()
	{
		float samplesPerCycle = (float)this.editor.Waveform.DataSettings.NumSamples / (float)this.editor.Waveform.DataSettings.NumCycles;
		for (int i = 0; i < this.editor.Waveform.DataSettings.NumSamples; i++)
		{
			float value;
			float phase = (float)((double)((float)i / samplesPerCycle) - Math.Truncate((float)i / samplesPerCycle));
			// The rising part is 1 - 2e^(-4v), with v running from 0 to 2 across the duty fraction
			// and starting at -1; after it, 2e^(-4v) - 1 decays from 1. Example with duty 0.5:
			// phase 0.25 gives v = 1 and about 0.963. Unlike the triangle, the comparison here is
			// strict.
			if (phase < this.editor.Waveform.DataSettings.DutyCycle && this.editor.Waveform.DataSettings.DutyCycle > 0f)
			{
				value = 2f * phase / this.editor.Waveform.DataSettings.DutyCycle;
				value = -1f * (float)(2.0 * Math.Exp(0f - 4f * (value % 2f)) - 1.0);
			}
			else
			{
				value = 2f * (phase - this.editor.Waveform.DataSettings.DutyCycle) / (1f - this.editor.Waveform.DataSettings.DutyCycle);
				value = (float)(2.0 * Math.Exp(0f - 4f * (value % 2f)) - 1.0);
			}
			float amplitude = WaveformMath.RoundedDifference(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			float offset = WaveformMath.Midpoint(this.editor.Waveform.DataSettings.MaxVoltage, this.editor.Waveform.DataSettings.MinVoltage);
			value *= amplitude / 2f;
			value += offset;
			this.editor.SetSample(i, value);
		}
	}
}
