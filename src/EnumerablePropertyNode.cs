using System.Collections.Generic;

/// <summary>
/// Keeps a retain count together with a set of enumerable property links.
/// </summary>
public sealed class EnumerablePropertyNode
{
    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumerablePropertyNode"/> class.
    /// </summary>
    public EnumerablePropertyNode()
    {
        // The set is created once and GetLinks hands out this same instance, so callers change it
        // in place.
        this.links = new HashSet<EnumerablePropertyLink>();
    }

    #endregion

    #region Methods

    public int GetRetainCount()
    {
        return this.retainCount;
    }

    public void SetRetainCount(int retainCount)
    {
        this.retainCount = retainCount;
    }

    public HashSet<EnumerablePropertyLink> GetLinks()
    {
        return this.links;
    }

    #endregion

    #region Fields

    /// <summary>
    /// The retain count starts at zero and is only ever replaced by SetRetainCount, never incremented here.
    /// </summary>
    private int retainCount = 0;
    private readonly HashSet<EnumerablePropertyLink> links;

    #endregion
}
