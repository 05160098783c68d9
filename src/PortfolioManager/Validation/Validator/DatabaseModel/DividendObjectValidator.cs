using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using PortfolioManager.UI.Window.Income.Common;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Validating input data before allowing a <see cref="DividendObject" /> to be saved
    ///</summary>
    public sealed partial class DividendObjectValidator : ValidatorBase
    {
        #region Constructor

        ///<summary>
        ///     Checking the rules of <paramref name="dividendObject" /> (DividendObjectValidator2)
        ///</summary>
        ///<param name="dividendObject"></param>
        public DividendObjectValidator(DividendObject dividendObject)
        {
            ValidateAndCollect<DividendObject, DividendObjectValidator2>(Constants.DividendType, dividendObject, new[] { "Dividend" });
        }




        ///<summary>
        ///     Checking if <paramref name="assignedIncomeQuantityModels" /> is larger then <paramref name="dividendObject" />
        ///     <see cref="CloseTradeBaseObject.Quantity" />
        ///</summary>
        ///<param name="dividendObject"></param>
        ///<param name="assignedIncomeQuantityModels"></param>
        public DividendObjectValidator(DividendObject dividendObject, IEnumerable<AssignedIncomeQuantityModel> assignedIncomeQuantityModels)
            : this(dividendObject)
        {
            // The assigned quantities together may equal the dividend quantity but may not exceed
            // it; for example, 60 plus 50 against 100 fails. An empty list sums to zero and
            // passes.
            if (assignedIncomeQuantityModels.Sum(incomeQuantityModel => incomeQuantityModel.Quantity) > dividendObject.Quantity)
            {
                AddError(Tokens.QUANTITY, StringResolver.GetString(-997594791));
            }
        }
        #endregion Constructor
    }
}
