using System;
using System.Collections.Generic;
using System.Drawing;

using Velbebex;

/// <summary>
/// The graph's axes: the time axis plus one presenter per series, in the order the series were added.
/// </summary>
internal class AxisSet : IDisposable {
	public AxisSet(AxisPresenter timeAxis, AxisFactoriser factoriser, INumberFormatter numberFormatter, ViewBounds bounds, PointScale pointScale,
		AxisLabelFactory labelFactory, UnitChangeNotifier units, AppearanceProxy appearance, GraphView graph) {
		this.timeAxis = timeAxis;
		this.factoriser = factoriser;
		this.numberFormatter = numberFormatter;
		this.bounds = bounds;
		this.pointScale = pointScale;
		this.labelFactory = labelFactory;
		this.units = units;
		this.appearance = appearance;
		this.graph = graph;
	}
	public AxisPresenter TimeAxis() {
		return timeAxis;
	}
	public AxisView TimeAxisView() {
		return timeAxis.AxisView;
	}
	public AxisFactoriser AxisFactoriser() {
		return factoriser;
	}
	public INumberFormatter NumberFormatter() {
		return numberFormatter;
	}
	public IEnumerable<Series> AllSeries() {
		return order;
	}
	/// <summary>
	/// Null when the series has no axis in this set.
	/// </summary>
	public AxisPresenter FindRenderer(Series series) {
		AxisPresenter presenter;
		if (series != null && presenters.TryGetValue(series, out presenter)) {
			return presenter;
		}
		return null;
	}
	public AxisView ViewFor(Series series) {
		AxisPresenter presenter = FindRenderer(series);
		return presenter == null ? null : presenter.AxisView;
	}
	public Series FindSeries(IChannelSource source) {
		foreach (Series series in order) {
			if (series.IsSourceOf(source)) {
				return series;
			}
		}
		return null;
	}
	public void AddAxis(Series series) {
		if (!presenters.ContainsKey(series)) {
			presenters.Add(series, new AxisPresenter(series, factoriser, numberFormatter, bounds, pointScale, labelFactory, units, appearance, graph));
			presenters[series].AxisView.SetVerticalTransform(graph.GetYTransform());
			order.Add(series);
		}
	}
	/// <summary>
	/// Keeps the axes of series still present, disposes those of series that are gone and adds the new ones.
	/// </summary>
	public void SetSeries(ICollection<Series> series) {
		foreach (Series old in order.ToArray()) {
			if (!series.Contains(old)) {
				presenters[old].Dispose();
				presenters.Remove(old);
				order.Remove(old);
			}
		}
		foreach (Series item in series) {
			AddAxis(item);
		}
	}
	public void SetHeight(float height) {
		size = new SizeF(size.Width, height);
	}
	public void SetTimeView(AxisRowView view) {
		timeAxis.AxisView.SetGraphTransform(view.Transform());
	}
	public void SetPlotArea(RectangleF area) {
		plotArea = area;
		size = area.Size;
	}
	/// <summary>
	/// Gives every series axis the plot height and its channel's span (negative: values grow upward),
	/// then measures and arranges it against the plot area. A spectrum view's axes span its values
	/// in the view's unit: ±180 degrees (phase), 0 V to the channel's range (linear), or 160 dB down
	/// from the range's level in dB of the log unit's reference (logarithmic).
	/// </summary>
	public void Arrange() {
		foreach (Series series in order) {
			presenters[series].AxisView.Step = (float)pointScale.ToAxisUnits(size.Height);
			SpectrumSettings spectrum = graph.Spectrum;
			if (spectrum == null) {
				presenters[series].AxisView.Transform.SetSpan(-2 * series.Range());
			} else if (spectrum.GetDisplayMode() == FftProcessor.FFTMode.Phase) {
				presenters[series].AxisView.Transform.SetSpan(-360);
			} else if (spectrum.GetScaleType() == 0) {
				presenters[series].AxisView.Transform.SetSpan(-160, 20 * Math.Log10(series.Range() / spectrum.GetLogReference()) - 80);
			} else {
				presenters[series].AxisView.Transform.SetSpan(-series.Range(), series.Range() / 2);
			}
			presenters[series].Measure(size, 0f);
			presenters[series].Arrange(plotArea.Location, size);
		}
	}
	public void Dispose() {
		foreach (AxisPresenter presenter in presenters.Values) {
			presenter.Dispose();
		}
		presenters.Clear();
		order.Clear();
	}
	private readonly AxisPresenter timeAxis;
	private readonly AxisFactoriser factoriser;
	private readonly INumberFormatter numberFormatter;
	private readonly ViewBounds bounds;
	private readonly PointScale pointScale;
	private readonly AxisLabelFactory labelFactory;
	private readonly UnitChangeNotifier units;
	private readonly AppearanceProxy appearance;
	private readonly GraphView graph;
	private readonly Dictionary<Series, AxisPresenter> presenters = new Dictionary<Series, AxisPresenter>();
	private readonly List<Series> order = new List<Series>();
	private RectangleF plotArea;
	private SizeF size;
}
