/*
 * Holds a fixed version, description and type info, and builds a display name once from the type's
 * name plus a formatted description suffix. A private constructor builds one shared default with
 * version zero and no type info, which GetInstance hands out.
 */
using System;
using System.Reflection;

public sealed class ReleaseInfo {
  private readonly long version;
  private readonly string description;
  private readonly TypeInfo typeInfo;
  private readonly string name;

  public ReleaseInfo(long version, string description, TypeInfo typeInfo) {
    if (typeInfo == null) {
      throw new ArgumentNullException(StringResolver.GetString(-997652954));
    }
    this.version = version;
    this.description = description;
    this.typeInfo = typeInfo;
    // A null, empty or whitespace-only description adds no suffix, so the name is then just the
    // type's name.
    string suffix = string.IsNullOrWhiteSpace(Description) ? string.Empty : string.Format(StringResolver.GetString(-997652973), Description);
    name = GetTypeInfo().Name + suffix;
  }

  private ReleaseInfo() {
    version = 0L;
    description = StringResolver.GetString(-997652978);
    name = StringResolver.GetString(-997652978);
    // Only this shared default has a null type info, because the public constructor rejects null.
    typeInfo = null;
  }

  private static readonly ReleaseInfo instance = new ReleaseInfo();

  internal static ReleaseInfo GetInstance() {
    return instance;
  }

  public long Version {
    get {
      return version;
    }
  }

  public string Description {
    get {
      return description;
    }
  }

  public TypeInfo GetTypeInfo() {
    return typeInfo;
  }

  public string GetName() {
    return name;
  }

  public override string ToString() {
    return string.Format(StringResolver.GetString(-997652749), StringResolver.GetString(-997652811), Version, Description, GetName(), GetTypeInfo());
  }
}
