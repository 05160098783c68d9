public sealed class ResourceStringLoader
{
    /// <summary>
    /// Evaluates an embedded routine and casts its result to string.
    /// </summary>
    public static string GetResourceString()
    {
        return (string)ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "[l0P<OcYci", null);
    }
}
