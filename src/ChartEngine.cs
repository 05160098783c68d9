/// <summary>
/// Base of the keys under which chart settings are registered; each key type gives its own text.
/// </summary>
public abstract class ChartEngine
{
}
