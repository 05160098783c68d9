/// <summary>
/// Holds a fixed set of resolved keys as static fields.
/// </summary>
internal sealed class ResourceKeys
{
  /// <summary>
  /// All fields resolve in declaration order when the class is first touched, so any failure in
  /// StringResolver surfaces as a type initialization error on first use of any key. The values are
  /// read-only after that point and never change for the life of the process. Code that compares
  /// against these keys must use the fields rather than copies of the resolved text, so that both
  /// sides always agree on the exact value returned by the resolver.
  /// </summary>
  public static readonly string Setting01 = StringResolver.GetString(-997468481);
  public static readonly string Setting02 = StringResolver.GetString(-997468388);
  public static readonly string Setting03 = StringResolver.GetString(-997468177);
  public static readonly string Setting04 = StringResolver.GetString(-997461033);
  public static readonly string Setting05 = StringResolver.GetString(-997461069);
  public static readonly string Setting06 = StringResolver.GetString(-997468354);
  public static readonly string Setting07 = StringResolver.GetString(-997461104);
  public static readonly string Setting08 = StringResolver.GetString(-997461902);
  public static readonly string Setting09 = StringResolver.GetString(-997461931);
  public static readonly string Setting10 = StringResolver.GetString(-997461983);
  public static readonly string Setting11 = StringResolver.GetString(-997461766);
  public static readonly string Setting12 = StringResolver.GetString(-997461805);
  public static readonly string Setting13 = StringResolver.GetString(-997461864);
  public static readonly string Setting14 = StringResolver.GetString(-997461645);
  public static readonly string Setting15 = StringResolver.GetString(-997461665);
  public static readonly string Setting16 = StringResolver.GetString(-997461719);
  public static readonly string Setting17 = StringResolver.GetString(-997461752);
  public static readonly string Setting18 = StringResolver.GetString(-997461514);
  public static readonly string Setting19 = StringResolver.GetString(-997461545);
  public static readonly string Setting20 = StringResolver.GetString(-997461601);
  public static readonly string Setting21 = StringResolver.GetString(-997460386);
  public static readonly string Setting22 = StringResolver.GetString(-997460450);
  public static readonly string Setting23 = StringResolver.GetString(-997460267);
  public static readonly string Setting24 = StringResolver.GetString(-997460329);
  public static readonly string Setting25 = StringResolver.GetString(-997460137);
  public static readonly string Setting26 = StringResolver.GetString(-997460198);
  public static readonly string Setting27 = StringResolver.GetString(-997459996);
  public static readonly string Setting28 = StringResolver.GetString(-997460079);
  public static readonly string Setting29 = StringResolver.GetString(-997460927);
  public static readonly string Setting30 = StringResolver.GetString(-997460751);
  public static readonly string Setting31 = StringResolver.GetString(-997460811);
  public static readonly string Setting32 = StringResolver.GetString(-997460643);
  public static readonly string Setting33 = StringResolver.GetString(-997460734);
}
