/*
 * Validates an instrument formula and, when isPersistent is true, looks up stored formulas with
 * the same name. If any of them is a different object, it adds a name conflict error.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class InstrumentFormulaObjectValidator : ValidatorBase
    {
        public InstrumentFormulaObjectValidator(InstrumentFormulaObject instrumentFormulaObject, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(instrumentFormulaObject.Name) ? Constants.InstrumentFormulaNewType :string.Format(Constants.InstrumentFormulaType, instrumentFormulaObject.Name);

            // A failed basic validation skips the lookup, so a name conflict is reported only for
            // a formula that passed its own rules.
            if (ValidateAndCollect<InstrumentFormulaObject, InstrumentFormulaValidator>(type, instrumentFormulaObject, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(InstrumentFormulaCache.QueryByName(instrumentFormulaObject.UnitOfWork, true, instrumentFormulaObject.Name).Any(a => a != instrumentFormulaObject))
                    AddError(type, Constants.InstrumentFormulaNameIsNotUnique);
        }
    }
}
