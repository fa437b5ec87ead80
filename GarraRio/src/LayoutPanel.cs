using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Panel that shows where a scaled range lies within an input range.
/// Changes to the ranges can be animated.
/// </summary>
internal partial class LayoutPanel : System.Windows.Forms.Panel
{
	#region Private Variables

	// Colours
	private Color lightColor;
	private Color lightShadeColor;
	private Color neutralColor;
	private Color scaledColor;
	private Color outOfRangeColor;
	private Color outOfRangeShadeColor;
	private Color backgroundFill;
	private Color borderColor;
	private Color textColor;
	private Color scaledFillColor;
	private Color scaledShadeColor;

	// Fonts
	private Font labelFont;
	private Font valueFont;

	// Range values
	private float minimum;
	private float maximum;
	private float cMinimum;
	private float cMaximum;

	// Animation
	private System.Windows.Forms.Timer animationTimer;
	private int _animationLength;
	private int _animationStartTime;
	private float _startMinimum;
	private float _startMaximum;
	private float _startCMinimum;
	private float _startCMaximum;
	private float _minimumDistance;
	private float _maximumDistance;
	private float _cMinimumDistance;
	private float _cMaximumDistance;
	private float _currentMinimum;
	private float _currentMaximum;
	private float _currentCMinimum;
	private float _currentCMaximum;

	// Text Stuff
	private string InputLabel;
	private string UsedLabel;
	private string InvalidLabel;

	// Help
	private float usedPercentage;

	// Calculated Variables
	private LayoutItem[] layoutItems;
	private int barHeight;
	private int barStart;
	private int valueHeight;
	private bool showValue;
	private bool showInputLabel;
	private bool showUsedLabel;

	// Bitmap
	private Bitmap _offscreenBitmap;

	// Events
	private EventHandler limitsChanged;

	#endregion

	#region Private Methods

	/// <summary>
	/// Stops any animation and resets the current values
	/// </summary>
	public void ResetRange()
	{
		// Stop the animation timer
		animationTimer.Stop();

		// Reset values
		minimum = -1;
		maximum = -1;
		cMinimum = -1;
		cMaximum = -1;

		// Update internal state
		UpdateComputedVariables();
		UpdateCalculations();

		// Force a redraw
		Invalidate();
	}

	/// <summary>
	/// Start an animation for a min, max, cmin, cmax set of values.
	/// </summary>
	public void AnimateTo(float nMin, float nMax, float nCMin, float nCMax)
	{
		// A running animation is cut off. The new one starts from the previous target values, not
		// from the in-between values on screen.
		StopAnimation();

		// To set the timer
		animationTimer.Interval = 10;
		// The animation lasts 600 ms, with a tick about every 10 ms.
		_animationLength = 600;

		// Set the current values for reference
		_startMinimum = minimum;
		_startMaximum = maximum;
		_startCMinimum = cMinimum;
		_startCMaximum = cMaximum;

		// Calculate the differences in distance
		_minimumDistance = CalculateDistance(nMin - minimum);
		_maximumDistance = CalculateDistance(nMax - maximum);
		_cMinimumDistance = CalculateDistance(nCMin - cMinimum);
		_cMaximumDistance = CalculateDistance(nCMax - cMaximum);

		// Now the setting the values properly
		minimum = nMin;
		maximum = nMax;
		cMinimum = nCMin;
		cMaximum = nCMax;

		_animationStartTime = Environment.TickCount;

		// Start it
		animationTimer.Start();
	}

	/*
	 * Function is calculated using the inverse of the sin equation.
	 * 
	 */
	private float CalculateDistance(float distance)
	{
		// Because sin(pi*L/2L) is sin(pi/2) = 1, this reduces to distance * pi / (2 * L). With L =
		// 600, a change of 100 becomes about 0.2618.
		return (distance * (float) Math.PI) / (2 * _animationLength * (float) Math.Sin((Math.PI * _animationLength) / (2 * _animationLength)));
	}

	/*
	 * This calculates the distance between the two with the given time
	 * 
	 */
	private float DistanceBetweenWithTime(float distance, int time)
	{
		// Sine ease-out: 2*L*d*sin(pi*t/2L)/pi. With d taken from CalculateDistance, t = L gives
		// the full change. For example, a change of 100 with L = 600 has covered about 70.7 at t =
		// 300.
		return (2 * _animationLength * distance * (float) Math.Sin((Math.PI * time) / (2 * _animationLength))) / (float) Math.PI;
	}

