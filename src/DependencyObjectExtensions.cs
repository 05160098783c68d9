/*
 * Sets a dependency property only while its base value still comes from the property's default,
 * and reports whether that write happened.
 */
using System.Linq.Expressions;
using System.Windows;

public static class DependencyObjectExtensions
{
  public static bool SetValueIfDefault<T>(this DependencyObject target, DependencyProperty property, T value)
  {
    if (DependencyPropertyHelper.GetValueSource(target, property).BaseValueSource == BaseValueSource.Default)
    {
      target.SetValue(property, value);
      return true;
    }

    return false;
  }
}
