/*
 * Compares two types by shape while ignoring generic arguments. By-ref, pointer and array wrappers
 * must match on both sides, with arrays also matching in rank, and are peeled off recursively.
 * Constructed generic types are then reduced to their definitions. Example: List<int>[] and
 * List<string>[] are equivalent, while int[] and int[,] are not.
 */
using System;

internal static class TypeEquality
{
    public static bool AreTypesEquivalent(Type first, Type second)
    {
        if (first == second)
        {
            return true;
        }
        // At most one of the two can be null here, since two nulls already matched above.
        if (first == null || second == null)
        {
            return false;
        }
        if (first.IsByRef)
        {
            if (!second.IsByRef)
            {
                return false;
            }
            return AreTypesEquivalent(first.GetElementType(), second.GetElementType());
        }
        if (second.IsByRef)
        {
            return false;
        }
        if (first.IsPointer)
        {
            if (!second.IsPointer)
            {
                return false;
            }
            return AreTypesEquivalent(first.GetElementType(), second.GetElementType());
        }
        if (second.IsPointer)
        {
            return false;
        }
        if (first.IsArray)
        {
            if (!second.IsArray)
            {
                return false;
            }
            if (first.GetArrayRank() != second.GetArrayRank())
            {
                return false;
            }
            return AreTypesEquivalent(first.GetElementType(), second.GetElementType());
        }
        if (second.IsArray)
        {
            return false;
        }
        // Open definitions are left as they are, so List<> still equals List<int> after the
        // reduction.
        if (first.IsGenericType && !first.IsGenericTypeDefinition)
        {
            first = first.GetGenericTypeDefinition();
        }
        if (second.IsGenericType && !second.IsGenericTypeDefinition)
        {
            second = second.GetGenericTypeDefinition();
        }
        return first == second;
    }
}
