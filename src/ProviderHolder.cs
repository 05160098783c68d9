/// <summary>
/// Exposes one shared static credentials value, created empty by ResultFactory.
/// </summary>
public sealed class ProviderHolder
{
    public static readonly OptionalValue<Credentials> Provider = (OptionalValue<Credentials>)ResultFactory.Empty();
}
