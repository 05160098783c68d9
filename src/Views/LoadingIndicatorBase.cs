    /*
     * A WPF window base that hands all property-change work to one ObservableModel created in its
     * constructor. Each SetProperty overload, RaisePropertyChanged, GetPropertyName and the
     * PropertyChanged event's add and remove forward to that model, so handlers and notifications
     * live there, not in this class. Derived windows call these members from property setters and
     * name getters. It also keeps an EventSenderOverride object and offers an empty virtual hook
     * for building a property dependency tree.
     */
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows;

    #region Extension

    namespace Views
    {
        public class LoadingIndicatorBase : Window, IObservableObject, INotifyPropertyChanged, IEventSenderOverride
        {
            #region Fields

            /// <summary>
            /// Set once in the constructor and used by every forwarding member below, so none of
            /// them may run before the constructor has assigned it.
            /// </summary>
            private readonly ObservableModel observableModel;

            #endregion

            #region Constructors and Destructors

            public LoadingIndicatorBase()
            {
                this.observableModel = new ObservableModel(this);
                // Runs only after the model exists, and inside the base constructor, so before any
                // derived constructor body has run.
                this.observableModel.InitializeDependencies();
            }

            #endregion

            #region Public Methods and Operators

            public void AddPropertyDependency<TDependentProperty, PropertyT>(
                PropertyDependencyTree<string, string> bidirectionalMap,
                Expression<Func<TDependentProperty>> dependentPropertyExpression,
                Expression<Func<PropertyT>> propertyExpression)
            {
                this.observableModel.RegisterDependency(bidirectionalMap, dependentPropertyExpression, propertyExpression);
            }

            public bool SetProperty<T>(ref T fieldReference, T newValue, string propertyName)
            {
                return this.observableModel.SetProperty(ref fieldReference, newValue, propertyName);
            }

            /// <summary>
            /// Takes a delegate for the name instead of a string, so the name can be resolved by
            /// the model, and passes the extra argument object through unchanged;
            /// DistributionEditorWindow passes a ValueHolder built from the property's current
            /// value.
            /// </summary>
            public bool SetProperty<PropertyT, AnonymousT>(
                ref PropertyT fieldReference,
                PropertyT newValue,
                Func<string> propertyNameGetter,
                AnonymousT anonymousArgumentObject)
            {
                return this.observableModel.SetPropertyWithNameProvider(ref fieldReference, newValue, propertyNameGetter, anonymousArgumentObject);
            }

            public bool SetPropertyWithAccessors<T>(
                Func<T> propertyGetter,
                Action<T> propertySetter,
                T newValue,
                string propertyName)
            {
                return this.observableModel.SetPropertyWithAccessors(propertyGetter, propertySetter, newValue, propertyName);
            }

            /// <summary>
            /// Variant for values not held in a field: the model reads and writes through the given
            /// getter and setter instead of a ref field.
            /// </summary>
            public bool SetProperty<PropertyT, AnonymousT>(
                Func<PropertyT> propertyGetter,
                Action<PropertyT> propertySetter,
                PropertyT newValue,
                Func<string> propertyNameGetter,
                AnonymousT anonymousArgumentObject)
            {
                return this.observableModel.SetPropertyWithAccessorsAndNameProvider(propertyGetter, propertySetter, newValue, propertyNameGetter, anonymousArgumentObject);
            }

            public void RaisePropertyChanged<AnonymousT>(Func<string> propertyNameGetter, AnonymousT anonymousArgumentObject)
            {
                this.observableModel.RaisePropertyChanged(propertyNameGetter, anonymousArgumentObject);
            }

            public void RaisePropertyChanged(string propertyName)
            {
                this.observableModel.RaisePropertyChanged(propertyName);
            }

            /// <summary>
            /// Turns a lambda such as () =&gt; this.IncomeWindowPageOneModel into its member name;
            /// DistributionEditorWindow's name getters rely on it.
            /// </summary>
            public string GetPropertyName<PropertyT>(Expression<Func<PropertyT>> expression)
            {
                return this.observableModel.GetMemberName(expression);
            }

            #endregion

            #region Public Virtual Methods

            /// <summary>
            /// Initializes the property dependency tree.
            /// </summary>
            /// <param name="bidirectionalMap">The property dependency tree.</param>
            public virtual void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> bidirectionalMap)
            {
            }

            #endregion

            #region Events

            /// <summary>
            /// Custom accessors store subscribers in the model, so notifications raised there reach
            /// handlers attached to this window.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    this.observableModel.AddPropertyChangedHandler(value);
                }

                remove
                {
                    this.observableModel.RemovePropertyChangedHandler(value);
                }
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets or sets the event sender override.
            /// </summary>
            public object EventSenderOverride
            {
                get
                {
                    return this.eventSenderOverride;
                }

                // A plain stored value: setting it raises no PropertyChanged notification.
                set
                {
                    this.eventSenderOverride = value;
                }
            }

            #endregion

            #region Fields

            private object eventSenderOverride;

            #endregion
        }
    }

    #endregion
