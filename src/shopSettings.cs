using ProtoBuf;

/// <summary>
/// The shop sale window, as local date-time texts; empty means no sale.
/// </summary>
[System.Serializable, ProtoContract]
public class shopSettings
{
    [ProtoMember(1)]
    public string saleBegin;

    [ProtoMember(2)]
    public string saleOver;
}
