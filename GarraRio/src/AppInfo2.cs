using System;
using System.Reflection;

/// <summary>
/// The program's brand name and its maker.
/// </summary>
internal static class AppInfo2
{
	public static string GetApplicationBrandName()
	{
		return AppConfig.GetString("ApplicationName");
	}

	public static string GetCompanyName()
	{
		return ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(typeof(AppInfo2).Assembly, typeof(AssemblyCompanyAttribute))).Company;
	}
}
