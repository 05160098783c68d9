/*
 * Syntax-tree node for a unary operation, holding the operator kind, its operand and whether it is
 * written as a prefix. ParseKind maps operator text to a kind by comparing it, in turn, with nine
 * resolved strings and returning the first match. The == comparison is ordinal and case-sensitive.
 */
using System;

internal class UnaryNode : ComponentBase
{
    public UnaryOperatorKind Operator;
    public ComponentBase Operand;
    public bool Prefix;

    public static UnaryOperatorKind ParseKind(string text)
    {
        if (text == StringResolver.GetString(-997467258))
        {
            return UnaryOperatorKind.Plus;
        }
        if (text == StringResolver.GetString(-997469681))
        {
            return UnaryOperatorKind.Minus;
        }
        if (text == StringResolver.GetString(-997466970))
        {
            return UnaryOperatorKind.Increment;
        }
        if (text == StringResolver.GetString(-997466991))
        {
            return UnaryOperatorKind.Decrement;
        }
        if (text == StringResolver.GetString(-997467000))
        {
            return UnaryOperatorKind.BitwiseNot;
        }
        if (text == StringResolver.GetString(-997467008))
        {
            return UnaryOperatorKind.Not;
        }
        if (text == StringResolver.GetString(-997466760))
        {
            return UnaryOperatorKind.Delete;
        }
        if (text == StringResolver.GetString(-997466761))
        {
            return UnaryOperatorKind.Void;
        }
        if (text == StringResolver.GetString(-997466784))
        {
            return UnaryOperatorKind.TypeOf;
        }
        // Text that matches none of the nine strings throws ArgumentOutOfRangeException, whose
        // message is a resolved string followed by the text.
        throw new ArgumentOutOfRangeException(StringResolver.GetString(-997466785) + text);
    }
}
