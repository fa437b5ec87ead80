/*
 * Wraps one Win32_Processor management object, as enumerated by ProcessorCollection, and exposes
 * its WMI properties as typed read-only values. No value is cached: every getter looks the
 * property up by name on the wrapped object and converts the boxed result with a cast, so each
 * cast can fail independently of the others.
 */
using System;
using System.Management;

/// <summary>
/// Processor information on the current machine using WMI.
/// </summary>
public class ProcessorInfo
{
	/// <summary>
	/// Supplied by the constructor and never replaced; every property reads through it.
	/// </summary>
	private readonly ManagementObject managementObject;

	/// <summary>
	/// Stores the object as given without checking it for null, so a null argument only surfaces
	/// when a property is first read.
	/// </summary>
	public ProcessorInfo(ManagementObject managementObject)
	{
		this.managementObject = managementObject;
	}

       #region Win32_Processor Wmi class

       public ushort AddressWidth
       {
           get
           {
               // Value types are unboxed directly, which needs the boxed value to have exactly
               // this type; a null value throws NullReferenceException and a different numeric
               // type throws InvalidCastException.
               return (ushort)(managementObject.Properties["AddressWidth"].Value);
           }
       }

       public ProcessorArchitecture Architecture
       {
           get
           {
               // Unboxes as ushort first and then converts to the enum, so any ushort value yields
               // an enum value even if no named member matches it.
               return (ProcessorArchitecture)(ushort)(managementObject.Properties["Architecture"].Value);
           }
       }

       public DeviceAvailability Availability
       {
           get
           {
               // Same ushort-then-enum conversion as Architecture, so unnamed codes pass through
               // as numeric enum values.
               return (DeviceAvailability)(ushort)(managementObject.Properties["Availability"].Value);
           }
       }

       public string Caption
       {
           get
           {
               // Reference-type casts pass a null property value through, so string properties can
               // return null instead of throwing.
               return (string)(managementObject.Properties["Caption"].Value);
           }
       }

       public uint ConfigManagerErrorCode
       {
           get
           {
               // Returned as the raw uint code with no lookup of its meaning.
               return (uint)(managementObject.Properties["ConfigManagerErrorCode"].Value);
           }
       }

       public bool ConfigManagerUserConfig
       {
           get
           {
               // Boolean properties unbox like the numeric ones, so a null value throws here
               // rather than reading as false.
               return (bool)(managementObject.Properties["ConfigManagerUserConfig"].Value);
           }
       }

       public ProcessorCpuStatus CpuStatus
       {
           get
           {
               // Third enum-typed property; it uses the same ushort intermediate step.
               return (ProcessorCpuStatus)(ushort)(managementObject.Properties["CpuStatus"].Value);
           }
       }

       public string CreationClassName
       {
           get
           {
               return (string)(managementObject.Properties["CreationClassName"].Value);
           }
       }

       public uint CurrentClockSpeed
       {
           get
           {
               // Returned in whatever unit the WMI property uses; no scaling is applied here.
               return (uint)(managementObject.Properties["CurrentClockSpeed"].Value);
           }
       }

       public ushort CurrentVoltage
       {
           get
           {
               return (ushort)(managementObject.Properties["CurrentVoltage"].Value);
           }
       }

       public ushort DataWidth
       {
           get
           {
               // Separate from AddressWidth; both are read as ushort.
               return (ushort)(managementObject.Properties["DataWidth"].Value);
           }
       }

       public string Description
       {
           get
           {
               return (string)(managementObject.Properties["Description"].Value);
           }
       }

       public string DeviceID
       {
           get
           {
               return (string)(managementObject.Properties["DeviceID"].Value);
           }
       }

       public bool ErrorCleared
       {
           get
           {
               return (bool)(managementObject.Properties["ErrorCleared"].Value);
           }
       }

       public string ErrorDescription
       {
           get
           {
               return (string)(managementObject.Properties["ErrorDescription"].Value);
           }
       }

       public uint ExtClock
       {
           get
           {
               // Unboxed as uint like the clock speed properties.
               return (uint)(managementObject.Properties["ExtClock"].Value);
           }
       }

       public ushort Family
       {
           get
           {
               return (ushort)(managementObject.Properties["Family"].Value);
           }
       }

       public DateTime InstallDate
       {
           get
           {
               return (DateTime)(managementObject.Properties["InstallDate"].Value);
           }
       }

       public uint L2CacheSize
       {
           get
           {
               // The cache size and speed properties are separate WMI values; each is unboxed on
               // its own, so one can fail while another succeeds.
               return (uint)(managementObject.Properties["L2CacheSize"].Value);
           }
       }

       public uint L2CacheSpeed
       {
           get
           {
               return (uint)(managementObject.Properties["L2CacheSpeed"].Value);
           }
       }

