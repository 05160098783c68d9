/*
 * Pairs a display name with the property name taken from a lambda selecting a T1 member of T0;
 * GetNormalizedValue returns that property name.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using System;
using System.Linq.Expressions;

public abstract class FilterDescriptor<T0, T1> : IDescribedValue
{
    private readonly string description;
    private readonly string property;

    protected FilterDescriptor(string name, Expression<Func<T0, T1>> property)
    {
        this.description = name;
        this.property = ReflectionHelper.GetPropertyName(property);
    }

    public string Description
    {
        get { return description; }
    }

    public string GetNormalizedValue()
    {
        return property;
    }
}