	/// <summary>
	/// Stops a currently running animation.  The animation will
	/// not resume.
	/// </summary>
	public void StopAnimation()
	{
		animationTimer.Stop();
		Invalidate();
	}

	/// <summary>
	/// This is the tick function that is called on each timer tick.
	/// </summary>
	private void TimerTick(object sender, System.EventArgs e)
	{
		// Subtracting tick counts still gives elapsed milliseconds when TickCount wraps, because
		// int arithmetic is unchecked by default.
		int currentTime = Environment.TickCount - _animationStartTime;

		if (currentTime > _animationLength)
		{
			// Stopping here clears animationTimer.Enabled, so the UpdateComputedVariables call
			// below lays out the target fields instead of the in-between values.
			animationTimer.Stop();
		}

		//
		// Update the animated values
		//
		_currentMinimum = _startMinimum + DistanceBetweenWithTime(_minimumDistance, currentTime);
		_currentMaximum = _startMaximum + DistanceBetweenWithTime(_maximumDistance, currentTime);
		_currentCMinimum = _startCMinimum + DistanceBetweenWithTime(_cMinimumDistance, currentTime);
		_currentCMaximum = _startCMaximum + DistanceBetweenWithTime(_cMaximumDistance, currentTime);

		UpdateComputedVariables();
		UpdateCalculations();
		//
		// Redraw
		//
		Invalidate();
	}

	/// <summary>
	/// Recalculates the percentage of the input range covered by the scaled range.
	/// </summary>
	private void UpdateCalculations()
	{
		CalculateUsedPercentage(minimum, maximum, cMinimum, cMaximum);
	}

	private void CalculateUsedPercentage(float min, float max, float cMin, float cMax)
	{
		// Example: input 0..10 and scaled 2..5 overlap on 2..5, which gives 30 percent. A
		// zero-width input range counts as fully used.
		float inputRange = max - min;
		if (inputRange == 0)
		{
			usedPercentage = 100;
			return;
		}

		float overlapLow = Math.Max(cMin, min);
		float overlapHigh = Math.Min(cMax, max);
		// Disjoint ranges end here with 0, and so does an input range whose maximum is below its
		// minimum.
		if (overlapLow > overlapHigh)
		{
			usedPercentage = 0;
			return;
		}

		usedPercentage = (overlapHigh - overlapLow) * 100 / inputRange;
	}

	/// <summary>
	/// Whenever the size is changed this function must be called
	/// to recreate the bitmap.
	/// </summary>
	private void CreateBitmap()
	{
		// Bitmap rejects a zero width or height, so each side is kept at least one pixel.
		this._offscreenBitmap = new Bitmap(Math.Max(1, this.Width), Math.Max(1, this.Height));
	}

	/// <summary>
	/// Set all the text bit sizes and all that
	/// </summary>
	private void CalculateTextSize()
	{
		// Text is measured on the offscreen bitmap, so CreateBitmap must run before this.
		Graphics g = Graphics.FromImage(_offscreenBitmap);

		// Calculate the height of the text
		SizeF inLabelSize = g.MeasureString("0", labelFont);
		// valueHeight is measured with the label font and is the height given to each label line.
		valueHeight = (int)inLabelSize.Height;
		inLabelSize = g.MeasureString("0", valueFont);
		int valHeight = (int)inLabelSize.Height + 2;

		// Work out the totals, height of the value font, plus a little bit
		// of a gap, plus two lines for the labels
		int viewHeight = valHeight + 12;
		// Example: a label line of 13 and a value line of 15 give viewHeight 27, and two labels
		// need 27 + 2 * 15 = 57. At Height 60 the bar is 59 - 12 - 30 = 17 high and starts at 6 +
		// 15 = 21.
		showValue = this.Height >= viewHeight;

		// Show 0, 1 or 2 labels depending on the height
		showInputLabel = InputLabel.Length > 0;
		showUsedLabel = UsedLabel.Length > 0;
		int labelsToDraw = (showInputLabel ? 1 : 0) + (showUsedLabel ? 1 : 0);
		// Labels are shown all together or not at all. An empty label text takes no line.
		bool fits = this.Height >= viewHeight + labelsToDraw * (valueHeight + 2);
		showInputLabel &= fits;
		showUsedLabel &= fits;

		// And the overall height of the bar
		barHeight = this.Height - 1;
		if (showValue)
			barHeight -= 12;            //gives a 12 via y gap between bottom of the track and the top of the first readout label.
		if (fits)
			barHeight -= (labelsToDraw * (valueHeight + 2));        //the height of the track.

		// ... the start offset ...
		barStart = showValue ? 6 : 0;
		barStart += showUsedLabel ? valueHeight + 2 : 0;

		// ... need to align the box as well
		UpdateComputedVariables();
	}

