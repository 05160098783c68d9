/*
 * User control exposing a list of instrument formula objects, and the one selected among them, as
 * dependency properties so XAML can bind both. The selection defaults to null and binds two-way by
 * default, so a bound view model receives the user's choice without specifying Mode.
 */
#region

using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;

#endregion

namespace Views
{
    public sealed partial class InstrumentFormulaObjectSelector : NotifyingUserControl
    {
        #region Fields

        /// <summary>
        /// Registered without metadata, so the list defaults to null and bindings to it use the
        /// default one-way mode unless stated.
        /// </summary>
        public static readonly DependencyProperty InstrumentFormulaObjectsProperty = DependencyProperty.Register(
            nameof(InstrumentFormulaObjects),
            typeof(IEnumerable<InstrumentFormulaObject>),
            typeof(InstrumentFormulaObjectSelector));

        public static readonly DependencyProperty SelectedInstrumentFormulaObjectProperty = DependencyProperty.Register(
            nameof(SelectedInstrumentFormulaObject),
            typeof(InstrumentFormulaObject),
            typeof(InstrumentFormulaObjectSelector),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion

        #region Properties

        public IEnumerable<InstrumentFormulaObject> InstrumentFormulaObjects
        {
            // These CLR wrappers only call GetValue and SetValue. Bindings set the value directly,
            // so logic added here would be bypassed.
            get => (IEnumerable<InstrumentFormulaObject>)GetValue(InstrumentFormulaObjectsProperty);
            set => SetValue(InstrumentFormulaObjectsProperty, value);
        }

        public InstrumentFormulaObject SelectedInstrumentFormulaObject
        {
            get => (InstrumentFormulaObject)GetValue(SelectedInstrumentFormulaObjectProperty);
            set => SetValue(SelectedInstrumentFormulaObjectProperty, value);
        }

        #endregion

        #region Constructors

        public InstrumentFormulaObjectSelector()
        {
            InitializeComponent();
        }

        #endregion
    }
}
