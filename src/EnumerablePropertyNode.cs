using System.Collections.Generic;

/// <summary>
/// Keeps a version number together with a set of collection caches.
/// </summary>
public sealed class ChangeTracker
{
    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ChangeTracker"/> class.
    /// </summary>
    public ChangeTracker()
    {
        // The set is created once and GetItems hands out this same instance, so callers change it
        // in place.
        this.loaders = new HashSet<EnumerablePropertyLink>();
    }

    #endregion

    #region Methods

    public int GetVersion()
    {
        return this.changes;
    }

    public void SetVersion(int changes)
    {
        this.changes = changes;
    }

    public HashSet<EnumerablePropertyLink> GetItems()
    {
        return this.loaders;
    }

    #endregion

    #region Fields

    /// <summary>
    /// The version starts at zero and is only ever replaced by SetVersion, never incremented here.
    /// </summary>
    private int changes = 0;
    private readonly HashSet<EnumerablePropertyLink> loaders;

    #endregion
}
