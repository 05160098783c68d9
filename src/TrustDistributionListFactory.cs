/*
 * Specialises the income collection view model for trust distributions, giving the base a factory
 * that builds a new TrustDistributionObject in a supplied unit of work.
 */
using PortfolioManager.DatabaseModel;

public sealed class TrustDistributionListFactory : IncomeCollectionViewModel<TrustDistributionObject, TrustDistributionObject>
{
    public TrustDistributionListFactory(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject userObject)
        : base(unitOfWorkProvider, subscribeToMessages, userObject, unitOfWork => new TrustDistributionObject(unitOfWork))
    {
    }

    /// <summary>
    /// Builds a change-log writer labelled "Trust Distribution" for the given user and object
    /// events, passing false for its flag.
    /// </summary>
    public static ChangeLogWriter<TrustDistributionObject> CreateChangeLogWriter(UserObject userObject, IObjectEvents<TrustDistributionObject> objectEvents)
    {
        return new ChangeLogWriter<TrustDistributionObject>(userObject, false, "Trust Distribution", objectEvents);
    }
}
