/*
 * Base for business-model objects that keep a shared model state and a count of the business-model
 * lists holding them. The count starts at zero, and membership is reported whenever it is above
 * zero.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.Util.Binding;

public abstract class BusinessModelItem : BindableObject, IBusinessModelMember, IDispatcherAware
{
	private readonly IBusinessModelState businessModelState;

	private int businessModelListMembershipCount;

	protected BusinessModelItem(IBusinessModelState state)
	{
		businessModelState = state;
		BusinessModelListMembershipCount = 0;
	}

	public IBusinessModelState BusinessModelState
	{
		get { return businessModelState; }
	}

	public bool IsMemberOfAnyBusinessModelList
	{
		get { return BusinessModelListMembershipCount > 0; }
	}

	/// <summary>
	/// The setter does not clamp the value, so callers must keep increments and decrements paired.
	/// </summary>
	public int BusinessModelListMembershipCount
	{
		get { return businessModelListMembershipCount; }
		set { businessModelListMembershipCount = value; }
	}
}
