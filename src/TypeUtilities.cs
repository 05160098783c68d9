/*
 * Takes apart and rebuilds reflection types wrapped in arrays, by-refs and pointers. GetModifiers
 * reads the wrappers from a Type, and ParseModifiers reads them from a type-name suffix. Both
 * return a stack with the innermost wrapper on top, so ApplyModifiers can pop it onto a bare
 * element type to rebuild the full type. Each GridPosition holds the modifier kind in X and, for
 * arrays, the rank in Y.
 */
using System;
using System.Collections.Generic;

internal static class TypeUtilities
{
    /// <summary>
    /// Distinct tags for the modifier kind stored in GridPosition.X.
    /// </summary>
    private const int PointerModifier = 0;
    private const int ArrayModifier = 1;
    private const int ByRefModifier = 2;

    public static Type GetBaseElementType(Type type)
    {
        // Strips every wrapper recursively, so int*[] gives int.
        if (type.IsByRef || type.IsArray || type.IsPointer)
            return GetBaseElementType(type.GetElementType());

        return type;
    }

    public static Type UnwrapElementType(Type type)
    {
        // Removes a single by-ref or pointer level and leaves arrays intact.
        if (type.HasElementType && !type.IsArray) type = type.GetElementType();
        return type;
    }

    public static Stack<GridPosition> GetModifiers(Type type)
    {
        var result = new Stack<GridPosition>();
        // Walks from outer to inner: for int*[] it pushes the array (rank 1) and then the pointer,
        // so the pointer ends on top.
        while (true)
        {
            if (type.IsArray)
            {
                result.Push(new GridPosition { X = ArrayModifier, Y = type.GetArrayRank() });
            }
            else if (type.IsByRef)
                result.Push(new GridPosition { X = ByRefModifier });
            else if (type.IsPointer)
                result.Push(new GridPosition { X = PointerModifier });
            else
                break;

            type = type.GetElementType();
        }

        return result;
    }

    public static Stack<GridPosition> ParseModifiers(string type)
    {
        var result = new Stack<GridPosition>();

        while (true)
        {
            // Suffixes are peeled from the end of the name, so "int*[]" pushes the array first and
            // the pointer last, matching the order GetModifiers produces.
            if (type.EndsWith("*", StringComparison.Ordinal))
            {
                result.Push(new GridPosition { X = PointerModifier });
                type = type.Substring(0, type.Length - 1);
                continue;
            }

            if (type.EndsWith("@", StringComparison.Ordinal))
            {
                result.Push(new GridPosition { X = ByRefModifier });
                type = type.Substring(0, type.Length - 1);
                continue;
            }

            if (type.EndsWith("[]", StringComparison.Ordinal))
            {
                result.Push(new GridPosition { X = ArrayModifier, Y = 1 });

                type = type.Substring(0, type.Length - 2);
                continue;
            }

            if (type.EndsWith("]", StringComparison.Ordinal))
            {
                // Reached only for multi-dimensional brackets, since "[]" is handled above.
                // Scanning left from just before the ']' counts commas, so "int[,,]" gives rank 3.
                // Any other character inside the brackets, or a missing '[', throws.
                var rank = 1;
                var start = -1;
                for (var i = type.Length - 2; i >= 0; i--)
                {
                    switch (type[i])
                    {
                        case ',':
                            rank++;
                            break;
                        case '[':
                            start = i;
                            i = -1;
                            break;
                        default:
                            throw new InvalidOperationException("Couldn't parse array type.");
                    }
                }

                if (start < 0)
                    throw new InvalidOperationException("Couldn't parse array type.");

                type = type.Substring(0, start);
                result.Push(new GridPosition { X = ArrayModifier, Y = rank });
                continue;
            }

            // The remaining base name is not returned, and a name with no wrapper suffix yields an
            // empty stack.
            break;
        }
        return result;
    }

    public static Type ApplyModifiers(Type type, Stack<GridPosition> modifiers)
    {
        var result = type;
        // Pops until empty, so the caller's stack is consumed.
        while (modifiers.Count > 0)
        {
            var modifier = modifiers.Pop();
            switch (modifier.X)
            {
                case ArrayModifier:
                    // Rank 1 uses MakeArrayType() because MakeArrayType(1) produces a
                    // multi-dimensional rank-1 array rather than a vector.
                    if (modifier.Y == 1)
                        result = result.MakeArrayType();
                    else
                        result = result.MakeArrayType(modifier.Y);

                    break;
                case ByRefModifier:
                    result = result.MakeByRefType();
                    break;
                case PointerModifier:
                    result = result.MakePointerType();
                    break;
            }
        }

        return result;
    }
}
