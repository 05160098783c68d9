/*
 * Acts as the base for persistent model objects, adding dependent-property change propagation,
 * expression evaluation, creation and update timestamps and a per-instance temporary key. The
 * constructor numbers every instance and sets up the dependency map and property-change links.
 * AfterConstruction repeats that setup, which the null checks turn into no-ops, and then stamps
 * both dates. Every property change goes through OnChanged, which looks the property up in the
 * per-type dependency map and raises changes for the properties that depend on it. Load and save
 * end by raising a Reset object change, so bound views refresh the whole object.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using JetBrains.Annotations;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.DatabaseModel
{
    [NonPersistent]
    [DeferredDeletion(true)]
    public class ModelObjectBase : LightModelObjectBase
    {
        /// <summary>
        /// Builds criteria operands for the common columns; the no-argument form gives plain names
        /// such as "CreatedAt", while the propertyName form prefixes them with a property path.
        /// </summary>
        public class FieldsClass : PersistentBase.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty Oid => new OperandProperty(GetNestedName(nameof(LightModelObjectBase.Oid)));
            public OperandProperty CreatedAt => new OperandProperty(GetNestedName(nameof(CreatedAt)));
            public OperandProperty UpdatedAt => new OperandProperty(GetNestedName(nameof(UpdatedAt)));
        }

        /// <summary>
        /// A single shared instance, returned by the static Fields property.
        /// </summary>
        private static readonly FieldsClass fields = new FieldsClass();

        /// <summary>
        /// Caches one dependency map per concrete type, so the map is computed once per type and
        /// shared by every instance.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, IReadOnlyDictionary<string, IReadOnlyCollection<String>>>
            _propertyDependencies = new ConcurrentDictionary<Type, IReadOnlyDictionary<string, IReadOnlyCollection<string>>>();

        /// <summary>
        /// Maps a property name to the names of properties whose values depend on it; it is taken
        /// from the shared per-type cache.
        /// </summary>
        private IReadOnlyDictionary<string, IReadOnlyCollection<string>> _dependencies;

        private PropertyChangedLinks _propertyChangedHanlders;

        /// <summary>
        /// Shared by all instances; Interlocked.Increment gives each instance a distinct number
        /// starting at 1, wrapping to negative numbers past int.MaxValue.
        /// </summary>
        private static int _temporaryKeyCounter = 0;

        private readonly TemporaryKey _temporaryKey;

        public ModelObjectBase(UnitOfWork unitOfWork) : base(unitOfWork)
        {
            // Every instance, whether newly created or loaded, gets its own temporary key.
            var key = Interlocked.Increment(ref _temporaryKeyCounter);
            _temporaryKey = new TemporaryKey(key);
            InitialiseDependencies();
            InitialisePropertyChangedLinks();
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Both initialisers return at once when the constructor has already set them up.
            InitialiseDependencies();
            InitialisePropertyChangedLinks();
            // Both stamps receive the same local-time instant; UtcDateTimeConverter decides how it
            // is stored.
            UpdatedAt = CreatedAt = DateTime.Now;
        }

        [Browsable(false)]
        public object This => this;

        [NonPersistent]
        public PropertyChangedLinks PropertyChangedLinks => _propertyChangedHanlders;

        private void InitialisePropertyChangedLinks()
        {
            if (_propertyChangedHanlders == null) {
                // Created once per instance, with this object's RaisePropertyChangedEvent as the
                // callback.
                _propertyChangedHanlders = new PropertyChangedLinks(RaisePropertyChangedEvent);
            }
        }

        private void InitialiseDependencies()
        {
            if (_dependencies == null) {
                var type = GetType();
                // GetOrAdd may run the factory more than once when threads race, but only one map
                // is kept for each type.
                _dependencies = _propertyDependencies.GetOrAdd(type, a => BindingHelper.GetPropertyKeyMap(a));
            }
        }

        protected void OnChanged([NotNull] string propertyName)
        {
            // Passes null for both values, so dependents are announced without old or new values.
            OnChanged(propertyName, null, null);
        }

        protected override void OnChanged([NotNull] string propertyName, object oldValue, object newValue)
        {
            // The base notification runs first, so the changed property is reported before its
            // dependents.
            base.OnChanged(propertyName, oldValue, newValue);
            // check to see if we have any dependents
            if (_dependencies.ContainsKey(propertyName)) {
                // Each dependent goes through OnChanged again, so chains spread: if A lists B and
                // B lists C, changing A raises A, B and C. The map must therefore hold no cycles,
                // or the calls never end.
                foreach (var dependent in _dependencies[propertyName]) {
                    OnChanged(dependent);
                }
            }
        }

        /// <summary>
        /// Evaluates a custom expression for the current object.
        /// </summary>
        /// <param name="expression">The custom expression to be evaluated.</param>
        /// <returns>The evaluation result.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "<Pending>")]
        public object Evaluate(CriteriaOperator expression)
        {
            var evaluatorcontext = ClassInfo.GetEvaluatorContextDescriptor();
            // The evaluator uses this class's member context, the session's case sensitivity and
            // its registered custom functions, and then evaluates against this object.
            return new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(evaluatorcontext, expression, Session.CaseSensitive, Session.Dictionary.CustomFunctionOperators).Evaluate(this);
        }

        /// <summary>
        /// Evaluates a custom expression for the current object.
        /// </summary>
        /// <param name="expression">A string that represents a custom expression to be evaluated.</param>
        /// <returns>The evaluation result.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "<Pending>")]
        public object Evaluate(string expression)
        {
            CriteriaOperator op = CriteriaOperator.Parse(expression);
            return Evaluate(op);
        }

        /// <summary>
        /// Evaluates a calculated property of the current object.
        /// </summary>
        /// <param name="memberName">A string that represents the name of a calculated property declared in a persistent class.</param>
        /// <returns>The evaluation result.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "<Pending>")]
        public object EvaluateAlias(string memberName)
        {
            // The member must exist and carry a PersistentAliasAttribute, because each lookup
            // result is used without a null check.
            var pa = (PersistentAliasAttribute)ClassInfo.GetMember(memberName).GetAttributeInfo(typeof(PersistentAliasAttribute));
            return Evaluate(pa.AliasExpression);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "<Pending>")]
        protected override void OnSaved()
        {
            base.OnSaved();
            // An invalidated object is not announced as changed.
            if (IsInvalidated) {
                return;
            }
            // Reset tells listeners that any value may have changed, so bound views reread the
            // whole object after a save.
            TriggerObjectChanged(new ObjectChangeEventArgs(Session, this, ObjectChangeReason.Reset));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "<Pending>")]
        protected override void OnLoaded()
        {
            base.OnLoaded();
            if (IsInvalidated) {
                return;
            }
            // After a load, the same Reset notification makes listeners pick up the stored values.
            TriggerObjectChanged(new ObjectChangeEventArgs(Session, this, ObjectChangeReason.Reset));
        }

        /// <summary>
        /// The unit of work that was initially used to create this object, and to which it belongs.
        /// </summary>
        [NonPersistent]        
        public UnitOfWork UnitOfWork => (UnitOfWork)Session;

        /// <summary>
        /// A negative Oid counts as not valid.
        /// </summary>
        [NonPersistent]        
        public bool IsOidValid => Oid >= 0;

        [NonPersistent]        
        public TemporaryKey TemporaryKey => _temporaryKey;

        private DateTime _CreatedAt;
        [ValueConverter(typeof(UtcDateTimeConverter))]
        public DateTime CreatedAt {
            get => _CreatedAt;
            set { SetPropertyValue(nameof(CreatedAt), ref _CreatedAt, value); }
        }

        private DateTime _UpdatedAt;

        [ValueConverter(typeof(UtcDateTimeConverter))]
        public DateTime UpdatedAt {
            get => _UpdatedAt;
            set { SetPropertyValue(nameof(UpdatedAt), ref _UpdatedAt, value); }
        }

        /// <summary>
        /// Hides the inherited Fields, so criteria written against this type also reach Oid,
        /// CreatedAt and UpdatedAt.
        /// </summary>
        new public static FieldsClass Fields { get { return fields; } }
    }
}
