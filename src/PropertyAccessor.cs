/*
 * Reads and writes one reflected property through delegates that are compiled from expression
 * trees on first use. After that, each access calls the cached delegate instead of going through
 * reflection. Read results are wrapped as FormulaValue for the given engine.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

internal sealed class PropertyAccessor
{
	private readonly PropertyInfo m_property;
	private readonly MethodInfo m_getMethod;
	private readonly MethodInfo m_setMethod;
	private Func<object, object> m_getter;
	private Action<object, object> m_setter;

	public PropertyAccessor(PropertyInfo property)
	{
		m_property = property;
		// GetGetMethod and GetSetMethod return only public accessors; a missing one is null, and
		// the matching Get or Set call then fails when it builds its delegate.
		m_getMethod = property.GetGetMethod();
		m_setMethod = property.GetSetMethod();
	}

	public string Name
	{
		get { return m_property.Name; }
	}

	public Type GetPropertyType()
	{
		return m_property.PropertyType;
	}

	public bool IsWritable()
	{
		return m_property.CanWrite;
	}

	public bool HasIndexParameters()
	{
		return m_property.GetIndexParameters().Length != 0;
	}

	public FormulaValue GetValue(FormulaEngine engine, object target)
	{
		// The getter is compiled once and reused on later calls.
		if (m_getter == null)
		{
			ParameterExpression targetParameter = Expression.Parameter(typeof(object), StringResolver.GetString(-997459643));
			MethodCallExpression call;
			if (m_getMethod.IsStatic)
			{
				// A static getter ignores the target argument, so callers may pass null for it.
				call = Expression.Call(m_getMethod);
			}
			else
			{
				call = Expression.Call(Expression.Convert(targetParameter, m_property.DeclaringType), m_getMethod);
			}
			// The outer conversion boxes value-type results so a single Func<object, object> fits
			// every property type.
			m_getter = Expression.Lambda<Func<object, object>>(Expression.Convert(call, typeof(object)), targetParameter).Compile();
		}
		return FormulaValue.FromObject(engine, m_getter(target));
	}

	public void SetValue(FormulaEngine engine, object target, object value)
	{
		if (m_setter == null)
		{
			ParameterExpression targetParameter = Expression.Parameter(typeof(object), StringResolver.GetString(-997459643));
			ParameterExpression valueParameter = Expression.Parameter(typeof(object), StringResolver.GetString(-997460608));
			// Unboxing or casting to the property type happens at call time, so a value of the
			// wrong type throws InvalidCastException there.
			Expression convertedValue = Expression.Convert(valueParameter, m_property.PropertyType);
			MethodCallExpression call;
			if (m_setMethod.IsStatic)
			{
				call = Expression.Call(m_setMethod, convertedValue);
			}
			else
			{
				call = Expression.Call(Expression.Convert(targetParameter, m_property.DeclaringType), m_setMethod, convertedValue);
			}
			m_setter = Expression.Lambda<Action<object, object>>(call, targetParameter, valueParameter).Compile();
		}
		m_setter(target, value);
	}
}
