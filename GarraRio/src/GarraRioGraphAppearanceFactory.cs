/// <summary>
/// The window's source of its views' looks, handed to ViewportFactory (which builds each view's
/// AppearanceProxy).
/// </summary>
internal class GarraRioGraphAppearanceFactory
{
}
