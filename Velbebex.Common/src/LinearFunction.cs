/// <summary>
/// Maps d to d * gradient + offset, taking the gradient first: new LinearFunction(2, 3).Apply(5)
/// gives 13.
/// </summary>
public sealed class LinearFunction {
    private readonly double gradient;
    private readonly double offset;

    public LinearFunction(double m1, double m2) {
        gradient = m1;
        offset = m2;
    }

    public double Apply(double d) {
        return d * gradient + offset;
    }

    public double GetScale() {
        return gradient;
    }

    public double GetOffset() {
        return offset;
    }
}
