/*
 * Maps series to units and tells registered listeners when units change. Listeners are held
 * through weak references, so registering one does not keep it alive. NotifyUnitChanged calls each
 * listener that is still alive and collects the dead references. It removes them after the loop,
 * because the list cannot change while it is being enumerated.
 */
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
	/// The unit held for the series; volts when none is held.
	/// </summary>
	public EngineeringUnit GetUnit(Series axisData)
	{
		EngineeringUnit unit = (EngineeringUnit)unitIndicators[axisData];
		return unit ?? EngineeringUnit.Volts;
	}

	internal void RemoveAxisData(Series axisData)
	{
		unitIndicators.Remove(axisData);
	}

	public void AddListener(AxisUnitListener unitChangeNotify)
	{
		var weakRef = new System.WeakReference(unitChangeNotify);
		changeNotifyList.Add(weakRef);
	}

	private void NotifyUnitChanged()
	{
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
