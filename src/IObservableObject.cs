/*
 * Contract for objects that raise property-change notifications and track which properties depend
 * on others. Dependencies live in a PropertyDependencyTree keyed by property name strings;
 * AddPropertyDependency takes lambda expressions for the dependent and source property, and
 * GetPropertyName turns such an expression into its name. The SetProperty variants assign through
 * either a ref field or a getter and setter pair and return a bool, while RaisePropertyChanged
 * accepts a name directly or through a name getter.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

public interface IObservableObject : INotifyPropertyChanged, IEventSenderOverride
{
    void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> tree);

    void AddPropertyDependency<TDependentProperty, PropertyT>(PropertyDependencyTree<string, string> tree, Expression<Func<TDependentProperty>> dependentProperty, Expression<Func<PropertyT>> property);

    bool SetProperty<T>(ref T field, T value, string propertyName);

    bool SetProperty<PropertyT, AnonymousT>(ref PropertyT field, PropertyT value, Func<string> propertyNameGetter, AnonymousT anonymous);

    bool SetPropertyWithAccessors<T>(Func<T> getter, Action<T> setter, T value, string propertyName);

    bool SetProperty<PropertyT, AnonymousT>(Func<PropertyT> getter, Action<PropertyT> setter, PropertyT value, Func<string> propertyNameGetter, AnonymousT anonymous);

    void RaisePropertyChanged<AnonymousT>(Func<string> propertyNameGetter, AnonymousT anonymous);

    void RaisePropertyChanged(string propertyName);

    string GetPropertyName<PropertyT>(Expression<Func<PropertyT>> property);
}
