/*
 * Editor view model for a user-defined grid column. It takes the unit-of-work provider, the object
 * collection and a newly created column object from one repository and passes them to the base
 * class.
 */
using System;
using PortfolioManager.DatabaseModel;

/// <summary>
///   Editor for the user defined grid columns.
/// </summary>
public sealed class CustomGridColumnEditor : CustomGridColumnViewModel<ViewContext>
{
  private readonly IObjectRepository<CustomGridColumnObject> repository;

  /// <summary>
  /// CreateColumn runs inside the base call, before the repository field is assigned.
  /// </summary>
  public CustomGridColumnEditor(ViewContext context, ViewContext2 parentContext, IObjectRepository<CustomGridColumnObject> repository)
    : base(context, parentContext, repository.GetUnitOfWorkProvider(), repository.DatabaseModelObjectCollection, CreateColumn(repository))
  {
    this.repository = repository;
  }

  public override string Title
  {
    get
    {
      // The title comes from the string resolver by numeric id, not from a literal.
      return StringResolver.GetString(-997538910);
    }
  }

  private static CustomGridColumnObject CreateColumn(IObjectRepository<CustomGridColumnObject> repository)
  {
    return repository.CreateObject<CustomGridColumnObject>(Array.Empty<object>());
  }
}
