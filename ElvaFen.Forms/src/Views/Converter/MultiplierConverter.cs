/*
 * Two one-way converters scale a bound double by a factor read from a comma-separated
 * ConverterParameter and cap it at an optional maximum. One returns the capped number; the other
 * uses it for the sides of a Thickness that the parameter leaves unset. Converting back throws.
 */
using System;
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Converter
{
	public class MultiplierConverter : IValueConverter
	{
		/// <summary>
		/// The parameter is "multi,max". For example, "0.5,100" with 300 gives 150, which is capped
		/// to 100. A missing or unparsable factor means 1, and a missing max means int.MaxValue.
		/// Value must be a boxed double.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double multi = 1.0;
			double max = int.MaxValue;
			string[] parameterStrings = (parameter as string)?.Split(',');
			if (parameterStrings != null && 0 < parameterStrings.Length)
			{
				if (!double.TryParse(parameterStrings[0], out multi))
				{
					multi = 1;
				}
				if (1 < parameterStrings.Length)
				{
					if (!double.TryParse(parameterStrings[1], out max))
					{
						max = int.MaxValue;
					}
				}
			}
			// 結果の取得
			double res = multi * (double)value;
			if (max < res)
				res = max;
			return res;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class ThicknessMultiplierConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double valueL = 0.0;
			double valueT = 0.0;
			double valueR = 0.0;
			double valueB = 0.0;
			double multi = 1.0;
			double max = int.MaxValue;
			// 計算結果表示
			double scaledValue = 0.0;

			string[] parameterStrings = (parameter as string)?.Split(',');
			// The parameter is "L,T,R,B,multi[,max]". Each of the first four that parses is used
			// as it is; the others take the scaled value. For example, "0,,0,,2,30" with 20 gives
			// 40, capped to 30, so the result is Thickness(0,30,0,30). Fewer than five parts give
			// Thickness(0) without reading value.
			if (parameterStrings != null && 4 < parameterStrings.Length)
			{
				// 計算
				if (!double.TryParse(parameterStrings[4], out multi))
				{
					multi = 1;
				}
				scaledValue = multi * (double)value;
				if (5 < parameterStrings.Length)
				{
					if (!double.TryParse(parameterStrings[5], out max))
					{
						max = int.MaxValue;
					}
				}
				// 結果の取得
				if (max < scaledValue)
					scaledValue = max;

				// 値の設定
				if (!double.TryParse(parameterStrings[0], out valueL))
				{
					valueL = scaledValue;
				}
				if (!double.TryParse(parameterStrings[1], out valueT))
				{
					valueT = scaledValue;
				}
				if (!double.TryParse(parameterStrings[2], out valueR))
				{
					valueR = scaledValue;
				}
				if (!double.TryParse(parameterStrings[3], out valueB))
				{
					valueB = scaledValue;
				}
			}
			// 結果を作成
			Thickness res = new Thickness(valueL, valueT, valueR, valueB);

			return res;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
