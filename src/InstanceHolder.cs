/// <summary>
/// Keeps one shared instance, created by the static constructor and returned by GetInstance.
/// </summary>
public sealed class InstanceHolder
{
    private static readonly InstanceHolder _instance;

    static InstanceHolder()
    {
        _instance = new InstanceHolder();
    }

    public static InstanceHolder GetInstance()
    {
        return _instance;
    }
}