	/// <summary>
	/// This function takes our current data and makes a number of
	/// layout items that will be drawn to the display.
	/// </summary>
	private void UpdateComputedVariables()
	{
		// Positions use barStart and barHeight from the last CalculateTextSize.
		float tempMin = minimum;
		float tempMax = maximum;
		float tempCMin = cMinimum;
		float tempCMax = cMaximum;

		// While animating use the in-between values
		if (animationTimer.Enabled)
		{
			tempMin = _currentMinimum;
			tempMax = _currentMaximum;
			tempCMin = _currentCMinimum;
			tempCMax = _currentCMaximum;
		}

		ArrayList vals = new ArrayList();

		// Do some calculations for the widths
		float inputRange = tempMax - tempMin;
		// The bar spans the union of both ranges, so a scaled range reaching outside the input
		// range shrinks the input's share of the width.
		float tempLow = Math.Min(tempCMin, tempMin);
		float tempHigh = Math.Max(tempCMax, tempMax);
		float range = tempHigh - tempLow;
		float offRangeLeft = tempCMin - tempMin;
		float offRangeRight = tempMax - tempCMax;

		// Check to make sure the ranges are valid first
		if (inputRange <= 0 || range <= 0 || tempCMax - tempCMin < 0)
		{
			layoutItems = new LayoutItem[0];
			return;
		}

		LayoutItem item;

		// Pixel sizes are span / range of Width. Example: Width 200, input 0..10 and scaled 15..20
		// give range 20 and an OutOfRange part 50 wide.
		if (tempCMin > tempMax)
		{
			// Scaled range lies wholly above the input range
			int width = (int)(this.Width * (Math.Abs(tempCMax - tempCMin) / range));
			item = new LayoutItem(this.Width - width, barStart, this.Width, barHeight, LayoutItemKind.OutOfRange);
			vals.Add(item);

			item = new LayoutItem(0, barStart, this.Width - width, barHeight, LayoutItemKind.Unused);
			vals.Add(item);
		}
		else if (tempCMax < tempMin)
		{
			// Scaled range lies wholly below the input range
			int width = (int)(this.Width * (Math.Abs(tempCMax - tempCMin) / range));
			item = new LayoutItem(0, barStart, width, barHeight, LayoutItemKind.OutOfRange);
			vals.Add(item);

			item = new LayoutItem(width, barStart, this.Width, barHeight, LayoutItemKind.Unused);
			vals.Add(item);
		}
		else
		{
			// Example: Width 200, input 0..10 and scaled 2..6 give range 10 with left 40 and right
			// 80, both Unused, and the Used part between them. Scaled -5..10 gives range 15 and an
			// OutOfRange left part of 66.
			int left = (int)(this.Width * (Math.Abs(offRangeLeft) / range));
			int right = (int)(this.Width * (Math.Abs(offRangeRight) / range));

			// A positive offset means the scaled range starts inside the input range, and a
			// negative one means it starts before it. Zero adds no item.
			if (offRangeLeft > 0)
			{
				item = new LayoutItem(0, barStart, left, barHeight, LayoutItemKind.Unused);
				vals.Add(item);
			}
			else if (offRangeLeft < 0)
			{
				item = new LayoutItem(0, barStart, left, barHeight, LayoutItemKind.OutOfRange);
				vals.Add(item);
			}

			if (offRangeRight > 0)
			{
				item = new LayoutItem(this.Width - right, barStart, this.Width, barHeight, LayoutItemKind.Unused);
				vals.Add(item);
			}
			else if (offRangeRight < 0)
			{
				item = new LayoutItem(this.Width - right, barStart, this.Width, barHeight, LayoutItemKind.OutOfRange);
				vals.Add(item);
			}

			item = new LayoutItem(left, barStart, this.Width - (right + left), barHeight, LayoutItemKind.Used);
			vals.Add(item);
		}

		layoutItems = (LayoutItem[])vals.ToArray(typeof(LayoutItem));
	}

	#endregion

