/// <summary>
/// One numeric value of a serial decoder's settings (a rate, a threshold); c() reads it.
/// </summary>
internal class DecoderSetting
{
    private float value;

    public DecoderSetting(float value)
    {
        this.value = value;
    }

    public float c()
    {
        return value;
    }

    public void Set(float value)
    {
        this.value = value;
    }
}
