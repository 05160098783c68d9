/*
 * Provides the dividend collection view model, whose base receives a factory creating a new
 * DividendObject in a given unit of work, and a helper that builds a change-log writer for
 * dividend create or update events.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

public sealed class DividendQueryFactory : IncomeCollectionViewModel<DividendObject, DividendObject> {
    public DividendQueryFactory(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject userObject)
        : base(unitOfWorkProvider, subscribeToMessages, userObject, unitOfWork => new DividendObject(unitOfWork)) {
    }

    public static ChangeLogWriter<DividendObject> CreateChangeLogWriter(UserObject user,
        IObjectEvents<DividendObject> objectEvents) {
        return new ChangeLogWriter<DividendObject>(user, false, "DividendObject.CreateOrUpdate", objectEvents);
    }
}
