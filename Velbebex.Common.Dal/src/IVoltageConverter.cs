/// <summary>
/// Converts ADC counts to volts and back, singly or array-wise with count bounds.
/// </summary>
public interface IVoltageConverter
{
    void ToVolts(short[] adcCounts, float[] voltages, int length);
    float ToVolts(int adcCount);

    int ToAdcCounts(float volts);
    void ToAdcCounts(float[] voltages, short[] adcCounts, int length, int maximum, int minimum);
}
