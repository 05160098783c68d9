/*
 * Adds self-validation and error reporting to model objects through the IDataErrorInfo and
 * INotifyDataErrorInfo interfaces. Subclasses supply SelfValidate, and each interface member
 * passes straight on to a ValidationNotifier built over this object. The notifier is created only
 * after the base constructor has run, so these members must not be used during base construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpo;
using FluentValidation.Results;
using JetBrains.Annotations;

namespace PortfolioManager.DatabaseModel
{
    [NonPersistent]
    public abstract class ModelObjectSelfValidate : ModelObjectBase, IValidatingObject, IDataErrorInfo, INotifyDataErrorInfo
    {
        [NotNull]
        private readonly ValidationNotifier _validationDataErrorInfo;

        /// <summary>
        /// Each subclass returns its own FluentValidation result, which the notifier reports to
        /// bound controls.
        /// </summary>
        public abstract ValidationResult SelfValidate();

        public string Error => _validationDataErrorInfo.GetErrorSummary();

        public string this[[NotNull] string columnName] => _validationDataErrorInfo[columnName];

        public IEnumerable GetErrors([CanBeNull] string propertyName) =>
            _validationDataErrorInfo.GetErrors(propertyName);

        public bool HasErrors => _validationDataErrorInfo.HasErrors();

        /// <summary>
        /// Handlers are kept by the notifier rather than by this object, which raises ErrorsChanged
        /// when error state changes.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged {
            add => _validationDataErrorInfo.AddErrorsChanged(value);
            remove => _validationDataErrorInfo.RemoveErrorsChanged(value);
        }

        protected ModelObjectSelfValidate(UnitOfWork session) : base(session)
        {
            // Assigned after the base constructor returns, so the notifier is null until then.
            _validationDataErrorInfo = new ValidationNotifier(this);
        }
    }
}
