using System;
using System.Linq.Expressions;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.PivotGrid;

/// <summary>
///   Builds a pivot grid control and its fields
/// </summary>
public sealed class PivotGridBuilder<T>
{
  private DevExpress.Xpf.PivotGrid.PivotGridControl mPivotControl;

  /// <summary>
  ///   Initialize a new instance
  /// </summary>
  public PivotGridBuilder()
  {
    InitializePivotControl();
  }

  /// <summary>
  ///   Return the pivot grid control
  /// </summary>
  public DevExpress.Xpf.PivotGrid.PivotGridControl GetPivotGrid()
  {
    return mPivotControl;
  }

  private void SetPivotGrid(DevExpress.Xpf.PivotGrid.PivotGridControl pivotControl)
  {
    mPivotControl = pivotControl;
  }

  /// <summary>
  ///   Initialize the pivot control
  /// </summary>
  private void InitializePivotControl()
  {
    // Each builder owns exactly one control, created once in the constructor; fields are added to
    // that same instance.
    SetPivotGrid(new PivotGridControl
    {
      ShowBorder = false,
      AllowMRUFilterList = true,
      BestFitMode = BestFitMode.Smart
    });
  }

  /// <summary>
  ///   Add a field to the pivot control
  /// </summary>
  /// <param name="name"><see cref="PivotGridField.Name"/></param>
  /// <param name="fieldNameExpression"><see cref="PivotGridField.FieldName"/></param>
  /// <param name="caption"><see cref="PivotGridField.Caption"/></param>
  /// <param name="area"><see cref="PivotGridField.Area"/></param>
  public void AddField(string name, Expression<Func<T, object>> fieldNameExpression, string caption, FieldArea area)
  {
    // The expression must select a property of T, for example x => x.Price, which gives the field
    // name "Price".
    string fieldName = ReflectionHelper.GetPropertyName<T, object>(fieldNameExpression);

    AddField(name, fieldName, caption, area);
  }


  /// <summary>
  ///   Add a field to the pivot control
  /// </summary>
  /// <param name="name"><see cref="PivotGridField.Name"/></param>
  /// <param name="fieldName"><see cref="PivotGridField.FieldName"/></param>
  /// <param name="caption"><see cref="PivotGridField.Caption"/></param>
  /// <param name="area"><see cref="PivotGridField.Area"/></param>
  public void AddField(string name, string fieldName, string caption, FieldArea area)
  {
    // Fields added without a group interval use FieldGroupInterval.Default.
    AddField(name, fieldName, caption, area, FieldGroupInterval.Default);      
  }


  /// <summary>
  ///   Add a field to the pivot control
  /// </summary>
  /// <param name="name"><see cref="PivotGridField.Name"/></param>
  /// <param name="fieldNameExpression"><see cref="PivotGridField.FieldName"/></param>
  /// <param name="caption"><see cref="PivotGridField.Caption"/></param>
  /// <param name="area"><see cref="PivotGridField.Area"/></param>
  /// <param name="groupInterval"><see cref="PivotGridField.GroupInterval"/></param>
  public void AddField(string name, Expression<Func<T, object>> fieldNameExpression, string caption, FieldArea area, FieldGroupInterval groupInterval)
  {
    string fieldName = ReflectionHelper.GetPropertyName<T, object>(fieldNameExpression);

    AddField(name, fieldName, caption, area, groupInterval);
  }


  /// <summary>
  ///   Add a field to the pivot control
  /// </summary>
  /// <param name="name"><see cref="PivotGridField.Name"/></param>
  /// <param name="fieldName"><see cref="PivotGridField.FieldName"/></param>
  /// <param name="caption"><see cref="PivotGridField.Caption"/></param>
  /// <param name="area"><see cref="PivotGridField.Area"/></param>
  /// <param name="groupInterval"><see cref="PivotGridField.GroupInterval"/></param>
  public void AddField(string name, string fieldName, string caption, FieldArea area, FieldGroupInterval groupInterval)
  {
    // Fields go to the control in call order, and that order is the order in which they appear
    // within an area.
    PivotGridField pivotGridField = new PivotGridField
      {
        Name = name,
        FieldName = fieldName,
        Caption = caption,
        Area = area,
        GroupInterval = groupInterval
      };
    GetPivotGrid().Fields.Add(pivotGridField);
  }
  
}
