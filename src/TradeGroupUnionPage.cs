/*
 * Editor page for trade group union objects. The constructor creates a fresh object from the
 * repository and passes it to the base editor with the repository's unit-of-work provider. It
 * keeps the repository and a change-log writer built for the session user. The page title is
 * fixed, and the select status is hidden.
 */
using PortfolioManager.DatabaseModel;

// ReSharper disable once CheckNamespace
/// <summary>
/// Editor page for trade group unions.
/// </summary>
public sealed class TradeGroupUnionPage : TradeGroupEditorBase<IViewContent>
{
    private readonly IObjectRepository<TradeGroupUnionObject> _repository;
    private readonly ChangeLogWriter<TradeGroupUnionObject> _changeLogWriter;

    /// <summary>
    /// Constructor.
    /// </summary>
    public TradeGroupUnionPage(IViewContent viewContent, ViewContext2 viewContext, IObjectRepository<TradeGroupUnionObject> repository)
        : base(viewContent, viewContext, repository.GetUnitOfWorkProvider(), CreateNewObject(repository))
    {
        _repository = repository;
        _changeLogWriter = TradeGroupUnionCatalog.CreateChangeLogWriter(Session.UserObject, repository);
    }

    /// <inheritdoc />
    public override string Title
    {
        get
        {
            return "Trade union grid";
        }
    }

    /// <inheritdoc />
    public override bool IsSelectStatusVisible
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// This method is static because it is called inside the base-constructor argument list, before
    /// the instance exists.
    /// </summary>
    private static TradeGroupUnionObject CreateNewObject(IObjectRepository<TradeGroupUnionObject> repository)
    {
        return repository.CreateObject<TradeGroupUnionObject>();
    }
}
