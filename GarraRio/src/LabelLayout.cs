/*
 * Places a unit label beside an axis's tick labels and chooses which tick labels stay visible. The
 * topmost label is the one with the smallest Top. When no label meets the unit label at top 0, the
 * unit label moves to 1 before the topmost label and every label stays. Otherwise it moves to 1
 * past the topmost label's bottom, and labels it still overlaps are left out of Info.
 */
using System.Collections;

internal class LabelLayout
{
	private bool isClear;
	private AxisLabel unitLabelInfo;
	private IList labels;
	private IList visibleLabels;

	public void Layout(AxisLabel unitInfo, IList existingInfo)
	{
		unitLabelInfo = unitInfo;
		labels = existingInfo;
		ResolveOverlaps();
	}

	public bool IsClear
	{
		get { return isClear; }
	}

	public IList Info
	{
		get
		{
			return visibleLabels;
		}
	}

	public void ResolveOverlaps()
	{
		unitLabelInfo.SetTop(0f);
		isClear = true;
		visibleLabels = labels;
		foreach (AxisLabel label in labels)
		{
			if (label.IntersectsWith(unitLabelInfo))
			{
				isClear = false;
				break;
			}
		}

		if (!isClear)
		{
			visibleLabels = new ArrayList();
			// labels[0] needs a non-empty list; AxisUnitLabel checks the count before calling
			// Layout.
			AxisLabel topLabel = (AxisLabel)labels[0];
			foreach (AxisLabel label in labels)
			{
				if (label.Top < topLabel.Top)
				{
					topLabel = label;
				}
			}
			unitLabelInfo.SetTop(topLabel.Top + topLabel.Height + 1f);
			foreach (AxisLabel label in labels)
			{
				if (!label.IntersectsWith(unitLabelInfo))
				{
					visibleLabels.Add(label);
				}
			}
		}
		else
		{
			AxisLabel topLabel = (AxisLabel)labels[0];
			foreach (AxisLabel label in labels)
			{
				if (label.Top < topLabel.Top)
				{
					topLabel = label;
				}
			}
			unitLabelInfo.SetTop(topLabel.Top - unitLabelInfo.Height - 1f);
		}
	}
}
