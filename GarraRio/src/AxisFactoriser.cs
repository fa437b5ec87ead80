/// <summary>
/// Works out the base and the power-of-ten multiplier an axis shows its values with.
/// </summary>
internal interface AxisFactoriser
{
	double Base { get; }
	double Multiplier { get; }
	void Calculate(double minVisible, double maxVisible);
	double BestPrecisionMultiplier(double value);
}
