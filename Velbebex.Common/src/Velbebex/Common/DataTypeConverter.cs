/*
 * A type converter that accepts only UnitValue on either side and passes the value through
 * unchanged, throwing NotSupportedException for any other type.
 */
namespace Velbebex.Common
{
	using System;
	using System.ComponentModel;
	using System.Globalization;

	internal class DataTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(UnitValue);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(UnitValue);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A null value fails here at GetType, before the type check.
			if (!CanConvertFrom(context, value.GetType()))
			{
				throw new NotSupportedException("The conversion cannot be performed. ");
			}
			return value;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (!CanConvertTo(context, destinationType))
			{
				throw new NotSupportedException("The conversion cannot be performed. ");
			}
			return value;
		}
	}

}
