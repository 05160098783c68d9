/// <summary>
/// Holds one instance, created eagerly, which GetInstance returns on every call.
/// </summary>
public sealed class SharedInstanceHolder
{
    private static readonly SharedInstanceHolder Instance = new SharedInstanceHolder();

    public static SharedInstanceHolder GetInstance()
    {
        return Instance;
    }
}
