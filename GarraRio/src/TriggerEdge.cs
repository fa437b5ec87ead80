/// <summary>
/// The edge a trigger marker shows.
/// </summary>
internal enum TriggerEdge
{
    Rising,
    Falling,
    RisingOrFalling,
    FallingOrRising
}
