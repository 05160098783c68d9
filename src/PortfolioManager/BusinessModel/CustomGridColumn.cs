/*
 * Wraps a stored grid column definition and computes its value by running the column's formula
 * over a dictionary of named parameters. A FormulaRunner is built from the column's formula object
 * at construction. Any change to the parameter collection, or to one of its items, resets the
 * stored output and raises a change notice for CalculatedOutput, so bound views read it again
 * against the current parameters.
 */
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using System.Collections.Specialized;
using System.Linq.Expressions;

namespace PortfolioManager.BusinessModel {
    public class CustomGridColumn : BusinessModelItem {
        private readonly CustomGridColumnObject customGridColumnObject;
        private FormulaRunner formulaRunner;
        private ObservableDictionary<string, object> parameters;
        private DeferredValue<object> calculatedOutput;

        public CustomGridColumn(IBusinessModelState businessModelState, CustomGridColumnObject customGridColumnObject) : base(businessModelState) {
            this.customGridColumnObject = customGridColumnObject;
            initializeCollection();
        }

        private void initializeCollection() {
            // The runner is created and configured with this column before any parameters exist.
            formulaRunner = new FormulaRunner(BusinessModelState, CustomGridColumnObject.FormulaObject);
            formulaRunner.ApplyGridColumnFormula(CustomGridColumnObject);
            this.Parameters = new ObservableDictionary<string, object>(true);
            // Whole-collection changes and changes inside single items both lead to the same
            // reset-and-notify step.
            Parameters.CollectionChanged += OnParametersOnCollectionChanged;
            Parameters.AddItemChanged(
                            (source, args) => {
                                onParametersOnCollectionChanged();
                            }
                        );
            calculatedOutput = new DeferredValue<object>(calculateOutput);
        }

        private void OnParametersOnCollectionChanged(object o1, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs) {
            onParametersOnCollectionChanged();
        }

        private void onParametersOnCollectionChanged() {
            calculatedOutput.Reset();
            this.RaisePropertyChanged(() => BindableObject.NameOf(() => CalculatedOutput), new { CalculatedOutput });
        }

        public CustomGridColumnObject CustomGridColumnObject => customGridColumnObject;
        public string Name => CustomGridColumnObject.Name;
        public ColumnFormatType ColumnFormatType => CustomGridColumnObject.ColumnFormatType;
        public string Description => CustomGridColumnObject.Description;
        public bool IsEnabled => CustomGridColumnObject.IsEnabled;
        public int Order => CustomGridColumnObject.Order;

        public ObservableDictionary<string, object> Parameters {
            get => parameters;
            private set => parameters = value;
        }

        public object CalculatedOutput => calculatedOutput.Value;

        /// <summary>
        /// Two columns are equal only when their runtime types match exactly and their stored
        /// objects share the same TypeSafeCustomGridColumnObjectID. A derived-type instance
        /// therefore never equals a base instance.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj != null && GetType() == obj.GetType()) {
                CustomGridColumn other = (CustomGridColumn) obj;
                return CustomGridColumnObject.TypeSafeCustomGridColumnObjectID == other.CustomGridColumnObject.TypeSafeCustomGridColumnObjectID;
            }
            return false;
        }

        public override int GetHashCode() {
            return CustomGridColumnObject.Oid.GetHashCode();
        }

        private object calculateOutput()
        {
            // Evaluates with the current Parameters. On success the value is formatted for
            // display; otherwise the error's text becomes the output. A failed formula therefore
            // still yields a string here rather than throwing.
            EvaluationResult<FormulaValue> output = formulaRunner.Evaluate(Parameters);
            if (output.GetKind() == ResultState.Success)
                return TradeValueExtensions.FormatValue(output.Value);
            return output.GetError().ToString();
        }
    }
}
