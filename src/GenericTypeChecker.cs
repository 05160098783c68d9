/*
 * Tests whether a type's generic definition is ExpectedGenericDefinition.
 */
using System;

internal static class GenericTypeChecker
{
	public static readonly Type FirstKnownType;
	public static readonly Type ExpectedGenericDefinition;
	public static readonly Type SecondKnownType;
	public static readonly Type ThirdKnownType;

	public static bool IsGenericDefinitionOf(Type type)
	{
		// GetGenericTypeDefinition throws for non-generic types, so those return false first.
		if (!type.IsGenericType)
		{
			return false;
		}
		// The object casts force a reference comparison.
		return (object)type.GetGenericTypeDefinition() == (object)ExpectedGenericDefinition;
	}
}
