using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Resolves member names of a reflected type to cached bindings.
/// </summary>
internal sealed class TypeBinder
{
	/// <summary>
	/// Gets the reflected type whose members are bound.
	/// </summary>
	public Type GetTargetType()
	{
		return targetType;
	}

	/// <summary>
	/// Gets the resolver for the public instance constructors of the type.
	/// </summary>
	public OverloadResolver GetConstructors()
	{
		return constructors;
	}

	/// <summary>
	/// Initializes a new instance of the TypeBinder class with the specified reflected type.
	/// </summary>
	/// <param name="type">The type whose members are bound</param>
	public TypeBinder(Type type)
	{
		targetType = type;
		Initialize();
	}

	/// <summary>
	/// Member lists are captured once at construction; later lookups filter these arrays rather
	/// than reflecting again.
	/// </summary>
	private void Initialize()
	{
		// Only public instance constructors are collected, while properties, fields and methods
		// include static members too.
		ConstructorInfo[] constructorInfos = this.GetTargetType().GetConstructors(BindingFlags.Public | BindingFlags.Instance);
		SetConstructors(new OverloadResolver(constructorInfos));
		properties = this.GetTargetType().GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		fields = this.GetTargetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		methods = this.GetTargetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		interfaces = this.GetTargetType().GetInterfaces();
	}

	/// <summary>
	/// Returns whether a binding for the specified name has already been created.
	/// </summary>
	/// <param name="name">the member name</param>
	/// <returns><b>True</b> if a binding for the name is cached. Otherwise, <b>false</b></returns>
	public bool HasAccessor(string name)
	{
		return accessors.ContainsKey(name);
	}

	/// <summary>
	/// Returns the binding for the specified member name.
	/// </summary>
	/// <param name="engine">The formula engine the binding belongs to</param>
	/// <param name="name">the member name.</param>
	/// <returns>The binding for the name, or the empty binding if the name cannot be resolved.</returns>
	public BindingBase GetAccessor(FormulaEngine engine, string name)
	{
		BindingBase result;
		if (TryGetAccessor(engine, name, out result))
		{
			return result;
		}
		return BindingBase.Empty;
	}

	/// <summary>
	/// Returns whether the specified member name could be resolved to a binding.
	/// </summary>
	/// <param name="engine">The formula engine the binding belongs to</param>
	/// <param name="name">the member name.</param>
	/// <param name="binding">When this method returns, contains the binding.</param>
	/// <returns><b>True</b> if the specified member name was resolved. Otherwise, <b>false</b></returns>
	public bool TryGetAccessor(FormulaEngine engine, string name, out BindingBase binding)
	{
		// Bindings are built once per name and reused; a name cached here never reaches
		// ResolveEntry again.
		if (accessors.TryGetValue(name, out binding))
		{
			return true;
		}
		// An error entry matches no case below, so the result is the empty binding and false, and
		// nothing is added to the accessor cache.
		BindingEntry entry = ResolveEntry(name);
		switch (entry.Kind)
		{
		case BindingKind.Property:
			binding = new BindingValue(engine, entry.Property);
			accessors.Add(name, binding);
			return true;
		case BindingKind.Field:
			binding = new PropertyValueBinding(engine, entry.Field);
			accessors.Add(name, binding);
			return true;
		case BindingKind.Method:
			binding = new BindingBase(new ExpressionInvoker(engine, entry.Methods), false, true, false);
			accessors.Add(name, binding);
			return true;
		case BindingKind.Indexer:
			// An owner is set only for an interface indexer; a null owner means the indexer
			// belongs to the target type itself.
			if (entry.IndexerOwner != null)
			{
				binding = new PropertyBinding(engine, entry.IndexerOwner, name);
			}
			else
			{
				binding = new PropertyBinding(engine, GetTargetType(), name);
			}
			accessors.Add(name, binding);
			return true;
		}
		binding = BindingBase.Empty;
		return false;
	}

