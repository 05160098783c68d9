using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

public sealed class BindingHelper
{	
	// Methods -------------------------------------------------------------------------------
	public static void AddDependency<PropertyT, TPropertyItDependsOn>(PropertyDependencyTree<string, string> tree, Expression<Func<PropertyT>> property, Expression<Func<TPropertyItDependsOn>> dependsOn)
	{
		string propertyName = ReflectionHelper.GetMemberName<PropertyT>(property);
		string dependencyName = ReflectionHelper.GetMemberName<TPropertyItDependsOn>(dependsOn);
		tree.Add(dependencyName, propertyName);
	}

	/// <summary>
	/// Builds a map from each LabelAttribute label to the public instance property carrying it. A
	/// property with several labels gets one entry per label, and inherited attributes are ignored
	/// because inherit is false.
	/// </summary>
	public static PropertyDependencyTree<string, string> GetPropertyKeyMap(Type type)
	{
		PropertyDependencyTree<string, string> map = new PropertyDependencyTree<string, string>();
		PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
		foreach (PropertyInfo property in properties)
		{
			LabelAttribute[] attributes = (LabelAttribute[])property.GetCustomAttributes(typeof(LabelAttribute), false);
			if (attributes != null)
			{
				foreach (LabelAttribute attribute in attributes)
				{
					map.Add(attribute.GetLabel(), property.Name);
				}
			}
		}
		return map;
	}

	public static void Bind<SourceT, PropertyT>(FrameworkElement element, DependencyProperty property, SourceT source, Expression<Func<SourceT, PropertyT>> path, Action<System.Windows.Data.Binding> configure)
	{
		BindingHelper.Bind(element, property, source, ReflectionHelper.GetPropertyName<SourceT, PropertyT>(path), configure);
	}

	public static void Bind<SourceT, PropertyT>(FrameworkContentElement element, DependencyProperty property, SourceT source, Expression<Func<SourceT, PropertyT>> path, Action<System.Windows.Data.Binding> configure)
	{
		BindingHelper.Bind(element, property, source, ReflectionHelper.GetPropertyName<SourceT, PropertyT>(path), configure);
	}

	public static void Bind(FrameworkElement element, DependencyProperty property, object source, string path, Action<System.Windows.Data.Binding> configure)
	{
		System.Windows.Data.Binding binding = BindingHelper.CreateBinding(property, source, path, configure);
		element.SetBinding(property, binding);
	}

	public static void Bind(FrameworkContentElement element, DependencyProperty property, object source, string path, Action<System.Windows.Data.Binding> configure)
	{
		System.Windows.Data.Binding binding = BindingHelper.CreateBinding(property, source, path, configure);
		element.SetBinding(property, binding);
	}

	/// <summary>
	/// The configure callback runs before Source and Path are assigned, so it can set mode,
	/// converters and the like, but any Source or Path it sets is overwritten here.
	/// </summary>
	private static System.Windows.Data.Binding CreateBinding(DependencyProperty property, object source, string path, Action<System.Windows.Data.Binding> configure)
	{
		System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
		if (configure != null)
		{
			configure(binding);
		}
		binding.Source = source;
		// The empty array means the path carries no indexer parameters, so it must be a plain
		// property path.
		binding.Path = new PropertyPath(path, new object[0]);
		return binding;
	}
}
