/*
 * Typed key for ticker objects, built from an object, a raw id, another key's Oid or a parsed
 * string array; the implicit operator lets a TickerBaseObject stand wherever a TickerObjectId is
 * expected.
 */
using System.Linq;

/// <summary>
/// Implicit conversion from <see cref="PortfolioManager.DatabaseModel.TickerBaseObject"/>.
/// </summary>
public sealed partial class TickerObjectId : ModelKey<PortfolioManager.DatabaseModel.TickerBaseObject>
{
    public TickerObjectId(PortfolioManager.DatabaseModel.TickerBaseObject tickerBaseObject) : base(tickerBaseObject)
    {
    }

    public TickerObjectId(long id) : base(id)
    {
    }

    public TickerObjectId(ModelKey<PortfolioManager.DatabaseModel.TickerBaseObject> key) : base(key.Oid)
    {
    }

    public static implicit operator TickerObjectId(PortfolioManager.DatabaseModel.TickerBaseObject tickerBaseObject)
    {
        return new TickerObjectId(tickerBaseObject);
    }

    public static TickerObjectId FromStringArray(string[] parsed)
    {
        // Reads only the first element.
        return new TickerObjectId(int.Parse(parsed[0]));
    }
}
