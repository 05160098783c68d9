/*
 * Wraps one output field formula so that its result is evaluated from a parameter dictionary and
 * cached. On construction a formula runner is built from the formula object and given the output
 * field settings. Its parameters live in an observable dictionary. Any collection or item change
 * there resets the cached value and raises a change notification for CalculatedOutput. A
 * successful evaluation is returned formatted, and a failed one is returned as the error's text.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// Class that holds the calculated output of an <see cref="OutputFieldFormulaObject"/>.
    /// </summary>
    public class OutputFieldFormula : BusinessModelItem
    {
        //member vars
        private readonly OutputFieldFormulaObject outputFieldFormulaObject;

        /// <summary>
        /// Built once in Initialize and reused for every evaluation, with the parameters passed in
        /// on each call.
        /// </summary>
        private FormulaRunner expressionEvaluator;
        /// <summary>
        /// Holds the last evaluation until Reset is called, so repeated reads of CalculatedOutput
        /// do not re-run the formula.
        /// </summary>
        private DeferredValue<object> calculatedOutput;

        //constructors
        public OutputFieldFormula(IBusinessModelState businessModelState, OutputFieldFormulaObject outputFieldFormulaObject) 
            : base(businessModelState)
        {
            this.outputFieldFormulaObject = outputFieldFormulaObject;
            Initialize();
        }

        //methods
        private void Initialize()
        {
            //initialize the formula runner
            expressionEvaluator = new FormulaRunner(BusinessModelState, OutputFieldFormulaObject.FormulaObject);

            //apply the output field formula object to the formula runner
            expressionEvaluator.ApplyOutputFieldFormula(OutputFieldFormulaObject);

            Parameters = new ObservableDictionary<string, object>(true);
            Parameters.CollectionChanged += Parameters_CollectionChanged;
            // Item-level changes also refresh, so replacing the value of an existing key resets
            // the output just as adding or removing a key does.
            Parameters.AddItemChanged((a, b) => RefreshOutputs());

            // CalculateOutput runs only when CalculatedOutput is read while no cached value is
            // held.
            calculatedOutput = new DeferredValue<object>(() => CalculateOutput());
        }

        private void RefreshOutputs()
        {
            calculatedOutput.Reset();
            // Reset comes first because building the anonymous object reads CalculatedOutput, and
            // that read re-runs the evaluation with the current parameters.
            this.RaisePropertyChanged(() => NameOf(() => CalculatedOutput), new { CalculatedOutput });
        }

        //properties
        public OutputFieldFormulaObject OutputFieldFormulaObject => outputFieldFormulaObject;

        public string Category => OutputFieldFormulaObject.Category;

        public string Name => OutputFieldFormulaObject.Name;

        public bool IsEnabled => OutputFieldFormulaObject.IsEnabled;
        
        public int Order => OutputFieldFormulaObject.Order;

        public ObservableDictionary<string, object> Parameters { get; private set; }

        public object CalculatedOutput => calculatedOutput.Value;

        //operator overrides
        public override bool Equals(object obj)
        {
            // Comparing exact runtime types means an instance of a derived type never equals a
            // plain OutputFieldFormula.
            if (obj != null && GetType() == obj.GetType())
            {
                var item = (OutputFieldFormula)obj;

                // Identity is decided by the formula object's ID, not by parameters or output, so
                // two wrappers of the same formula object are equal.
                return 
                    OutputFieldFormulaObject.TypeSafeOutputFieldFormulaObjectID == item.OutputFieldFormulaObject.TypeSafeOutputFieldFormulaObjectID;
            }

            return false;
        }

        //ToHashcode implementation
        public override int GetHashCode()
        {
            return OutputFieldFormulaObject.Oid.GetHashCode();
        }

        //event handlers
        private void Parameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //reset calculatedOutput
            RefreshOutputs();
        }

        private object CalculateOutput()
        {
            // Evaluates against the whole current parameter dictionary, including any keys set on
            // every list member at once.
            var evaluateValueOrErrorResult = expressionEvaluator.Evaluate(Parameters);

            // For example, a success carrying a trade value returns the FormatValue result, while
            // a failure returns the error's string instead of throwing.
            return evaluateValueOrErrorResult.GetKind() == ResultState.Success
                ? TradeValueExtensions.FormatValue(evaluateValueOrErrorResult.Value)
                : (object)evaluateValueOrErrorResult.GetError().ToString();
        }
    }
}
