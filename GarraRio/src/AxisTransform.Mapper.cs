using System;

/// <summary>
/// AxisTransform's other half: the linear value-to-pixel mapper and the change callbacks.
/// </summary>
internal partial class AxisTransform
{
	private Mapper mapper;

	private Action axisChanged;

	private Action scaleChanged;

	public void SetScreenBounds(IIndexBuffer<double> bounds)
	{
		this.screenBounds = bounds;
	}

	private Mapper CreateMapper(double origin, double pixelsPerUnit)
	{
		return new Mapper(origin, pixelsPerUnit);
	}

	private void OnTransformChanged()
	{
		this.NotifyPropertyChanged("Transform");
	}

	/// <summary>
	/// pixel = (value + origin) * pixelsPerUnit.
	/// </summary>
	private sealed class Mapper
	{
		private readonly double origin;
		private readonly double pixelsPerUnit;

		public Mapper(double origin, double pixelsPerUnit)
		{
			this.origin = origin;
			this.pixelsPerUnit = pixelsPerUnit;
		}

		public double GetGradient()
		{
			return pixelsPerUnit;
		}

		public double GetConstant()
		{
			return origin * pixelsPerUnit;
		}
	}
}
