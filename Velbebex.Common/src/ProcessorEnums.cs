/// <summary>
/// Win32_Processor.Architecture.
/// </summary>
public enum ProcessorArchitecture : ushort
{
	X86 = 0,
	Mips = 1,
	Alpha = 2,
	PowerPC = 3,
	/// <summary>
	/// No member has the value 4, so a raw 4 cast to this type has no name.
	/// </summary>
	Arm = 5,
	Ia64 = 6,
	X64 = 9
}

/// <summary>
/// Win32_Processor.Availability.
/// </summary>
public enum DeviceAvailability : ushort
{
	/// <summary>
	/// Numbering starts at 1, so zero cast to this type has no name.
	/// </summary>
	Other = 1,
	Unknown = 2,
	RunningFullPower = 3,
	Warning = 4,
	InTest = 5,
	NotApplicable = 6,
	PowerOff = 7,
	OffLine = 8,
	OffDuty = 9,
	Degraded = 10,
	NotInstalled = 11,
	InstallError = 12,
	PowerSaveUnknown = 13,
	PowerSaveLowPowerMode = 14,
	PowerSaveStandby = 15,
	PowerCycle = 16,
	PowerSaveWarning = 17
}

/// <summary>
/// Win32_Processor.CpuStatus.
/// </summary>
public enum ProcessorCpuStatus : ushort
{
	Unknown = 0,
	Enabled = 1,
	DisabledByUser = 2,
	DisabledByBios = 3,
	Idle = 4,
	/// <summary>
	/// No member has the value 5 or 6.
	/// </summary>
	Other = 7
}
