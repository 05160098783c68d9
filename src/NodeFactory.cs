/// <summary>
/// Builds the value node that fits a value and its declared type. Each primitive, string, pointer,
/// array, enum and struct type maps to its own node class, with ArraySource as the fallback. An
/// existing ValueNode passes through unchanged, and a missing type is taken from the value. Branch
/// order matters: primitives are tested before Enum and ValueType, and Enum before ValueType,
/// because enums and primitives are themselves value types. Enum and struct nodes receive their
/// value through the constructor and return at once, while other nodes get it through SetValue only
/// when one was given.
/// </summary>
internal static class NodeFactory {
    private static bool IsTypeOrSubclass<T>(System.Type type) {
        System.Type baseType = typeof(T);
        // For sealed types such as string or the primitives this is an exact match. For Array and
        // Enum it also accepts derived array and enum types.
        return type == baseType || type.IsSubclassOf(baseType);
    }

    public static ValueNode Create(object value, System.Type type) {
        ValueNode node;
        switch (value) {
        case ValueNode existing: return existing;
        }
        // With neither a type nor a value nothing can be inferred, so an empty ArraySource is
        // returned.
        if (type == null) {
            if (value != null) type = value.GetType();
            else return new ArraySource();
        }
        type = TypeUtilities.UnwrapElementType(type);
        if (type == GenericTypeChecker.FirstKnownType) {
            node = new ArraySource();
            if (value != null && value.GetType() != GenericTypeChecker.FirstKnownType) node.SetValueType(value.GetType());
        } else if (IsTypeOrSubclass<System.Array>(type)) {
            node = new ArrayValue();
        } else if (IsTypeOrSubclass<string>(type)) {
            node = new StringNode();
        } else if (IsTypeOrSubclass<System.IntPtr>(type)) {
            node = new NativeHandleValue();
        } else if (IsTypeOrSubclass<System.UIntPtr>(type)) {
            node = new NativeUIntHolder();
        } else if (IsTypeOrSubclass<ulong>(type)) {
            node = new UnsignedLongValue();
        } else if (IsTypeOrSubclass<uint>(type)) {
            node = new UnsignedIntegerValue();
        } else if (IsTypeOrSubclass<ushort>(type)) {
            node = new UShortValue();
        } else if (IsTypeOrSubclass<long>(type)) {
            node = new Int64Value();
        } else if (IsTypeOrSubclass<int>(type)) {
            node = new IntegerValue();
        } else if (IsTypeOrSubclass<short>(type)) {
            node = new Int16Value();
        } else if (IsTypeOrSubclass<byte>(type)) {
            node = new ByteValue();
        } else if (IsTypeOrSubclass<sbyte>(type)) {
            node = new CharValue();
        } else if (IsTypeOrSubclass<double>(type)) {
            node = new DoubleValueNode();
        } else if (IsTypeOrSubclass<float>(type)) {
            node = new SingleValue();
        } else if (IsTypeOrSubclass<bool>(type)) {
            node = new BooleanValue();
        } else if (IsTypeOrSubclass<char>(type)) {
            node = new CharItem();
        } else if (GenericTypeChecker.IsGenericDefinitionOf(type)) {
            ArraySource objectNode = new ArraySource();
            objectNode.SetValueType(type);
            node = objectNode;
        } else if (IsTypeOrSubclass<System.Enum>(type)) {
            System.Enum enumValue;
            // A null enum becomes the enum's zero value. Otherwise Enum.ToObject turns an integral
            // value into the enum type.
            if (value == null) enumValue = (System.Enum)System.Activator.CreateInstance(type);
            else if (type == GenericTypeChecker.ThirdKnownType && value is System.Enum) enumValue = (System.Enum)value;
            else enumValue = (System.Enum)System.Enum.ToObject(type, value);
            node = new EnumHolder(enumValue);
            return node;
        } else if (IsTypeOrSubclass<System.ValueType>(type)) {
            // A null struct becomes a zeroed instance of the declared type.
            if (value == null) {
                object boxed;
                if (type == GenericTypeChecker.SecondKnownType) boxed = System.Runtime.Serialization.FormatterServices.GetSafeUninitializedObject(GenericTypeChecker.SecondKnownType);
                else boxed = System.Activator.CreateInstance(type);
                node = new BoxedValue(boxed);
            } else {
                // If conversion to the declared struct type fails, the error is swallowed and the
                // unconverted value is boxed instead.
                if (value.GetType() != type) {
                    try {
                        value = System.Convert.ChangeType(value, type);
                    } catch { }
                }
                node = new BoxedValue(value);
            }
            return node;
        } else node = new ArraySource();
        // A null value leaves the new node at its own initial state.
        if (value != null) node.SetValue(value);
        return node;
    }
}
