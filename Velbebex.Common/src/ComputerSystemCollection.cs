/*
 * Enumerates Win32_ComputerSystem instances through WMI once, in the static constructor, and
 * exposes them as a read-only collection through Current. Each entry wraps its management object,
 * so property values are read from that object later rather than copied here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management;

/// <summary>
/// Creates a read only collection of <see cref="ComputerSystemInfo"/> instances.
/// </summary>
public class ComputerSystemCollection : ReadOnlyCollection<ComputerSystemInfo>
{
       static ComputerSystemCollection instance;

	public static ComputerSystemCollection Current 
	{
		get { return instance; }
	}

	private ComputerSystemCollection(List<ComputerSystemInfo> list) : base(list) 
	{}

	/// <summary>
	/// Runs on first use of the type; any exception clears the list, so Current holds an empty
	/// collection rather than a partial one.
	/// </summary>
	static ComputerSystemCollection()
	{
		List<ComputerSystemInfo> list = new List<ComputerSystemInfo>();
		try
		{
			ManagementClass mgmtClass = new ManagementClass("Win32_ComputerSystem");
			ManagementObjectCollection moc = mgmtClass.GetInstances();
			foreach (ManagementObject mo in moc)
			{
				list.Add(new ComputerSystemInfo(mo));
			}
		}
		catch (ManagementException x)
		{
			Log2.WriteException(System.Diagnostics.TraceLevel.Error, "WMI: ManagementException", x);
			list.Clear();
		}
		catch (UnauthorizedAccessException x)
		{
			Log2.WriteException(System.Diagnostics.TraceLevel.Error, "WMI UnauthorizedAccessException", x);
			list.Clear();
		}
		catch (Exception x)
		{
			Log2.WriteException(System.Diagnostics.TraceLevel.Error, "WMI: Exception", x);
			list.Clear();
		}

		instance = new ComputerSystemCollection(list);
	}
}
