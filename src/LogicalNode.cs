/*
 * Holds a logical node with an operator and two child components, and maps status strings onto
 * operator kinds.
 */
using System;

internal sealed class LogicalNode : ComponentBase
{
    public LogicalOperatorKind Operator;
    public ComponentBase Left;
    public ComponentBase Right;

    public static LogicalOperatorKind ParseStatus(string value)
    {
        if (value == "Active")
        {
            return LogicalOperatorKind.And;
        }

        if (value == "Inactive")
        {
            return LogicalOperatorKind.Or;
        }

        // Matching is exact and case-sensitive, so "active", null or any other string ends here.
        throw new ArgumentOutOfRangeException("Unknown status: " + value);
    }
}
