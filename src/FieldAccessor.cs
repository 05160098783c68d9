/*
 * Wraps a FieldInfo so a field can be read and written through delegates built from expression
 * trees. Each delegate is compiled on the first GetValue or SetValue call and kept for later
 * calls. GetValue wraps the raw field value in a FormulaValue for the given engine, while SetValue
 * assigns the value directly.
 */
#region
using System;
using System.Linq.Expressions;
using System.Reflection;
#endregion
internal sealed class FieldAccessor
{
  private readonly FieldInfo instanceinhFieldInfo;
  /// <summary>
  /// Stays null until the first GetValue call; the compiled getter is reused after that.
  /// </summary>
  private Func<object, object> instanceinhObjectObjectFunc;
  /// <summary>
  /// Stays null until the first SetValue call; the compiled setter is reused after that.
  /// </summary>
  private Action<object, object> instanceinhActionObjectObject;

  public FieldAccessor(FieldInfo fieldInfo)
  {
    this.instanceinhFieldInfo = fieldInfo;
  }

  public string Name => this.instanceinhFieldInfo.Name;
  public Type FieldType => this.instanceinhFieldInfo.FieldType;

  /// <summary>
  /// Returns false only for readonly (InitOnly) fields.
  /// </summary>
  public bool IsWritable() => !((this.instanceinhFieldInfo.Attributes & FieldAttributes.InitOnly) == FieldAttributes.InitOnly);

  public FormulaValue GetValue(FormulaEngine engine, object target)
  {
    if (instanceinhObjectObjectFunc == null)
    {
      var instanceParm = Expression.Parameter(typeof(object), StringResolver.GetString(-997459643));
      // For a static field, the parameter is declared but not read, and Expression.Field gets null
      // as its instance, so the target argument is ignored.
      if (instanceinhFieldInfo.IsStatic)
      {
        instanceinhObjectObjectFunc =
            Expression.Lambda<Func<object, object>>(
                Expression.Convert(
                    Expression.Field(null, instanceinhFieldInfo)
                , typeof(object)), instanceParm)
            .Compile();
      }
      else
      {
        // The object parameter is cast to the declaring type, so a target of an unrelated type
        // makes the delegate throw InvalidCastException; the result is converted to object, which
        // boxes value-type fields.
        instanceinhObjectObjectFunc =
            Expression.Lambda<Func<object, object>>(
                Expression.Convert(
                    Expression.Field(
                        Expression.Convert(instanceParm, instanceinhFieldInfo.DeclaringType)
                    , instanceinhFieldInfo)
                , typeof(object)), instanceParm)
            .Compile();
      }
    }
    return FormulaValue.Create(engine, instanceinhObjectObjectFunc(target));
  }

  public void SetValue(FormulaEngine engine, object target, object value)
  {
    if (instanceinhActionObjectObject == null)
    {
      ParameterExpression instanceParm = Expression.Parameter(typeof(object), StringResolver.GetString(-997459643)),
          valueParm = Expression.Parameter(typeof(object), StringResolver.GetString(-997460608));
      // Convert casts the incoming value to the field type, so a value of the wrong type fails
      // when the delegate runs.
      if (instanceinhFieldInfo.IsStatic)
      {
        instanceinhActionObjectObject = Expression.Lambda<Action<object, object>>(
            Expression.Assign(
                Expression.Field(null, instanceinhFieldInfo),
                Expression.Convert(valueParm, instanceinhFieldInfo.FieldType)),
            instanceParm, valueParm).Compile();
      }
      else
      {
        instanceinhActionObjectObject = Expression.Lambda<Action<object, object>>(
            Expression.Assign(
                Expression.Field(
                    Expression.Convert(instanceParm, instanceinhFieldInfo.DeclaringType),
                    instanceinhFieldInfo),
                Expression.Convert(valueParm, instanceinhFieldInfo.FieldType)),
            instanceParm, valueParm).Compile();
      }
    }
    instanceinhActionObjectObject(target, value);
  }
}