       public uint L3CacheSize
       {
           get
           {
               return (uint)(managementObject.Properties["L3CacheSize"].Value);
           }
       }

       public uint L3CacheSpeed
       {
           get
           {
               return (uint)(managementObject.Properties["L3CacheSpeed"].Value);
           }
       }

       public uint LastErrorCode
       {
           get
           {
               return (uint)(managementObject.Properties["LastErrorCode"].Value);
           }
       }

       public ushort Level
       {
           get
           {
               // Raw ushort, like Family and Revision, with no mapping applied.
               return (ushort)(managementObject.Properties["Level"].Value);
           }
       }

       public ushort LoadPercentage
       {
           get
           {
               // No refresh happens in this class, so the value is whatever the wrapped object
               // holds when read.
               return (ushort)(managementObject.Properties["LoadPercentage"].Value);
           }
       }

       public string Manufacturer
       {
           get
           {
               return (string)(managementObject.Properties["Manufacturer"].Value);
           }
       }

       public uint MaxClockSpeed
       {
           get
           {
               // Read independently of CurrentClockSpeed; no comparison or limit is applied
               // between them.
               return (uint)(managementObject.Properties["MaxClockSpeed"].Value);
           }
       }

       public string Name
       {
           get
           {
               return (string)(managementObject.Properties["Name"].Value);
           }
       }

       public uint NumberOfCores
       {
           get
           {
               // NumberOfCores and NumberOfLogicalProcessors are separate properties; nothing here
               // derives one from the other.
               return (uint)(managementObject.Properties["NumberOfCores"].Value);
           }
       }

       public uint NumberOfLogicalProcessors
       {
           get
           {
               return (uint)(managementObject.Properties["NumberOfLogicalProcessors"].Value);
           }
       }

       public string OtherFamilyDescription
       {
           get
           {
               return (string)(managementObject.Properties["OtherFamilyDescription"].Value);
           }
       }

       public string PNPDeviceID
       {
           get
           {
               return (string)(managementObject.Properties["PNPDeviceID"].Value);
           }
       }

       public ushort[] PowerManagementCapabilities
       {
           get
           {
               return (ushort[])(managementObject.Properties[""].Value);
           }
       }

       public bool PowerManagementSupported
       {
           get
           {
               return (bool)(managementObject.Properties["PowerManagementSupported"].Value);
           }
       }

       public string ProcessorId
       {
           get
           {
               // Returned as the string WMI holds, with no parsing or formatting.
               return (string)(managementObject.Properties["ProcessorId"].Value);
           }
       }

       public ushort ProcessorType
       {
           get
           {
               return (ushort)(managementObject.Properties["ProcessorType"].Value);
           }
       }

       public ushort Revision
       {
           get
           {
               return (ushort)(managementObject.Properties["Revision"].Value);
           }
       }

       public string Role
       {
           get
           {
               return (string)(managementObject.Properties["Role"].Value);
           }
       }

       public string SocketDesignation
       {
           get
           {
               return (string)(managementObject.Properties["SocketDesignation"].Value);
           }
       }

       public string Status
       {
           get
           {
               return (string)(managementObject.Properties["Status"].Value);
           }
       }

       /// <summary>
       /// Returned as a raw ushort rather than an enum, unlike Availability and CpuStatus.
       /// </summary>
       public ushort StatusInfo
       {
           get
           {
               return (ushort)(managementObject.Properties["StatusInfo"].Value);
           }
       }

       public string Stepping
       {
           get
           {
               // Kept as a string, unlike the ushort Revision, so no numeric conversion occurs.
               return (string)(managementObject.Properties["Stepping"].Value);
           }
       }

       public string SystemCreationClassName
       {
           get
           {
               return (string)(managementObject.Properties["SystemCreationClassName"].Value);
           }
       }

       public string SystemName
       {
           get
           {
               return (string)(managementObject.Properties["SystemName"].Value);
           }
       }

       public string UniqueId
       {
           get
           {
               return (string)(managementObject.Properties["UniqueId"].Value);
           }
       }

       /// <summary>
       /// Also a raw ushort code with no enum mapping.
       /// </summary>
       public ushort UpgradeMethod
       {
           get
           {
               return (ushort)(managementObject.Properties["UpgradeMethod"].Value);
           }
       }

       public string Version
       {
           get
           {
               return (string)(managementObject.Properties["Version"].Value);
           }
       }

       public uint VoltageCaps
       {
           get
           {
               // Last property of the region; like the others it is unboxed as uint and throws if
               // WMI supplies a null.
               return (uint)(managementObject.Properties["VoltageCaps"].Value);
           }
       }

       #endregion
}
