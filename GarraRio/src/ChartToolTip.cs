using System.Collections.Generic;
using System.Drawing;

internal class ChartToolTip : IToolTipLocatable
{
	private Point hitPoint;

	public void SetHoverPoint(Point p)
	{
		this.hitPoint = p;
	}

	/// <summary>
	///  Gets the tooltip text to display.
	/// </summary>
	/// <returns>String of tooltip text.</returns>
	public string GetToolTip()
	{
		GraphView graph = ChartContext.Instance.Model.GraphView;
		AxisTransform2 timeTransform = graph.Host.GetHorizontalTransform();
		// Sorted, so channel rows come out in key order after the time row.
		IDictionary<string, string> dictionary = new SortedDictionary<string, string>();

		// Time
		double time = timeTransform.ToAxisValue(hitPoint.X);
		string timeString = graph.Formatter.FormatValue(time);
		if (!string.IsNullOrEmpty(timeString))
		{
			dictionary.Add("Time", timeString);
		}

		if (!graph.HasSharedAxis())
		{
			foreach (Series axisData in graph.GetSeries())
			{
				AxisTransform2 transform = graph.Host.GetPointTransformFor(axisData);
				// NaN is passed when the series has no transform, and the formatter decides what
				// that prints.
				double voltage = double.NaN;
				if (transform != null)
				{
					voltage = transform.ToAxisValue(hitPoint.Y);
				}
				string voltageString = graph.Formatter.FormatValue(voltage, axisData);
				if (!string.IsNullOrEmpty(voltageString))
				{
					var axisDataKey = axisData.Name();
					// Equal keys get trailing spaces to stay unique. Two "A" series become "A" and
					// "A ", and the output trims the padding.
					while (dictionary.ContainsKey(axisDataKey))
					{
						axisDataKey = axisDataKey + " ";
					}
					dictionary.Add(axisDataKey, voltageString);
				}
				else if (dictionary.ContainsKey("Time"))
				{
					dictionary.Add(axisData.Name(), dictionary["Time"]);
					dictionary.Remove("Time");
				}
			}
		}

		System.Text.StringBuilder toolTip = new System.Text.StringBuilder();
		string timeColumn = string.Empty;

		// Lists have not been used as we want to place the "Time" item at the top of
		// the list, but the "X" axis item may not be the first item in Dictionary "dictionary".
		if (dictionary.ContainsKey("Time"))
		{
			// This is the XY list, so use CH1, CH2.
			if (!graph.HasSharedAxis())
			{
				// In multi-axis mode the time row has no label, only a leading tab.
				timeColumn = string.Format("\t{0}", dictionary["Time"]);
			}
			// This is the single list, so use Time instead.
			else
			{
				timeColumn = string.Format("{0}:\t{1}", Velbebex.GarraRio.Properties.Resources.Time,
				dictionary["Time"]);
			}
			toolTip.AppendLine(timeColumn);
			toolTip.AppendLine();
			dictionary.Remove("Time");
		}

		// Output the rest of the info
		foreach (KeyValuePair<string, string> pair in dictionary)
		{
			toolTip.AppendLine(string.Format("{0}:\t{1}", pair.Key.Trim(), pair.Value));
		}

		return toolTip.ToString();
	}

	#region Properties
	///<summary>
	///  Gets the hit location.
	///</summary>
	public ILocationProvider Location { get { return new SpecifiedPoint(hitPoint, LocationSpec.Both); } }
	#endregion
}
