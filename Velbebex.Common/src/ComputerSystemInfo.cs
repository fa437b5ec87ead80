/*
 * Wraps one Win32_ComputerSystem management object and exposes three of its WMI properties, each
 * read from the object on every access and cast to its declared type.
 */
using System;
using System.Management;

/// <summary>
/// Computer system info available on the current machine using WMI.
/// </summary>
public class ComputerSystemInfo
{
	private readonly ManagementObject managementObject;

	public ComputerSystemInfo(ManagementObject managementObject)
	{
		this.managementObject = managementObject;
	}

       #region Win32_ComputerSystem Wmi class

       public string Manufacturer
       {
           get
           {
               return (string)(managementObject.Properties["Manufacturer"].Value);
           }
       }

       public string Model
       {
           get
           {
               return (string)(managementObject.Properties["Model"].Value);
           }
       }

       /// <summary>
       /// Unboxing needs a boxed UInt64; a null value throws NullReferenceException and any other
       /// boxed type throws InvalidCastException.
       /// </summary>
       public UInt64 TotalPhysicalMemory
       {
           get
           {
               return (UInt64)(managementObject.Properties["TotalPhysicalMemory"].Value);
           }
       }

       #endregion
}
