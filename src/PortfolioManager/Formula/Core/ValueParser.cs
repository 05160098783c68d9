using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Reads JSON text into formula values: objects, arrays, strings, numbers, true, false and null.
/// Malformed text throws a syntax error.
/// </summary>
internal sealed class ValueParser
{
    private readonly FormulaEngine engine;
    private string text;
    private int index;

    public ValueParser(FormulaEngine engine)
    {
        this.engine = engine;
    }

    public FormulaValue Parse(string json)
    {
        text = json ?? string.Empty;
        index = 0;
        FormulaValue value = ReadValue();
        SkipWhiteSpace();
        if (index != text.Length)
        {
            throw Error();
        }

        return value;
    }

    private ValidationFailedException Error()
    {
        return new ValidationFailedException(engine.GetSyntaxError(), "Unexpected JSON text at " + index.ToString(CultureInfo.InvariantCulture));
    }

    private void SkipWhiteSpace()
    {
        while (index < text.Length && (text[index] == ' ' || text[index] == '\t' || text[index] == '\n' || text[index] == '\r'))
        {
            index++;
        }
    }

    private bool Accept(char c)
    {
        SkipWhiteSpace();
        if (index < text.Length && text[index] == c)
        {
            index++;
            return true;
        }

        return false;
    }

    private void Expect(char c)
    {
        if (!Accept(c)) throw Error();
    }

    private bool AcceptWord(string word)
    {
        if (string.CompareOrdinal(text, index, word, 0, word.Length) != 0) return false;
        index += word.Length;
        return true;
    }

    private FormulaValue ReadValue()
    {
        SkipWhiteSpace();
        if (index >= text.Length) throw Error();
        char c = text[index];
        if (c == '{') return ReadObject();
        if (c == '[') return ReadArray();
        if (c == '"') return ReadString();
        if (c == '-' || char.IsDigit(c)) return ReadNumber();
        if (AcceptWord("true")) return true;
        if (AcceptWord("false")) return false;
        if (AcceptWord("null")) return FormulaValue.Null;
        throw Error();
    }

    private FormulaValue ReadObject()
    {
        Expect('{');
        ScriptObject result = engine.GetObjectConstructor().CreateObject();
        if (Accept('}')) return result;
        do
        {
            SkipWhiteSpace();
            if (index >= text.Length || text[index] != '"') throw Error();
            string name = ReadString().GetText();
            Expect(':');
            result.DefineProperty(name, ReadValue(), true, true, true);
        }
        while (Accept(','));

        Expect('}');
        return result;
    }

    private FormulaValue ReadArray()
    {
        Expect('[');
        List<FormulaValue> items = new List<FormulaValue>();
        if (!Accept(']'))
        {
            do
            {
                items.Add(ReadValue());
            }
            while (Accept(','));

            Expect(']');
        }

        return engine.GetArrayConstructor().CreateArray(items.ToArray());
    }

    private FormulaValue ReadString()
    {
        index++;
        StringBuilder value = new StringBuilder();
        while (true)
        {
            if (index >= text.Length) throw Error();
            char c = text[index++];
            if (c == '"') return value.ToString();
            if (c < ' ') throw Error();
            if (c != '\\')
            {
                value.Append(c);
                continue;
            }

            if (index >= text.Length) throw Error();
            char escaped = text[index++];
            switch (escaped)
            {
                case '"': value.Append('"'); break;
                case '\\': value.Append('\\'); break;
                case '/': value.Append('/'); break;
                case 'b': value.Append('\b'); break;
                case 'f': value.Append('\f'); break;
                case 'n': value.Append('\n'); break;
                case 'r': value.Append('\r'); break;
                case 't': value.Append('\t'); break;
                case 'u':
                    int code;
                    if (index + 4 > text.Length || !int.TryParse(text.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) throw Error();
                    value.Append((char)code);
                    index += 4;
                    break;
                default: throw Error();
            }
        }
    }

    private FormulaValue ReadNumber()
    {
        int start = index;
        if (text[index] == '-') index++;
        while (index < text.Length && (char.IsDigit(text[index]) || text[index] == '.' || text[index] == 'e' || text[index] == 'E' || text[index] == '+' || text[index] == '-'))
        {
            index++;
        }

        double number;
        if (!double.TryParse(text.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) throw Error();
        return number;
    }
}
