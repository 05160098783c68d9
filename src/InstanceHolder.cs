/// <summary>
/// One instance, created once by the static constructor.
/// </summary>
public sealed class InstanceHolder
{
    private static readonly InstanceHolder _transformationHelper;

    static InstanceHolder()
    {
        _transformationHelper = new InstanceHolder();
    }

    public static InstanceHolder GetInstance()
    {
        return _transformationHelper;
    }
}
