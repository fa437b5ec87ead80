using System;

/// <summary>
/// Provides methods to help adjust the magnitude of a number.
/// </summary>
public class NiceScale
{
	/// <summary>
	/// Returns an <see cref="UnitValue"/> which is a more appropriate magnitude depending on the size of the number given.
	/// </summary>
	/// <param name="number">The value being examined.</param>
	/// <param name="halfway">If true, means the <see langword="PotentialValues"/> should be placed half way between the calculated value.</param>
	/// <returns>An appropraite <see cref="UnitValue"/> that represents a nicer representation of the value being examined.</returns>
	public static UnitValue RoundToNiceValue(UnitValue number, bool halfway)
	{
		// Candidate mantissas over three decades; the list must stay ascending because the loop
		// stops at the first larger entry.
		float[] PotentialValues = new float[] { 1, 2, 5, 10, 20, 50, 100, 200, 500 };

		//Find a number in the left hand column that represents the best choice for the unit value.
		//This magnitude is selected by considering the number in the range that is equal to the next magnitude rounded to three decimal places.
		float firstValue;

		float unitVal = Math.Abs(number.Value);
		// Mantissas below 1 are lifted straight to 1 at the same exponent, and the sign is
		// dropped.
		if (unitVal < PotentialValues[0])
		{
			firstValue = PotentialValues[0] * (float)Math.Pow(10, number.Exponent);

			return new UnitValue(firstValue, number.Exponent);
		}
		if (unitVal >= PotentialValues[PotentialValues.Length - 1])
		{
			if (unitVal > PotentialValues[PotentialValues.Length - 1] || halfway)
			{
				// Nine entries divided by three give three decades, so the value moves to 1 three
				// decades higher.
				firstValue = PotentialValues[0] * (float)Math.Pow(10, number.Exponent + PotentialValues.Length / 3.0);
				return new UnitValue(firstValue, number.Exponent);
			}
			return number;
		}

		firstValue = PotentialValues[0];
		for (int i = 0; i < PotentialValues.Length; i++)
		{
			// Rounding to three places lets values such as 1.9999 match 2 exactly. With halfway
			// set, a match at 500 moves the value to 1 three decades higher, as the earlier
			// branch does.
			if (PotentialValues[i] == Math.Round(unitVal, 3))
			{
				if (halfway)
				{
					firstValue = i + 1 < PotentialValues.Length ? PotentialValues[i + 1] : PotentialValues[0] * (float)Math.Pow(10, PotentialValues.Length / 3.0);
					break;
				}
				firstValue = PotentialValues[i];
				break;
			}
			else if (PotentialValues[i] > unitVal)
			{
				firstValue = PotentialValues[i];
				break;
			}
		}

		//Need to adjust the unit to the correct sign.
		if (number.Value < 0)
			firstValue *= -1;

		//Recalculate the new magnitude.
		firstValue *= (float)Math.Pow(10, number.Exponent);

		return new UnitValue(firstValue, number.Exponent);                
	}
    
	public static UnitValue FindNiceStep(UnitValue min, UnitValue max, UnitValue minDim)
	{
		// The starting step is the reciprocal of twice max, expressed in Hertz; it is halved while
		// it stays within min and max.
		UnitValue inverted_result = new UnitValue(1.0f / (2 * (max.Value)), EngineeringUnit.Hertz); // inverted Dimensions
		UnitValue temp1 = inverted_result;

		while (temp1 >= min && temp1 <= max)
		{   // increase grid resolution till close
			// Stops before the step drops below minDim and returns the last step that was not
			// below it.
			if (temp1 < minDim)
			{
				return inverted_result;
			}
			inverted_result = temp1;
			temp1 = temp1 / 2;
		}
		return inverted_result;
	}
}
