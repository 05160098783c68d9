/*
 * Binds to one indexer of a type, using a key parsed from text. The constructor picks the first
 * public single-parameter indexer whose key type the text converts to, and records an optional
 * key-check method. Reading Value checks the key, calls the getter and wraps the result. Writing
 * converts the value to the property type and calls the setter. SetTarget must supply the instance
 * before Value is used.
 */
using Fasterflect;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal sealed class PropertyBinding : BindingBase, IDataSink
{
    private readonly FormulaEngine engine;
    /// <summary>
    /// The key is parsed once from the text with the invariant culture.
    /// </summary>
    private readonly object indexValue;
    private readonly Type type;
    private readonly PropertyInfo property;
    private object target;
    private readonly MethodInvoker containsInvoker;
    private readonly Lazy<MethodInvoker> getterInvoker;
    private readonly Lazy<MethodInvoker> setterInvoker;

    public PropertyBinding(FormulaEngine engine, Type type, string text)
    {
        this.engine = engine;
        this.type = type;
        // If the text converts to more than one indexer's key type, the order reflection returns
        // decides which indexer wins.
        IEnumerable<PropertyInfo> indexers = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(candidate => candidate.GetIndexParameters().Length == 1);
        IFormatConverter converter = engine.GetFormatConverter();
        foreach (PropertyInfo indexer in indexers)
        {
            if (indexer.GetGetMethod() == null && indexer.GetSetMethod() == null)
            {
                continue;
            }
            Type indexType = indexer.GetIndexParameters()[0].ParameterType;
            if (!converter.TryConvert(text, indexType, CultureInfo.InvariantCulture, out indexValue))
            {
                continue;
            }

            property = indexer;
            // When a method with this name takes the key type, it tests for the key before each
            // read.
            MethodInfo method = type.GetMethod(StringResolver.GetString(-997459391), new Type[]
            {
                indexType
            });
            if (method != null)
            {
                containsInvoker = method.DelegateForCallMethod();
            }
            break;
        }
        if (property == null)
        {
            throw new InvalidOperationException(StringResolver.GetString(-997459405));
        }
        SetIndexed(true);
        // Invokers are built on first use, so a missing getter or setter only throws when that
        // direction is used.
        getterInvoker = new Lazy<MethodInvoker>(CreateGetterInvoker, false);
        setterInvoker = new Lazy<MethodInvoker>(() =>
        {
            MethodInfo setMethod = property.GetSetMethod();
            if (setMethod == null)
            {
                throw new InvalidOperationException(StringResolver.GetString(-997459210));
            }
            // For interface types the reflection Invoke is wrapped instead of a generated
            // delegate.
            if (this.type.IsInterface)
            {
                return new MethodInvoker(setMethod.Invoke);
            }
            return setMethod.DelegateForCallMethod();
        }, false);
    }

    public override FormulaValue Value
    {
        get
        {
            object[] array = new object[]
            {
                indexValue
            };
            // A false key check returns Null without calling the getter.
            if (containsInvoker != null && !(bool)containsInvoker.Invoke(target, array))
            {
                return FormulaValue.Null;
            }
            try
            {
                // Building the getter happens inside the try, so a missing getter also yields Null
                // here.
                return FormulaValue.FromObject(engine, getterInvoker.Value.Invoke(target, array));
            }
            catch
            {
                return FormulaValue.Null;
            }
        }
        set
        {
            object[] array = new object[]
            {
                indexValue,
                BindingBase.ConvertValue(engine, value, property.PropertyType)
            };
            // Unlike the getter, exceptions from the setter or its creation propagate to the
            // caller.
            setterInvoker.Value.Invoke(target, array);
        }
    }

    public void SetTarget(object value)
    {
        this.target = value;
    }

    private MethodInvoker CreateGetterInvoker()
    {
        MethodInfo getMethod = this.property.GetGetMethod();
        if (getMethod == null)
        {
            throw new InvalidOperationException(StringResolver.GetString(-997459438));
        }
        if (type.IsInterface)
        {
            return new MethodInvoker(getMethod.Invoke);
        }
        return getMethod.DelegateForCallMethod();
    }
}
