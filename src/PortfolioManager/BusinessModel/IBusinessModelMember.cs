namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// An item of the business model; the business model lists count how many of them hold it.
    /// </summary>
    public interface IBusinessModelMember
    {
        IBusinessModelState BusinessModelState { get; }

        bool IsMemberOfAnyBusinessModelList { get; }

        int BusinessModelListMembershipCount { get; set; }
    }
}
