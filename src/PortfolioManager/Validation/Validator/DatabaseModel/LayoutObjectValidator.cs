/*
 * Validates a layout and, when isPersistent is true, requires its name to be unique within its
 * layout category. The query is scoped by LayoutCategoryObject, so the same name may exist in
 * another category. A blank name gets the "new" label.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class LayoutObjectValidator : ValidatorBase
    {
        public LayoutObjectValidator(LayoutObject layoutObject, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(layoutObject.Name) ? Constants.LayoutObjectNewType : string.Format(Constants.LayoutObjectType, layoutObject.Name);

            if (ValidateAndCollect<LayoutObject, LayoutObjectValidator2>(type, layoutObject, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(LayoutStore.QueryLayoutsByCategory(layoutObject.UnitOfWork, true, layoutObject.LayoutCategoryObject, layoutObject.Name).Any(a => a != layoutObject))
                    AddError(type, Constants.LayoutNameIsNotUnique);
        }
    }
}
