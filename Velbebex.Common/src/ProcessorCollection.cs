using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management;

/// <summary>
/// Creates a read only collection of <see cref="ProcessorInfo"/> instances.
   /// Currently there is always only one entry in this collection as the OSs and software does not support multi CPUs and may crash.
   /// (28/11/2011)
/// </summary>
public class ProcessorCollection : ReadOnlyCollection<ProcessorInfo>
{
       static ProcessorCollection instance;

	public static ProcessorCollection Current 
	{
		get { return instance; }
	}

	private ProcessorCollection(List<ProcessorInfo> list) : base(list) 
	{}

	/// <summary>
	/// Runs once, on first use of the type. Any WMI failure is logged and leaves an empty
	/// collection, so Current is never null but may have Count 0.
	/// </summary>
	static ProcessorCollection()
	{
		List<ProcessorInfo> list = new List<ProcessorInfo>();
		try
		{
			ManagementClass mgmtClass = new ManagementClass("Win32_Processor");
			ManagementObjectCollection moc = mgmtClass.GetInstances();
			foreach (ManagementObject mo in moc)
			{
				list.Add(new ProcessorInfo(mo));
			}
		}
		catch (ManagementException x)
		{
			// If Log2 has not been opened yet, this is buffered and replayed by Log2.Open.
			Log2.WriteException(System.Diagnostics.TraceLevel.Error, "WMI: ManagementException", x);
			// Drops processors read before the failure, so no partial list is published.
			list.Clear();
		}
		catch (UnauthorizedAccessException x)
		{
			Log2.WriteException(System.Diagnostics.TraceLevel.Error, "WMI: UnauthorizedAccessException", x);
			list.Clear();
		}
		catch (Exception x)
		{
			Log2.WriteException(System.Diagnostics.TraceLevel.Error, "WMI: Exception", x);
			list.Clear();
		}

		instance = new ProcessorCollection(list);
	}
   }