	#region Constructor & Destructor
	/// <summary>
	/// Default constructor
	/// </summary>
	public LayoutPanel()
	{
		// Set the defaults...
		InputLabel = "{Input Range}";
		UsedLabel = "{Scaled Range}";
		InvalidLabel = "{Range not valid}";
		lightColor = Color.LimeGreen;
		lightShadeColor = Color.ForestGreen;
		neutralColor = Color.Gray;
		scaledColor = Color.Silver;
		outOfRangeColor = Color.Red;
		outOfRangeShadeColor = Color.Firebrick;
		backgroundFill = Color.White;
		borderColor = Color.Black;
		textColor = Color.Black;
		scaledFillColor = Color.DarkKhaki;
		scaledShadeColor = Color.Olive;

		// Set the fonts
		labelFont = new Font(FontFamily.GenericSansSerif, 8.25f, GraphicsUnit.Point);
		valueFont = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Bold, GraphicsUnit.Point);

		// Animations
		minimum = 0;
		maximum = 0;
		cMinimum = 0;
		cMaximum = 0;
		// The timer must exist before CalculateTextSize below, because that path reads
		// animationTimer.Enabled.
		animationTimer = new System.Windows.Forms.Timer();
		animationTimer.Tick += new System.EventHandler(this.TimerTick);

		// CalculateTextSize replaces this with an empty array, since all-zero limits form an
		// invalid range.
		layoutItems = null;

		usedPercentage = 100;

		// The bitmap comes first because CalculateTextSize measures text on it.
		CreateBitmap();

