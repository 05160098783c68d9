/*
 * Runs only the basic validation of an output-field formula, labelling errors with its name or,
 * for a blank name, a "new" label. There is no uniqueness check, and the boolean result is not
 * used.
 */
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class OutputFieldFormulaObjectValidator : ValidatorBase
    {
        public OutputFieldFormulaObjectValidator(OutputFieldFormulaObject outputFieldFormulaObject)
        {
            var type = string.IsNullOrWhiteSpace(outputFieldFormulaObject.Name) ? Constants.OutputFieldFormulaNewType : string.Format(Constants.OutputFieldFormulaType, outputFieldFormulaObject.Name);

            ValidateAndCollect<OutputFieldFormulaObject, OutputFieldFormulaObjectValidator2>(type, outputFieldFormulaObject, new[] { StringResolver.GetString(-997508982) });
        }
    }
}
