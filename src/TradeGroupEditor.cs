/*
 * Edits a new TradeGroupObject in a dialog. The object is created through the repository before
 * the base constructor runs, and the base also gets the repository's unit-of-work provider.
 */
#region
using System;

using PortfolioManager.DatabaseModel;

#endregion

public sealed class TradeGroupEditor
  : TradeGroupObjectEditorBase<IDialogHost>
{
  private readonly IObjectRepository<TradeGroupObject> repository;
  private readonly ChangeLogWriter<TradeGroupObject> changeLog;

  #region CONSTRUCTORS

  public TradeGroupEditor(IDialogHost view, ViewContext2 viewContext, IObjectRepository<TradeGroupObject> repository)
    : base(view, viewContext, repository.GetUnitOfWorkProvider(), CreateNew(repository))
  {
    this.repository = repository;
    // Session.UserObject is read here, once, so the change-log writer is bound to the user of the
    // session at the moment the editor is built.
    this.changeLog = TradeGroupRepository.CreateChangeLogWriter(Session.UserObject, repository);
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