		CalculateTextSize();
	}

	#endregion

	#region Event Handlers

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		// The background is painted into the offscreen bitmap, not onto the control.
		Graphics g = Graphics.FromImage(_offscreenBitmap);
		PaintEventArgs pea = new PaintEventArgs(g, e.ClipRectangle);
		base.OnPaintBackground(pea);
		g.Dispose();
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);

		// Recreate the bitmap
		CreateBitmap();

		// Work the new text locations
		CalculateTextSize();
	}
	protected override void OnResize(EventArgs e)
	{
		base.OnResize (e);

		// Recreate the bitmap
		CreateBitmap();

		// Work the new text locations
		CalculateTextSize();
	}
	#endregion

	#region Filled Properties

	/// <summary>
	/// The background fill colour
	/// </summary>
	public Color GetBackgroundFill()
	{
		return backgroundFill;
	}

	public void SetBackgroundFill(Color value)
	{
		backgroundFill = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The colour of the text
	/// </summary>
	public Color GetTextColor()
	{
		return textColor;
	}

	public void SetTextColor(Color value)
	{
		textColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The light colour.  Must not be Empty.
	/// </summary>
	public Color GetLightColor()
	{
		return lightColor;
	}

	public void SetLightColor(Color value)
	{
		// Color.Empty is rejected with ArgumentException.
		if (value == Color.Empty)
			throw new ArgumentException("The light color must not be empty", "value");
		lightColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The shade that goes with the light colour
	/// </summary>
	public Color GetLightShadeColor()
	{
		return lightShadeColor;
	}

	public void SetLightShadeColor(Color value)
	{
		lightShadeColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The neutral colour.  Must not be Empty.
	/// </summary>
	public Color GetNeutralColor()
	{
		return neutralColor;
	}

	public void SetNeutralColor(Color value)
	{
		if (value == Color.Empty)
			throw new ArgumentException("The light color must not be empty", "value");
		neutralColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The colour of the scaled range
	/// </summary>
	public Color GetScaledColor()
	{
		return scaledColor;
	}

	public void SetScaledColor(Color value)
	{
		scaledColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The colour used for the part that is out of range.  Must not be Empty.
	/// </summary>
	public Color GetOutOfRangeColor()
	{
		return outOfRangeColor;
	}

	public void SetOutOfRangeColor(Color value)
	{
		if (value == Color.Empty)
			throw new ArgumentException("The light color must not be empty", "value");
		outOfRangeColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The shade that goes with the out of range colour
	/// </summary>
	public Color GetOutOfRangeShadeColor()
	{
		return outOfRangeShadeColor;
	}

	public void SetOutOfRangeShadeColor(Color value)
	{
		outOfRangeShadeColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The fill colour of the scaled range
	/// </summary>
	public Color GetScaledFillColor()
	{
		return scaledFillColor;
	}

	public void SetScaledFillColor(Color value)
	{
		scaledFillColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The shade colour of the scaled range
	/// </summary>
	public Color GetScaledShadeColor()
	{
		return scaledShadeColor;
	}

	public void SetScaledShadeColor(Color value)
	{
		scaledShadeColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The colour of the border
	/// </summary>
	public Color GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(Color value)
	{
		borderColor = value;
		OnStyleChanged(EventArgs.Empty);
		Invalidate();
	}

	/// <summary>
	/// The font used for the main labels
	/// </summary>
	public Font GetLabelFont()
	{
		return labelFont;
	}

	public void SetLabelFont(Font value)
	{
		labelFont = value;
		OnStyleChanged(EventArgs.Empty);
		// Text sizes depend on the fonts, so the layout is worked out again.
		CalculateTextSize();
		Invalidate();
	}

	/// <summary>
	/// The bold font used for the values.
	/// </summary>
	public Font GetBoldLabelFont()
	{
		return valueFont;
	}

	public void SetBoldLabelFont(Font value)
	{
		valueFont = value;
		OnStyleChanged(EventArgs.Empty);
		CalculateTextSize();
		Invalidate();
	}
	#endregion

	#region Ranged Values

	/// <summary>
	/// The smallest value of the input range.  This is the outside
	/// value.
	/// </summary>
	public float GetTargetMinimum()
	{
		return minimum;
	}

	public void SetTargetMinimum(float value)
	{
		// The animation stops first, so the layout uses the new field values. limitsChanged fires
		// before UsedPercent is recalculated, so a handler reading it sees the previous
		// percentage.
		StopAnimation(); minimum = value; OnLimitsChanged(EventArgs.Empty); UpdateCalculations(); CalculateTextSize(); Invalidate();
	}

	/// <summary>
	/// The upper most value of the input range.  This is the outside
	/// value.
	/// </summary>
	public float GetTargetMaximum()
	{
		return maximum;
	}

	public void SetTargetMaximum(float value)
	{
		StopAnimation(); maximum = value; OnLimitsChanged(EventArgs.Empty); UpdateCalculations(); CalculateTextSize(); Invalidate();
	}

	/// <summary>
	/// The lower limit of the scaled range.  This is the inside value.
	/// </summary>
	public float GetTargetScaledMinimum()
	{
		return cMinimum;
	}

	public void SetTargetScaledMinimum(float value)
	{
		StopAnimation(); cMinimum = value; OnLimitsChanged(EventArgs.Empty); UpdateCalculations(); CalculateTextSize(); Invalidate();
	}

	/// <summary>
	/// The upper most value of the scaled range.  This is the inside
	/// value.
	/// </summary>
	public float GetTargetScaledMaximum()
	{
		return cMaximum;
	}

	public void SetTargetScaledMaximum(float value)
	{
		StopAnimation(); cMaximum = value; OnLimitsChanged(EventArgs.Empty); UpdateCalculations(); CalculateTextSize(); Invalidate();
	}

	/// <summary>
	/// The percentage of the input range that is covered by the scaled
	/// range.
	/// </summary>
	public float GetUsedPercent()
	{
		return usedPercentage;
	}

	/// <summary>
	/// The text to drawn above the input range labels.
	/// </summary>
	[Category("Appearance"),
	Localizable(true),
	Description("Text displayed on the input range label")]
	public string InputRangeLabel
	{
		get { return InputLabel; }
		set 
		{
			// Only an actual change triggers re-measuring. Whether a label is empty decides how
			// many label lines the layout reserves.
			if (InputLabel != value)
			{
				InputLabel = value;
				OnStyleChanged(EventArgs.Empty);
				CalculateTextSize();
				Invalidate();
			}
		}
	}

	/// <summary>
	/// The text to drawn above the scaled range labels.
	/// </summary>
	[Localizable(true)]
	[Description("Text displayed on the used range label")]
	[Category("Appearance")]
	public string UsedRangeLabel
	{
		get { return UsedLabel; }
		set
		{
			if (UsedLabel != value)
			{
				UsedLabel = value;
				OnStyleChanged(EventArgs.Empty);
				CalculateTextSize();
				Invalidate();
			}
		}
	}

	/// <summary>
	/// The text to drawn above the bar if the input range is invalid
	/// </summary>
	[Category("Appearance")]
	[Description("Text displayed on the bar when an invalid range is used")]
	[Localizable(true)]
	public string InvalidRangeLabel
	{
		get { return InvalidLabel; }
		set
		{
			if (InvalidLabel != value)
			{
				InvalidLabel = value;
				OnStyleChanged(EventArgs.Empty);
				CalculateTextSize();
				Invalidate();
			}
		}
	}

	#endregion

	/// <summary>
	/// Synchronized locks on the panel instance while the handler list is changed.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddLimitsChanged(EventHandler handler)
	{
		limitsChanged += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveLimitsChanged(EventHandler handler)
	{
		limitsChanged -= handler;
	}

	protected virtual void OnLimitsChanged(EventArgs e)
	{
		if (limitsChanged != null)
		{
			limitsChanged(this, e);
		}
	}
}
