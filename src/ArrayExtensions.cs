/// <summary>
/// Extension helpers that read a FormulaValue array by index. When the index is past the end, they
/// return a default value instead of throwing. GetAt uses Defaults2.Undefined as that default.
/// </summary>
internal static class ArrayExtensions {
  public static FormulaValue[] Empty = new FormulaValue[0];

  public static FormulaValue[] Identity(FormulaValue[] values) {
    return values;
  }

  public static FormulaValue GetOrDefault(this FormulaValue[] values, int index, FormulaValue defaultValue) {
    // For a three-element array, indices 0 to 2 return the element, and index 3 or more returns
    // defaultValue.
    return values.Length <= index ? defaultValue : values[index];
  }

  public static FormulaValue GetOrDefault(this FormulaValue[] values, uint index, FormulaValue defaultValue) {
    // Length is an int and the index is a uint, so the comparison is widened, and no negative
    // index can reach this check.
    return values.Length <= index ? defaultValue : values[index];
  }

  public static FormulaValue GetAt(this FormulaValue[] values, int index) {
    return values.GetOrDefault(index, Defaults2.Undefined);
  }

  public static FormulaValue GetAt(this FormulaValue[] values, uint index) {
    return values.GetOrDefault(index, Defaults2.Undefined);
  }
}
