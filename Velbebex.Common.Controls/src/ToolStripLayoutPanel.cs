/*
 * Lays out child tool strips in rows by logical slot, not by pixel location. Each strip is keyed
 * by a point whose Y picks the row and X the order within it. SetPosition walks the keys row by
 * row and packs strips left to right, and GetPreferredSize sums row heights the same way. New
 * strips take the next slot on row 255, and MoveToolStrip reassigns a slot. Strip events, panel
 * resize and DPI scaling all re-run SetPosition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

[ToolboxBitmap(typeof(ToolStripLayoutPanel))]
[ToolboxItemFilter("System.Windows.Forms")]
public partial class ToolStripLayoutPanel: ToolStripPanel
{
	/// <summary>
	/// Logical slot to strip. PointComparer makes enumeration run row by row, then left to right.
	/// </summary>
	readonly SortedDictionary<Point, ToolStrip> toolStripLocationSorted;
	readonly Dictionary<ToolStrip, Rectangle> toolStripBounds;

	/// <summary>
	/// Set while a strip is removed and re-added, so the events this raises don't re-enter
	/// SetPosition.
	/// </summary>
	volatile bool insideSetPosition;
	float deviceMultiplier = 1f;

	public ToolStripLayoutPanel()
	{
		toolStripBounds = new Dictionary<ToolStrip, Rectangle>();
		toolStripLocationSorted = new SortedDictionary<Point, ToolStrip>(new PointComparer());

		Padding = new Padding(0, 0, 0, 0);
		Margin = new Padding(1, 0, 1, 0);
		MinimumSize = new Size(0, 50);

		BackColor = Theme.Background;

		SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

		AutoScaleMode = AutoScaleMode.Dpi;
	}

	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		// The multiplier accumulates across calls. For example, factors of 1.25 and then 1.2 give
		// 1.5, which Add applies to strips added later.
		deviceMultiplier *= Math.Max(factor.Width, factor.Height);

		SetPosition();
	}

	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams parms = base.CreateParams;

			// Turn on WS_EX_COMPOSITED
			parms.ExStyle |= 0x02000000;

			return parms;
		}
	}

	protected override void OnResize(EventArgs e)
	{
		try
		{
			base.OnResize(e);
			SetPosition();
		}
		catch(ArgumentOutOfRangeException)
		{
			//ignore
		}
	}

	public override Color BackColor
	{
		get
		{
			return base.BackColor;
		}

		set
		{
			base.BackColor = value;
		}
	}

	/// <summary>
	/// The override above exists so the designer writes BackColor only when it differs from the
	/// theme default.
	/// </summary>
	bool ShouldSerializeBackColor()
	{
		return BackColor != Theme.Background;
	}

	public override Size MinimumSize
	{
		get
		{
			return base.MinimumSize;
		}

		set
		{
			base.MinimumSize = value;
		}
	}

	bool ShouldSerializeMinimumSize()
	{
		var size = MinimumSize;
		// Skips serializing only the constructor default of (0, 50).
		if( size.Width == 0 )
			return MinimumSize.Height != 50;
		return true;
	}

	protected override Padding DefaultPadding
	{
		get
		{
			return new Padding( 0, 0, 0, 0 );
		}
	}

	protected override Padding DefaultMargin
	{
		get
		{
			return new Padding( 1, 0, 1, 0 );
		}
	}

	protected override void OnControlAdded(ControlEventArgs e)
	{
		var toolStrip = e.Control as ToolStrip;
		// Strips already tracked, for example one re-added inside SetPosition, keep their slot.
		if( toolStrip != null && !toolStripLocationSorted.ContainsValue(toolStrip) )
			Add(toolStrip, GetAddLocation());

		base.OnControlAdded(e);
	}

	void Add(ToolStrip toolStrip, Point location)
	{
		// Brings a late strip up to the scale the panel has already reached.
		if(deviceMultiplier != 1)
			toolStrip.Scale(new SizeF(deviceMultiplier, deviceMultiplier));

		// The panel sets Location itself, so docking must be off.
		toolStrip.Dock = DockStyle.None;

		toolStrip.Move += toolStrip_BoundsEvent;
		toolStrip.Resize += toolStrip_BoundsEvent;

		toolStrip.VisibleChanged += toolStrip_BoundsEvent;
		toolStrip.LayoutCompleted += toolStrip_BoundsEvent;
		toolStrip.ControlAdded += toolStrip_ControlsChanged;
		toolStrip.ControlRemoved += toolStrip_ControlsChanged;

		// An occupied slot is never overwritten. The strip goes to the end of row 255 instead.
		if(toolStripLocationSorted.ContainsKey(location))
			location = GetAddLocation();
		toolStripLocationSorted[location] = toolStrip;
		if( !Controls.Contains( toolStrip ) )
			Controls.Add( toolStrip );
		SetPosition();
	}

	void toolStrip_BoundsEvent(object sender, EventArgs e)
	{
		SetPosition();
	}

	void toolStrip_ControlsChanged(object sender, ControlEventArgs e)
	{
		SetPosition();
	}

	void SetPosition()
	{
		if( insideSetPosition )
			return;

		// Layout is skipped with no parent form or while that form is minimized.
		var topForm = Parent?.TopLevelControl as Form;
		if( topForm != null && topForm.WindowState != FormWindowState.Minimized )
		{
			var position = new Point(0, 0);
			var originalY = position.Y;
			var rowHeight = 0;
			int lastStripY = -1;
			foreach(var pair in toolStripLocationSorted)
			{
				var toolStrip = pair.Value;
				var sortedLocation = pair.Key;

				// Hidden strips take no space and do not update lastStripY.
				if(!toolStrip.Visible)
					continue;

				// A larger key Y starts a new row. Each row's top is the previous top plus its
				// tallest strip plus Padding.Vertical minus 1. With zero padding and 27-high
				// strips, the rows start at 0, 26 and 52.
				if( sortedLocation.Y > lastStripY && lastStripY >= 0 )
				{
					position.Y = originalY = originalY + rowHeight + Padding.Vertical - 1;
					rowHeight = 0;
					position.X = 0;
				}

				lastStripY = sortedLocation.Y;

				position.Offset(toolStrip.Margin.Left, toolStrip.Margin.Top);

				var size = toolStrip.Size;
				// The height used is fixed: 27 for a row's first strip and 26 after it, scaled. At
				// a multiplier of 1.5 the first strip counts as 40. Only Location is applied to
				// the strip; this height affects just the row height.
				size.Height = (int)( ( rowHeight == 0 ? 27 : 26 ) * deviceMultiplier );

				toolStripBounds[toolStrip] = new Rectangle(position, size);
				if( toolStrip.Location != toolStripBounds[toolStrip].Location )
				{
					toolStrip.Location = toolStripBounds[toolStrip].Location;
					//The location was not applied, so reparent the control and set it again.
					if( toolStrip.Location != toolStripBounds[toolStrip].Location )
					{
						insideSetPosition = true;
						Controls.Remove(toolStrip);
						Controls.Add(toolStrip);
						toolStrip.Location = toolStripBounds[toolStrip].Location;
						insideSetPosition = false;
					}
				}

				var height = size.Height + toolStrip.Padding.Vertical + toolStrip.Margin.Vertical;
				if(height > rowHeight)
					rowHeight = height;


				position.Y = originalY;
				position.X += size.Width + toolStrip.Margin.Right + Margin.Horizontal;
			}
		}
	}

	/// <summary>
	/// New strips go on row 255 just past the largest X used there.
	/// </summary>
	Point GetAddLocation()
	{
		// For example, keys (0,255) and (3,255) give (4,255), and no row-255 keys give (0,255).
		var x = -1;
		foreach(var pair in toolStripLocationSorted)
		{
			var point = pair.Key;
			if(point.Y == 255 && point.X > x)
				x = point.X;
		}
		return new Point(x + 1, 255);
	}

	public override Size GetPreferredSize(Size proposedSize)
	{
		var size = base.GetPreferredSize(proposedSize);
		if(Controls.Count == 0) return size;

		var heightMap = new Dictionary<int, int>();
		foreach(var pair in toolStripLocationSorted)
		{
			var toolStrip = pair.Value;
			if(!toolStrip.Visible)
				continue;
			var location = pair.Key;
			// Uses the same per-row step as SetPosition, but from the strip's actual height.
			var height = toolStrip.Height + toolStrip.Margin.Vertical + Padding.Vertical - 1;
			int maxHeight;
			if(!heightMap.TryGetValue(location.Y, out maxHeight) || height > maxHeight)
				heightMap[location.Y] = height;
		}

		size.Height = 0;
		foreach(var height in heightMap.Values)
			size.Height += height;
		// For example, two rows of 27-high strips with zero margins give 26 + 26 − 3 = 49.
		size.Height -= 3;

		return size;
	}

	/// <summary>
	/// Returns the logical location of the specified toolstrip.
	/// </summary>
	/// <param name="toolStrip">Toolstrip to find the logical location of.</param>
	/// <returns>The logical location, or an empty point if the toolstrip is not found.</returns>
	internal Point GetToolStripLocation(ToolStrip toolStrip)
	{
		foreach(var pair in toolStripLocationSorted)
		{
			if(pair.Value == toolStrip)
				return pair.Key;
		}
		// Point.Empty is also a valid slot, so callers can't tell a miss from a strip at (0,0).
		return Point.Empty;
	}

	/// <summary>
	/// Moves the specified toolstrip to the specified logical location.
	/// </summary>
	/// <param name="toolStrip">ToolStrip to move.</param>
	/// <param name="position">Position to move it to.</param>
	internal void MoveToolStrip(ToolStrip toolStrip, Point position)
	{
		foreach(var pair in toolStripLocationSorted)
		{
			if(pair.Value == toolStrip)
			{
				// Moving a strip to its own slot does nothing.
				if(position == pair.Key)
					return;
				toolStripLocationSorted.Remove(pair.Key);
				// Break is needed because enumerating after Remove would throw. A strip that isn't
				// found is simply added at the position.
				break;
			}
		}
		Add(toolStrip, position);
	}

	#region Nested type: PointComparer

	/// <summary>
	/// Equal points compare equal, so each slot holds at most one strip.
	/// </summary>
	class PointComparer: IComparer<Point>
	{
		public int Compare(Point a, Point b)
		{
			if(a.Y > b.Y) return 1;
			if(a.Y < b.Y) return -1;
			if(a.X > b.X) return 1;
			if(a.X < b.X) return -1;
			return 0;
		}
	}

	#endregion
}
