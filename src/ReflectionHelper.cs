/*
 * Static reflection and expression-tree helpers. They check a type for named public static
 * properties and methods of given types, test for a public parameterless constructor, and list
 * types by namespace or base type. They also turn lambdas into member names or property paths,
 * compile getters and setters for named members, read values along dotted paths, and compare
 * types, including generic definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

public static class ReflectionHelper {
	/// <summary>
	/// Returns its argument unchanged, null included.
	/// </summary>
	public static string Normalize(string value) {
		return value;
	}

	public static Assembly GetExecutingAssembly() {
		return Assembly.GetExecutingAssembly();
	}

	public static bool HasProperties<T>(ArgumentSpec[] specs) {
		return HasProperties(typeof(T), specs);
	}

	public static bool HasProperties(Type type, ArgumentSpec[] specs) {
		// FlattenHierarchy adds public static properties inherited from base classes to the
		// lookup.
		PropertyInfo[] properties = type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
		// ToDictionary throws ArgumentException if two of the found properties share a name.
		Dictionary<string, PropertyInfo> byName = properties.ToDictionary(p => p.Name);
		foreach (ArgumentSpec spec in specs) {
			PropertyInfo property;
			if (!byName.TryGetValue(spec.GetName(), out property)) {
				if (!spec.IsMandatory()) {
					return false;
				}
			} else if (property.PropertyType != spec.GetValueType()) {
				return false;
			}
		}
		// Reached when no spec failed, so an empty spec array gives true.
		return true;
	}

	public static bool HasMethods<T>(TypeBinding[] bindings) {
		return HasMethods(typeof(T), bindings);
	}

	public static bool HasMethods(Type type, TypeBinding[] bindings) {
		MethodInfo[] methods = type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
		// Overloaded methods share a name, so ToDictionary throws ArgumentException for any type
		// exposing public static overloads.
		Dictionary<string, MethodInfo> byName = methods.ToDictionary(m => m.Name);
		foreach (TypeBinding binding in bindings) {
			MethodInfo method;
			if (!byName.TryGetValue(binding.GetName(), out method)) {
				if (!binding.IsOptional()) {
					return false;
				}
			} else {
				// Return type, parameter count and each parameter type must all match exactly, in
				// order.
				if (method.ReturnType != binding.GetTargetType()) {
					return false;
				}
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length != binding.GetParameterTypes().Length) {
					return false;
				}
				// Example: a binding of (int, string) against a method taking (int, object) fails
				// at i = 1.
				for (int i = 0; i < binding.GetParameterTypes().Length; i++) {
					if (binding.GetParameterTypes()[i] != parameters[i].ParameterType) {
						return false;
					}
				}
			}
		}
		return true;
	}

	public static bool IsConstructible<T>() {
		return IsConstructible(typeof(T));
	}

	public static bool IsConstructible(Type type) {
		// Primitives pass without a constructor lookup.
		if (type.IsPrimitive) {
			return true;
		}
		// Only a public instance constructor with no parameters counts; a non-primitive value type
		// passes only if it declares one.
		if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance, null, Type.EmptyTypes, null) != null) {
			return true;
		}
		return false;
	}

	public static Type[] GetTypesInNamespace(Assembly assembly, string nameSpace) {
		// Ordinal, exact match: types in nested namespaces are left out, and a null nameSpace
		// matches types in the global namespace.
		return assembly.GetTypes().Where(t => string.Equals(t.Namespace, nameSpace, StringComparison.Ordinal)).ToArray();
	}

	public static string GetPropertyName<ObjectT, PropertyT>(Expression<Func<ObjectT, PropertyT>> expression) {
		return JoinPropertyPath(expression.Body);
	}

	private static string JoinPropertyPath(Expression expression) {
		string[] parts = GetPathParts(expression);
		// Joins the parts from GetPathParts, outermost member last, with the separator returned by
		// StringResolver.
		return string.Join(StringResolver.GetString(-997478917), parts);
	}

	public static string[] GetPropertyPath<T>(Expression<Func<T>> expression) {
		return GetPathParts(expression.Body);
	}

	public static string[] GetPropertyPath<ObjectT, PropertyT>(Expression<Func<ObjectT, PropertyT>> expression) {
		return GetPathParts(expression.Body);
	}

	/// <summary>
	/// Walks from the outermost member back to the lambda parameter or root, prepending names, so x =&gt;
	/// x.A.B gives A then B.
	/// </summary>
	private static string[] GetPathParts(Expression expression) {
		List<string> parts = new List<string>();
		// Loop ends at the parameter, or at a closure, constant or static member root.
		while (expression != null && expression.NodeType != ExpressionType.Parameter && expression.NodeType != ExpressionType.Constant) {
			MethodCallExpression methodCall = expression as MethodCallExpression;
			if (methodCall != null) {
				// The only method call allowed is one whose name equals
				// CollectionExtensions.GetCachedName(); the walk then continues from its first
				// argument, which is the receiver for an extension method.
				if (methodCall.Method.Name != CollectionExtensions.GetCachedName()) {
					throw new Exception(StringResolver.GetString(-997607176));
				}
				expression = methodCall.Arguments[0];
				continue;
			}
			MemberExpression member = expression as MemberExpression;
			if (member != null) {
				parts.Insert(0, member.Member.Name);
				expression = member.Expression;
				continue;
			}
			UnaryExpression unary = expression as UnaryExpression;
			if (unary != null) {
				// Unary nodes such as the Convert added when a value-type member is boxed to
				// object are skipped.
				expression = unary.Operand;
			} else {
				throw new ArgumentException(StringResolver.GetString(-997607282));
			}
		}
		return parts.ToArray();
	}

	public static string GetMemberName<ObjectT, PropertyT>(Expression<Func<ObjectT, PropertyT>> expression) {
		return GetMemberNameFromBody(expression.Body);
	}

	public static string GetMemberName<T>(Expression<Func<T, object>> expression) {
		return GetMemberNameFromBody(expression.Body);
	}

	public static string GetMemberName<T>(Expression<Func<T>> expression) {
		return GetMemberNameFromBody(expression.Body);
	}

	public static string GetMemberName<T>(Expression<Action<T>> expression) {
		return GetMemberNameFromBody(expression.Body);
	}

	private static string GetMemberNameFromBody(Expression expression) {
		if (expression is MemberExpression) {
			// Plain member access, e.g. x => x.Name gives "Name".
			return ((MemberExpression)expression).Member.Name;
		}
		if (expression is UnaryExpression) {
			// Handles the Convert wrapper of a boxed value-type member; an operand that is not a
			// member access throws InvalidCastException.
			return ((MemberExpression)((UnaryExpression)expression).Operand).Member.Name;
		}
		if (expression is MethodCallExpression) {
			// A method call gives the method's name, e.g. x => x.ToString() gives "ToString".
			return ((MethodCallExpression)expression).Method.Name;
		}
		throw new ArgumentException(StringResolver.GetString(-997607155));
	}

	public static Func<ObjectT, PropertyT> CreateGetter<ObjectT, PropertyT>(string propertyName) {
		ParameterExpression target = Expression.Parameter(typeof(ObjectT), StringResolver.GetString(-997466607));
		// Expression.Property throws ArgumentException when ObjectT has no property of that name.
		Expression property = Expression.Property(target, propertyName);
		// A Convert is inserted when types differ, e.g. an int property read as object is boxed.
		if (property.Type != typeof(PropertyT)) {
			return Expression.Lambda<Func<ObjectT, PropertyT>>(Expression.Convert(property, typeof(PropertyT)), target).Compile();
		}
		return Expression.Lambda<Func<ObjectT, PropertyT>>(property, target).Compile();
	}

	public static Func<object, T> CreateGetter<T>(object source, string propertyName) {
		return CreateGetter<T>(source.GetType(), propertyName);
	}

	public static Func<object, T> CreateGetter<T>(Type type, string propertyName) {
		return CreateGetter<T>(type.GetProperty(propertyName));
	}

	private static Func<object, T> CreateGetter<T>(PropertyInfo property) {
		ParameterExpression target = Expression.Parameter(typeof(object), StringResolver.GetString(-997606924));
		return Expression.Lambda<Func<object, T>>(
			Expression.Convert(Expression.Property(Expression.Convert(target, property.DeclaringType), property), typeof(T)),
			target).Compile();
	}

	public static Func<object, T> CreateFieldGetter<T>(object source, string fieldName) {
		return CreateFieldGetter<T>(source.GetType(), fieldName);
	}

	public static Func<object, T> CreateFieldGetter<T>(Type type, string fieldName) {
		return CreateFieldGetter<T>(type.GetField(fieldName));
	}

	private static Func<object, T> CreateFieldGetter<T>(FieldInfo field) {
		ParameterExpression target = Expression.Parameter(typeof(object), StringResolver.GetString(-997606924));
		return Expression.Lambda<Func<object, T>>(
			Expression.Convert(Expression.Field(Expression.Convert(target, field.DeclaringType), field), typeof(T)),
			target).Compile();
	}

	public static Action<ObjectT, PropertyT> CreateSetter<ObjectT, PropertyT>(string propertyName) {
		ParameterExpression target = Expression.Parameter(typeof(ObjectT), StringResolver.GetString(-997466607));
		ParameterExpression value = Expression.Parameter(typeof(PropertyT), StringResolver.GetString(-997534209));
		MemberExpression property = Expression.Property(target, propertyName);
		BinaryExpression assign;
		if (property.Type != typeof(PropertyT)) {
			// The incoming value is converted to the property type, e.g. an object value is
			// unboxed to int for an int property.
			Expression converted = Expression.Convert(value, property.Type);
			assign = Expression.Assign(property, converted);
		} else {
			assign = Expression.Assign(property, value);
		}
		return Expression.Lambda<Action<ObjectT, PropertyT>>(assign, target, value).Compile();
	}

	public static object GetValueByPath(object source, string path) {
		// A null, empty or whitespace path returns the source itself.
		if (string.IsNullOrWhiteSpace(path)) {
			return source;
		}
		string[] parts = path.Split('.');
		object current = source;
		foreach (string part in parts) {
			// Each segment is looked up on the runtime type of the current value, e.g.
			// "Address.City" reads Address and then City on that result; a null intermediate value
			// throws NullReferenceException.
			current = current.GetType().GetProperty(part).GetValue(current, null);
		}
		return current;
	}

	public static IEnumerable<Type> GetAssignableTypes(Assembly assembly, Type baseType) {
		// Interfaces are abstract and so excluded; baseType itself is included when it is a
		// concrete type.
		return assembly.GetTypes().Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract);
	}

	public static Dictionary<string, object> ToDictionary(object source) {
		if (source == null) {
			return new Dictionary<string, object>();
		}
		PropertyInfo[] properties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
		Dictionary<string, object> result = new Dictionary<string, object>();
		foreach (PropertyInfo property in properties) {
			// Indexers need arguments to read, so they are skipped.
			if (property.GetIndexParameters().Length > 0) {
				continue;
			}
			// An exception thrown by a getter propagates to the caller.
			object value = property.GetValue(source, new object[0]);
			result.Add(property.Name, value);
		}
		return result;
	}

	public static IEnumerable<Type> GetInterfacesAndBases(Type type) {
		// Collects the type's interfaces, then each base class in turn with its interfaces;
		// Distinct drops interfaces repeated along the chain.
		IEnumerable<Type> types = type.GetInterfaces();
		Type baseType = type.BaseType;
		while (baseType != null) {
			types = types.Concat(Enumerable.Repeat(baseType, 1)).Concat(baseType.GetInterfaces());
			baseType = baseType.BaseType;
		}
		return types.Distinct();
	}

	public static bool IsAssignable<TTarget, TSource>() {
		// True when a TSource value can be stored in a TTarget variable.
		return typeof(TTarget).IsAssignableFrom(typeof(TSource));
	}

	public static bool IsSubclassOf(this Type type, Type baseType) {
		// A type is never its own subclass here.
		if (type == baseType) {
			return false;
		}
		// Open definitions match any construction, so List<int> against typeof(List<>) gives true,
		// as does List<int> against typeof(IEnumerable<>) through its interfaces.
		return IsMatchingGenericType(type, baseType) || GetInterfacesAndBases(type).Any(t => t == baseType || IsMatchingGenericType(t, baseType));
	}

	public static bool IsMatchingGenericType(Type type, Type other) {
		if (type.IsGenericType && other.IsGenericType) {
			Type typeDefinition = type.IsGenericTypeDefinition ? type : type.GetGenericTypeDefinition();
			Type otherDefinition = other.IsGenericTypeDefinition ? other : other.GetGenericTypeDefinition();
			// If either side is an open definition, only the definitions are compared.
			if (type.IsGenericTypeDefinition || other.IsGenericTypeDefinition) {
				return typeDefinition == otherDefinition;
			}
			// Both are constructed: List<int> against List<string> has equal definitions but
			// different arguments, so it gives false.
			return typeDefinition == otherDefinition && HaveSameGenericArguments(type, other);
		}
		return false;
	}

	private static bool HaveSameGenericArguments(Type type, Type other) {
		// Compares the arguments in order, so Dictionary<int, string> and Dictionary<string, int>
		// differ.
		return other.GetGenericArguments().SequenceEqual(type.GetGenericArguments());
	}
}
