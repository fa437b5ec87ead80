using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

public class EnumDescriptionConverter : TypeConverter
{
	public static ResourceLookup Resources;

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		// Only the Enum type itself is accepted as a source, not concrete enum types.
		return sourceType.Equals(typeof(Enum));
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		return destinationType.Equals(typeof(string));
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		// Check that we're converting to string.
		if (!destinationType.Equals(typeof(string)))
		{
			throw new ArgumentException("Can only convert to string.", "destinationType");
		}

		// Check that we're converting from an enum.  Explicitly disallow interfaces to keep this implemenation general.
		if (!value.GetType().BaseType.Equals(typeof(Enum)))
		{
			throw new ArgumentException("Can only convert an instance of enum.", "value");
		}

		// The static resource lookup must be assigned before any conversion.
		if (Resources == null)
		{
			throw new NullReferenceException("Must set resources first");
		}

		// Pull out the resource string.
		string text = Resources.GetObject(string.Format("{0}.{1}", value.GetType().Name, value)) as string;
		return text ?? string.Empty;
	}
}
