/*
 * Stores a single char as a value node and converts other value nodes into it by their kind code.
 * CopyFrom copies the value type first, then casts or converts the source's number, bool, enum or
 * raw value to char. Clone builds a new item with the same char and value type.
 */
using System;

internal sealed class CharItem : ValueNode {
  private char charValue;

  public char GetChar() {
    return this.charValue;
  }

  public void SetValue(char value) {
    this.charValue = value;
  }

  public override object GetValue() {
    return this.GetChar();
  }

  public override void SetValue(object value) {
    this.SetValue(Convert.ToChar(value));
  }

  /// <summary>
  /// Kind 23 is this type's own code, which CopyFrom's case 23 uses to copy one char to another
  /// directly.
  /// </summary>
  public override int GetKind() {
    return 23;
  }

  public override ValueNode CopyFrom(ValueNode source) {
    // The value type is copied before the switch, so it is already overwritten even when the kind
    // is unsupported and the method throws.
    this.SetValueType(source.GetValueType());
    switch (source.GetKind()) {
      default:
        throw new ArgumentOutOfRangeException();
      case 3:
        this.SetValue(Convert.ToChar(((BooleanValue) source).GetBool()));
        break;
      case 21:
        // In an unchecked context a numeric cast keeps only the low 16 bits, so an int 65601
        // becomes 'A' (65601 − 65536 = 65).
        this.SetValue((char) ((IntegerValue) source).GetInt());
        break;
      case 6:
        this.SetValue((char) ((Int64Value) source).GetLong());
        break;
      case 20:
        this.SetValue((char) ((Int16Value) source).GetShort());
        break;
      case 22:
        this.SetValue((char) ((UnsignedIntegerValue) source).GetUInt());
        break;
      case 5:
        this.SetValue((char) ((UnsignedLongValue) source).GetULong());
        break;
      case 18:
        this.SetValue((char) ((UShortValue) source).GetUShort());
        break;
      case 19:
        // The handle is first narrowed to int and then to char.
        this.SetValue((char) (int) ((NativeHandleValue) source).GetHandle());
        break;
      case 4:
        this.SetValue((char) (uint) ((NativeUIntHolder) source).GetNativeUInt());
        break;
      case 16:
        // Raw and enum values go through Convert.ToChar instead of a cast, so that method's
        // conversion rules decide the result.
        this.SetValue(Convert.ToChar(((ArraySource) source).GetRawValue()));
        break;
      case 17:
        this.SetValue((char) ((CharValue) source).GetSByte());
        break;
      case 7:
        this.SetValue((char) ((ByteValue) source).GetByte());
        break;
      case 23:
        this.SetValue(((CharItem) source).GetChar());
        break;
      case 12:
        this.SetValue(Convert.ToChar(((EnumHolder) source).GetEnum()));
        break;
    }
    // Returning this lets the call be chained on the same node.
    return this;
  }

  public override ValueNode Clone() {
    // Clone sets the new instance's fields directly and does not go through CopyFrom's kind
    // switch.
    CharItem copy = new CharItem();
    copy.SetValue(this.charValue);
    copy.SetValueType(this.GetValueType());
    return copy;
  }
}
