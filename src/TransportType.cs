/// <summary>
/// Vehicles for the party entrance. NULL is the same value as None: nothing picked.
/// </summary>
public enum TransportType
{
    None,
    NULL = None,
    Airplane,
    Car,
    Gharry,
    Horse,
}
