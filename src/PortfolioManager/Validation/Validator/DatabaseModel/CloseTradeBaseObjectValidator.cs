/*
 * Shared checks for saving a trade that closes a position. The object's own rules run through
 * ValidatorT. Then the sell-quantity list is checked for a zero total, for positive quantities on
 * entries dated after this trade, and for projected sales above an entry's maximum. Each check
 * adds its own error, so several can be reported together.
 */
using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{


    public abstract class CloseTradeBaseObjectValidator<ObjectT, ValidatorT> : ValidatorBase where ObjectT : CloseTradeBaseObject
                                                                                             where ValidatorT : CloseTradeRules<ObjectT>, new()
    {
        #region Static




        ///<summary>
        ///     Checking to see if any number in <paramref name="userSellQuantities" /> have more then max.
        ///</summary>
        ///<param name="userSellQuantities"></param>
        ///<returns></returns>
        private static bool AreAnySellQuantitiesTooHigh(UserSellQuantitiesList userSellQuantities)
        {
            // Returns false at the first entry whose projected sold quantity exceeds its allowed
            // maximum. It returns true when none does, including for an empty list. The
            // constructor adds an error on false.
            foreach (UserSellQuantityBase userSellQuantity in userSellQuantities.BusinessModels)
            {
                if (userSellQuantity.ProjectedQuantitySold > userSellQuantity.MaxSoldQuantityAllowed)
                {
                    return false;
                }
            }

            return true;
        }

        ///<summary>
        ///     Searching <paramref name="userSellQuantities" /> for any old values
        ///</summary>
        ///<param name="closeTradeBaseObject"></param>
        ///<param name="userSellQuantities"></param>
        ///<returns></returns>
        private static bool HasNegativeSellQuantity(CloseTradeBaseObject closeTradeBaseObject, UserSellQuantitiesList userSellQuantities)
        {
            // Entries dated on or before this trade are skipped. The first later entry with
            // QuantityToSell above zero makes this return false. For example, a later entry with
            // quantity 5 gives false, while the same entry with 0 is ignored.
            foreach (UserSellQuantityBase userSellQuantity in userSellQuantities.BusinessModels)
            {
                if (userSellQuantity.TransactionDateTime <= closeTradeBaseObject.TransactionDateTime)
                {
                    continue;
                }

                if (userSellQuantity.QuantityToSell > decimal.Zero)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Constructor Protected



        ///<summary>
        ///     Checking to see if <paramref name="closeTradeBaseObject" /> holds valid input
        ///</summary>
        ///<param name="entityName"></param>
        ///<param name="closeTradeBaseObject"></param>
        ///<param name="userSellQuantities"></param>
        protected CloseTradeBaseObjectValidator(string entityName, ObjectT closeTradeBaseObject, UserSellQuantitiesList userSellQuantities)
        {
            // The return value is ignored, so the quantity checks below run even when the object's
            // own rules fail.
            ValidateAndCollect<ObjectT, ValidatorT>(entityName, closeTradeBaseObject, new string[] { StringResolver.GetString(-997508982) });
            // A zero total quantity to sell is reported as an error.
            if (userSellQuantities.TotalQuantityToSell == decimal.Zero)
            {
                AddError(entityName, Tokens.E3881);
            }

            // The three quantity checks are independent. Each one that fails adds its own error
            // under the same entity name.
            if (!HasNegativeSellQuantity(closeTradeBaseObject, userSellQuantities))
            {
                AddError(entityName, Tokens.E3879);
            }

            if (!AreAnySellQuantitiesTooHigh(userSellQuantities))
            {
                AddError(entityName, Tokens.E3880);
            }
        }
        #endregion Constructor Protected
    }
}
