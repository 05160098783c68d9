using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FluentValidation.Results;

/// <summary>
/// Answers the error questions of bindings by running the owner's own validation, and tells them
/// a property's errors may have changed whenever that property changes.
/// </summary>
public sealed class ValidationNotifier
{
    private readonly IValidatingObject owner;
    private EventHandler<DataErrorsChangedEventArgs> errorsChanged;

    public ValidationNotifier(IValidatingObject owner)
    {
        this.owner = owner;
        if (owner is INotifyPropertyChanged notifying)
            notifying.PropertyChanged += (sender, e) => errorsChanged?.Invoke(owner, new DataErrorsChangedEventArgs(e.PropertyName));
    }

    private IEnumerable<ValidationFailure> Failures(string propertyName) =>
        owner.SelfValidate().Errors.Where(f => string.IsNullOrEmpty(propertyName) || f.PropertyName == propertyName);

    public string GetErrorSummary() => string.Join(Environment.NewLine, Failures(null).Select(f => f.ErrorMessage));

    public string this[string columnName] => string.Join(Environment.NewLine, Failures(columnName).Select(f => f.ErrorMessage));

    public IEnumerable GetErrors(string propertyName) => Failures(propertyName).Select(f => f.ErrorMessage).ToList();

    public bool HasErrors() => !owner.SelfValidate().IsValid;

    public void AddErrorsChanged(EventHandler<DataErrorsChangedEventArgs> handler) => errorsChanged += handler;

    public void RemoveErrorsChanged(EventHandler<DataErrorsChangedEventArgs> handler) => errorsChanged -= handler;
}
