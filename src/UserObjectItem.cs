/*
 * Editor item for a user object. The base class gets the owner and the source's unit-of-work
 * provider, and UserObject re-reads the source's selected item on every access.
 */
using PortfolioManager.DatabaseModel;

public sealed class UserObjectItem : CurrencyEditorViewModelBase<ItemOwner>
{
    private readonly IModelObjectSource<UserObject> source;

    public UserObjectItem(ItemOwner owner, IModelObjectSource<UserObject> source) : base(owner, source.GetUnitOfWorkProvider())
    {
        this.source = source;
    }

    public override string Title
    {
        get { return StringResolver.GetString(-997538717); }
    }

    public override UserObject UserObject
    {
        get { return source.SelectedItem(); }
    }
}
