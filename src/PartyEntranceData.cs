/// <summary>
/// Keeps the chosen party-entrance transport in one lazily created shared instance. An extension
/// maps each transport type to its entrance prefab name.
/// </summary>
public class PartyEntranceData
{
    private static PartyEntranceData _this;

    public TransportType transport;

    public static PartyEntranceData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new PartyEntranceData();
            }
            return _this;
        }
    }
}

public static class TransportTypeExtensions
{
    public static string GetPrefabsName(this TransportType transport)
    {
        switch (transport)
        {
            case TransportType.Airplane:
                return "entrance_plane";
            case TransportType.Car:
                return "entrance_car";
            case TransportType.Gharry:
                return "entrance_carriage";
            case TransportType.Horse:
                return "entrance_horse";
            // Any other value, including TransportType.NULL, gives string.Empty.
            default:
                return string.Empty;
        }
    }
}
