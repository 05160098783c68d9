using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;

namespace Views
{
    public sealed class ErrorsView : NotifyingUserControl, IComponentConnector
    {
        public static readonly DependencyProperty ErrorsProperty;
        private bool _hideErrors;
        private readonly PropertyChangedLinks _links;
        internal Button HideErrorsButton;
        private bool _contentLoaded;

        static ErrorsView()
        {
            DependencyProperty[] properties = new[]
            {
                DependencyProperty.Register("Errors", typeof(Errors), typeof(ErrorsView), (
                    new FrameworkPropertyMetadata(OnDependencyPropertyChanged))),
            };
            ErrorsProperty = properties[0];
        }

        public ErrorsView()
        {
            _links = new PropertyChangedLinks(RaisePropertyChanged);
            _links.WatchShallow<ErrorsView, bool, bool>(this, arg => arg.Errors.HasErrors,
                () => { HideErrors = false; }, () => AreErrorsVisible);
            _links.WatchShallow<ErrorsView, bool, bool>(this, arg => arg.HideErrors, () => AreErrorsVisible);
            InitializeComponent();
        }

        public Errors Errors
        {
            get
            {
                return (Errors) GetValue(ErrorsProperty);
            }
            set { SetValue(ErrorsProperty, value); }
        }

        public bool HideErrors
        {
            get { return _hideErrors; }
            set { SetProperty(ref _hideErrors, value, GetHideErrorsPropertyName, new ValueHolder<bool>(HideErrors)); }
        }

        public bool AreErrorsVisible
        {
            get { return !HideErrors && Errors != null && Errors.HasErrors; }
        }

        private void ClearErrors(object sender, RoutedEventArgs e)
        {
            HideErrors = true;
        }

        private string GetHideErrorsPropertyName()
        {
            return nameof(HideErrors);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocater = new Uri("Controls/ErrorSummary.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocater);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.HideErrorsButton = (Button) target;
                    this.HideErrorsButton.Click += ClearErrors;
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
