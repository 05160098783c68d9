/// <summary>
/// Pairs a type with a display name; the readable type name is only computed the first time it is
/// read.
/// </summary>
public sealed class TypeNameInfo {
  private readonly string name;
  private readonly System.Type type;
  private readonly DeferredValue<string> typePrettyPrinted;
  public TypeNameInfo(System.Type t, string v){
    type   = t;
    name = v;
    // The lambda captures the field, so the lookup always uses the type given here.
    typePrettyPrinted  =  new DeferredValue<string>(() => TypeNameMap.GetTypeName(type));
  }

  public string Name {
    get => name;
  }

  public System.Type GetTargetType()
  {
    return type;
  }

  public string TypePrettyPrinted {
    get => typePrettyPrinted.Value;
  }
}
