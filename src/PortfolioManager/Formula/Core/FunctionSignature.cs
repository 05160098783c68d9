// FunctionSignature moved here from PortfolioManager.cs and IIndexedSource from
// ModelSourceInterfaces.cs: they are the formula engine's call-stack entry and call stack, and the
// engine builds before the rest of those files can.
using System.Text;

internal sealed class FunctionSignature
{
    private readonly FormulaValue head;
    private readonly string name;
    private readonly FormulaValue[] arguments;

    public FunctionSignature(FormulaValue head, string name, FormulaValue[] arguments)
    {
        this.head = head;
        this.name = name;
        this.arguments = arguments;
    }

    public FormulaValue GetHead() { return head; }

    public string GetName() { return name; }

    public FormulaValue[] GetArguments() { return arguments; }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(GetName() + StringResolver.GetString(-997461226));
        // A separator goes between arguments only, not after the last one, and the closing
        // parenthesis is appended after the loop. With no arguments the output is the name, the
        // opening text and ')'.
        for (int ii = 0; ii < GetArguments().Length; ++ii)
        {
            stringBuilder.Append(GetArguments()[ii].ToString());
            if (ii < GetArguments().Length - 1)
            {
                stringBuilder.Append(StringResolver.GetString(-997460523));
            }
        }
        stringBuilder.Append(')');
        return stringBuilder.ToString();
    }
}

internal interface IIndexedSource {
	FunctionSignature GetItemAt();

	int Count {
		get;
	}
}
