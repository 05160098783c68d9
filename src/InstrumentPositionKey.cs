/*
 * Bundles an instrument type, position type, name and code into one value that is set at
 * construction and read back only through getters.
 */
using PortfolioManager.DatabaseModel;

/// <summary>
/// No Equals or GetHashCode override is declared, so two keys with equal fields still compare as
/// different objects.
/// </summary>
public sealed class InstrumentPositionKey
{
    private readonly InstrumentType _instrumentType;
    private readonly PositionType _positionType;
    private readonly string _name;
    private readonly string _code;

    public InstrumentPositionKey(InstrumentType instrumentType, PositionType positionType,
        string name, string code)
    {
        _instrumentType = instrumentType;
        _positionType = positionType;
        _name = name;
        _code = code;
    }

    public InstrumentType GetInstrumentType()
    {
        return _instrumentType;
    }

    public PositionType GetPositionType()
    {
        return _positionType;
    }

    public string GetName()
    {
        return _name;
    }

    public string GetCode()
    {
        return _code;
    }
}
