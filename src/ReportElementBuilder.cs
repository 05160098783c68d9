/*
 * Builds a function object for a formula engine that turns values into text. Calling it returns
 * its first argument converted to text, and Resolve wraps that text in a new TextObject whose
 * prototype is the builder's root element. Create wires up the prototype chain and defines two
 * fixed properties. Use Create rather than the constructor alone, so the root element is set
 * before any text nodes are made.
 */
using System;

internal sealed partial class ReportElementBuilder : ArgumentFunction, IExpressionFactory
{
    public ReportElementBuilder(FormulaEngine engine)
        : base(engine, null, null, false)
    {
    }

    private TextNormalizer m_RootElement;

    public static ReportElementBuilder Create(FormulaEngine engine)
    {
        ReportElementBuilder builder = new ReportElementBuilder(engine);
        builder.SetExtensible(true);
        builder.SetPrototype(engine.GetFunctionConstructor().GetPrototypeObject());
        builder.SetRootElement(TextNormalizer.CreatePrototype(engine, builder));
        builder.DefineProperty(StringResolver.GetString(-997473114), 1, false, false, false);
        // Reads the root element set on the line above, so those two steps must keep this order.
        builder.DefineProperty(StringResolver.GetString(-997472913), builder.GetRootElement(), false, false, false);
        return builder;
    }

    public void AddJoinFunction()
    {
        DefineProperty(StringResolver.GetString(-997466391), new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(CharCodesToText), 1), true, false, true);
    }

    private static FormulaValue CharCodesToText(FormulaValue thisValue, FormulaValue[] arguments)
    {
        // Each argument becomes one UTF-16 code unit: arguments 72 and 105 give "Hi", and no
        // arguments give an empty string.
        char[] chars = new char[arguments.Length];
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = (char)ValueConverter2.ToUInt16(ArrayExtensions.GetAt(arguments, i));
        }
        return new string(chars);
    }

    public override FormulaValue Invoke(FormulaValue thisValue, FormulaValue[] arguments)
    {
        // With no arguments the result is the empty string, as in Resolve.
        if (arguments.Length == 0)
        {
            return string.Empty;
        }
        return ValueConverter2.ToText(ArrayExtensions.GetAt(arguments, 0));
    }

    public ScriptObject Resolve(FormulaValue[] arguments)
    {
        string text;
        if (arguments.Length == 0)
        {
            text = string.Empty;
        }
        else
        {
            text = ValueConverter2.ToText(ArrayExtensions.GetAt(arguments, 0));
        }
        return CreateTextNode(text);
    }

    public TextNormalizer GetDefaultPrototype() => GetRootElement();

    public TextNormalizer GetRootElement()
    {
        return m_RootElement;
    }

    private void SetRootElement(TextNormalizer rootElement)
    {
        m_RootElement = rootElement;
    }

    public TextObject CreateTextNode(string text)
    {
        TextObject node = new TextObject(GetEngine());
        node.SetPrototype(GetRootElement());
        node.SetPrimitiveValue(text);
        node.SetExtensible(true);
        // Gives the property named in Create's first definition the text's length, e.g. 3 for
        // "abc".
        node.DefineProperty(StringResolver.GetString(-997473114), text.Length, false, false, false);
        return node;
    }
}
