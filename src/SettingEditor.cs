/*
 * Edits one setting value of type TValue for a target of type TTarget. SetValueFromObject reads
 * the value through the getter delegate, ApplyValue writes it back through the setter delegate,
 * and Validate runs the supplied validator. BeginEdit, EndEdit and CancelEdit keep a stack of
 * snapshots so an edit can be rolled back, and value changes go through the bindable base's
 * SetProperty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PortfolioManager.Util.Binding;

public abstract class SettingEditor<TTarget, TValue> : SimpleBindableObject, ISettingEditable2, IEditableObject {
  private readonly Func<TValue, IReadOnlyDictionary<string, object>, ValidationResult2> validator;
  private readonly Func<TTarget, TValue> getter;
  private readonly Action<TTarget, TValue> setter;
  private readonly string title;
  private readonly string description;
  private readonly string propertyName;
  private TValue settingValue;
  /// <summary>
  /// Each BeginEdit pushes one snapshot, and EndEdit and CancelEdit each pop one, so nested edits
  /// unwind in reverse order. Calling either of them without a matching BeginEdit pops an empty
  /// stack, which throws InvalidOperationException.
  /// </summary>
  private Stack<TValue> editStack;

  protected SettingEditor(
    string title,
    string description,
    string propertyName,
    Func<TTarget, TValue> getter,
    Action<TTarget, TValue> setter,
    TValue initialValue,
    Func<TValue, IReadOnlyDictionary<string, object>, ValidationResult2> validator) {
    this.title = title;
    this.description = description;
    this.propertyName = propertyName;
    this.getter = getter;
    this.setter = setter;
    this.settingValue = initialValue;
    this.editStack = new Stack<TValue>();
    this.validator = validator;
  }

  public string Title {
    get {
      return this.title;
    }
  }

  public string Description {
    get {
      return this.description;
    }
  }

  public string SettingPropertyName {
    get {
      return this.propertyName;
    }
  }

  public TValue SettingPropertyValue {
    get {
      return this.settingValue;
    }
    set {
      this.SetProperty(ref this.settingValue, value, () => this.GetPropertyName(() => this.SettingPropertyValue), new { this.SettingPropertyValue });
    }
  }

  public object SettingPropertyValueAsObject {
    get {
      return this.settingValue;
    }
  }

  public ValidationResult2 Validate(IReadOnlyDictionary<string, object> values) {
    ValidationResult2 result = default(ValidationResult2);
    try {
      // A validator that throws becomes a failed result carrying the exception's message, so
      // Validate does not throw for validator errors.
      ValidationResult2 validation = this.validator(this.SettingPropertyValue, values);
      result = validation;
    } catch (Exception ex) {
      ValidationResult2 failure;
      failure = new ValidationResult2(ex.Message);
      result = failure;
    }
    return result;
  }

  public void ApplyValue(object target) {
    // The cast throws InvalidCastException when the target object is not a TTarget.
    this.setter((TTarget) target, this.SettingPropertyValue);
  }

  public void SetValueFromObject(object target) {
    // The assignment goes through the property setter, not the field, so it is reported the same
    // way as any other change.
    this.SettingPropertyValue = this.getter((TTarget) target);
  }

  public void BeginEdit() {
    this.editStack.Push(this.SettingPropertyValue);
  }

  public void EndEdit() {
    // EndEdit drops the snapshot and keeps the current value.
    this.editStack.Pop();
  }

  public void CancelEdit() {
    // For example, with value 5, BeginEdit, then a change to 8, CancelEdit pops 5 and restores it
    // through the property setter.
    this.SettingPropertyValue = this.editStack.Pop();
  }
}
