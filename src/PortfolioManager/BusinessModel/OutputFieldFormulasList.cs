/*
 * Builds the output field formulas of one instrument formula as a filterable collection. Each
 * member comes from the shared business model cache, so repeated lookups of one formula object can
 * share an instance. Callers can push a parameter value to every member and filter members on
 * their enabled flag.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.BusinessModel
{
    public class OutputFieldFormulasList : BusinessModelCollection<OutputFieldFormula>
    {
        //member vars
        private readonly InstrumentFormulaObject instrumentFormulaObject;

        public OutputFieldFormulasList(IBusinessModelState businessModelState, InstrumentFormulaObject instrumentFormulaObject)
            : base(businessModelState)
        {
            this.instrumentFormulaObject = instrumentFormulaObject;
            // Members are added in the order of the instrument formula's output field formula
            // objects, and each one is fetched from the cache or created there.
            AddRange(instrumentFormulaObject.OutputFieldFormulaObjects.Select(a => businessModelState.BusinessModelCache.GetOrCreateOutputFieldFormula(businessModelState, a)));
        }

        //methods
        public void SetParameterInAllOutputFieldFormulas(string parameterName, object value)
        {
            //set the parameter in all of the contained output field formulas
            foreach (var currentOutputFieldFormula in BusinessModels)
            {
                // Assigning through the indexer writes into the dictionary that each item watches
                // in order to reset its cached output.
                currentOutputFieldFormula.Parameters[parameterName] = value;
            }
        }

        public void AddWhereEnabledEqualsFilter(bool enabledStatus)
        {
            // Passing false keeps only the disabled formulas, and passing true keeps only the
            // enabled ones.
            AddFilter(p => p.IsEnabled == enabledStatus);
        }
    }
}
