namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// An item of the business model; the business model lists count how many of them hold it,
    /// and attach it to their dispatcher when they change thread.
    /// </summary>
    public interface IBusinessModelMember : IDispatcherAware
    {
        IBusinessModelState BusinessModelState { get; }

        bool IsMemberOfAnyBusinessModelList { get; }

        int BusinessModelListMembershipCount { get; set; }
    }
}
