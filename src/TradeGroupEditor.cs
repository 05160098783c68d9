#region
using System;

using PortfolioManager.DatabaseModel;

#endregion

public sealed class TradeGroupEditor
  : TradeGroupObjectEditorBase<IDialogHost>
{
  private readonly IObjectRepository<TradeGroupObject> repository;
  private readonly ChangeLogWriter<TradeGroupObject> groupSearch;

  #region CONSTRUCTORS

  public TradeGroupEditor(IDialogHost view, ViewContext2 viewModelParent, IObjectRepository<TradeGroupObject> repository)
    : base(view, viewModelParent, repository.GetUnitOfWorkProvider(), CreateNew(repository))
  {
    this.repository = repository;
    this.groupSearch = TradeGroupRepository.CreateGroupSearch(Session.UserObject, repository);
  }

  #endregion

  #region PROPERTIES

  public override string Title =>
    StringResolver.GetString(-997537819);

  /// <summary>
  /// Не отображать выборку статусов объектов
  /// </summary>
  public override bool IsSelectStatusVisible
  {
    get
    {
      return false;
    }
  }

  #endregion

  private static TradeGroupObject CreateNew(IObjectRepository<TradeGroupObject> source)
  {
    return source.CreateObject<TradeGroupObject>(Array.Empty<object>());
  }
}