	private BindingEntry ResolveEntry(string name)
	{
		BindingEntry entry;
		if (entries.TryGetValue(name, out entry))
		{
			return entry;
		}
		// An exact-case match is tried before a match that differs only in the case of the first
		// letter, so "Name" wins over "name" when both exist.
		PropertyInfo propertyInfo = properties.Where((PropertyInfo p) => object.Equals(p.Name, name)).Concat(properties.Where((PropertyInfo p) => MatchesIgnoringFirstLetterCase(name, p.Name))).FirstOrDefault<PropertyInfo>();
		if (propertyInfo != null)
		{
			BindingEntry propertyEntry = new BindingEntry();
			propertyEntry.Kind = BindingKind.Property;
			propertyEntry.Property = new PropertyAccessor(propertyInfo);
			entry = propertyEntry;
			entries[name] = entry;
			return entry;
		}
		FieldInfo fieldInfo = fields.Where((FieldInfo f) => object.Equals(f.Name, name)).Concat(fields.Where((FieldInfo f) => MatchesIgnoringFirstLetterCase(name, f.Name))).FirstOrDefault<FieldInfo>();
		if (fieldInfo != null)
		{
			BindingEntry fieldEntry = new BindingEntry();
			fieldEntry.Kind = BindingKind.Field;
			fieldEntry.Field = new FieldAccessor(fieldInfo);
			entry = fieldEntry;
			entries[name] = entry;
			return entry;
		}
		// Methods are matched only by first-letter-insensitive comparison, which also covers an
		// exact match; every overload with that spelling is gathered into one resolver.
		MethodInfo[] matchingMethods = methods.Where((MethodInfo m) => MatchesIgnoringFirstLetterCase(name, m.Name)).ToArray<MethodInfo>();
		if (matchingMethods.Length != 0)
		{
			BindingEntry methodEntry = new BindingEntry();
			methodEntry.Kind = BindingKind.Method;
			methodEntry.Methods = new OverloadResolver(matchingMethods);
			entry = methodEntry;
			entries[name] = entry;
			return entry;
		}
		// Any indexer on the type turns an otherwise unknown name into an indexer binding, so
		// interface members are never searched for a type that declares one.
		if (properties.Where((PropertyInfo p) => p.GetIndexParameters().Length != 0).FirstOrDefault<PropertyInfo>() != null)
		{
			entry = new BindingEntry
			{
				Kind = BindingKind.Indexer
			};
			entries[name] = entry;
			return entry;
		}
		// Interface members are searched only after the type's own members fail, so a member on
		// the class hides one with the same name on an interface.
		IEnumerable<PropertyInfo> interfaceProperties = interfaces.SelectMany((Type t) => t.GetProperties(), (Type t, PropertyInfo p) => p);
		PropertyInfo interfacePropertyInfo = interfaceProperties.Where((PropertyInfo p) => object.Equals(p.Name, name)).Concat(interfaceProperties.Where((PropertyInfo p) => MatchesIgnoringFirstLetterCase(name, p.Name))).FirstOrDefault<PropertyInfo>();
		if (interfacePropertyInfo != null)
		{
			BindingEntry interfacePropertyEntry = new BindingEntry();
			interfacePropertyEntry.Kind = BindingKind.Property;
			interfacePropertyEntry.Property = new PropertyAccessor(interfacePropertyInfo);
			entry = interfacePropertyEntry;
			entries[name] = entry;
			return entry;
		}
		MethodInfo[] interfaceMethods = (from pair in interfaces.SelectMany((Type t) => t.GetMethods(), (Type t, MethodInfo m) => new Pair<Type, MethodInfo>(t, m))
		where MatchesIgnoringFirstLetterCase(name, pair.Second.Name)
		select pair.Second).ToArray<MethodInfo>();
		if (interfaceMethods.Length != 0)
		{
			BindingEntry interfaceMethodEntry = new BindingEntry();
			interfaceMethodEntry.Kind = BindingKind.Method;
			interfaceMethodEntry.Methods = new OverloadResolver(interfaceMethods);
			entry = interfaceMethodEntry;
			entries[name] = entry;
			return entry;
		}
		PropertyInfo[] interfaceIndexers = (from pair in interfaces.SelectMany((Type t) => t.GetProperties(), (Type t, PropertyInfo p) => new Pair<Type, PropertyInfo>(t, p))
		where pair.Second.GetIndexParameters().Length != 0
		select pair.Second).ToArray<PropertyInfo>();
		// An interface indexer is used only when exactly one exists; with none or several the name
		// falls through to an error entry.
		if (interfaceIndexers.Length == 1)
		{
			entry = new BindingEntry
			{
				Kind = BindingKind.Indexer,
				IndexerOwner = interfaceIndexers[0].DeclaringType
			};
			entries[name] = entry;
			return entry;
		}
		// Failed lookups are cached as well, so a repeated unknown name skips the reflection
		// search.
		entry = new BindingEntry();
		entry.Kind = BindingKind.Error;
		entries[name] = entry;
		return entry;
	}

	private bool MatchesIgnoringFirstLetterCase(string name, string memberName)
	{
		// Names of different length never match; with equal lengths only the first character is
		// compared without case, so "count" matches "Count" but not "COUNT".
		if (name.Length != memberName.Length)
		{
			return false;
		}
		// Two empty names count as a match.
		if (name.Length != 0)
		{
			if (char.ToLower(name[0]) != char.ToLower(memberName[0]))
			{
				return false;
			}
			for (int i = 1; i < name.Length; i++)
			{
				if (name[i] != memberName[i])
				{
					return false;
				}
			}
		}
		return true;
	}

	private void SetConstructors(OverloadResolver resolver)
	{
		constructors = resolver;
	}

	private enum BindingKind
	{
		Property,
		Field,
		Method,
		Indexer,
		Error
	}

	private sealed class BindingEntry
	{
		public BindingKind Kind;

		public PropertyAccessor Property;

		public FieldAccessor Field;

		public OverloadResolver Methods;

		public Type IndexerOwner;
	}

	private OverloadResolver constructors;

	private readonly Type targetType;

	private PropertyInfo[] properties;

	private FieldInfo[] fields;

	private MethodInfo[] methods;

	private Type[] interfaces;

	private readonly Dictionary<string, BindingEntry> entries = new Dictionary<string, BindingEntry>();

	private readonly Dictionary<string, BindingBase> accessors = new Dictionary<string, BindingBase>();
}
