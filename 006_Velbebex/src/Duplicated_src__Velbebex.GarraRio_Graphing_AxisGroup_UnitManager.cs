using System.Collections;

internal class UnitChangeNotifier
{
	#region fields

	private Hashtable unitIndicators;
	private ArrayList changeNotifyList;

	#endregion

	#region methods

	public UnitChangeNotifier()
	{
		unitIndicators = new Hashtable();
		changeNotifyList = new ArrayList();
	}

	/// <summary>
	/// The unit last set for the series; volts until one is set.
	/// </summary>
	public EngineeringUnit GetUnit(Series axisData)
	{
		EngineeringUnit unit = (EngineeringUnit)unitIndicators[axisData];
		return unit ?? EngineeringUnit.Volts;
	}

	/// <summary>
	/// Listeners hear of the change only when the unit differs from the one held.
	/// </summary>
	public void SetUnit(Series axisData, EngineeringUnit unit)
	{
		if (!unit.Equals(unitIndicators[axisData]))
		{
			unitIndicators[axisData] = unit;
			NotifyUnitChanged();
		}
	}

	internal void RemoveAxisData(Series axisData)
	{
		unitIndicators.Remove(axisData);
	}

	public void AddListener(AxisUnitListener unitChangeNotify)
	{
		// Listeners are held weakly, so registering here does not keep a listener alive.
		var weakRef = new System.WeakReference(unitChangeNotify);
		changeNotifyList.Add(weakRef);
	}

	private void NotifyUnitChanged()
	{
		// Dead references are gathered first and removed after the loop, because removing from an
		// ArrayList during its foreach throws.
		ArrayList cleanupList = new ArrayList();
		AxisUnitListener unitChangeNotify;
		foreach (System.WeakReference weakRef in changeNotifyList)
		{
			unitChangeNotify = (AxisUnitListener)weakRef.Target;
			if (unitChangeNotify != null)
			{
				unitChangeNotify.UnitChangedNotify();
			}
			else
			{
				cleanupList.Add(weakRef);
			}
		}

		foreach (System.WeakReference weakRef in cleanupList)
		{
			changeNotifyList.Remove(weakRef);
		}
	}

	#endregion
}
