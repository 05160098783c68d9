/*
 * Opens an editor page on a new CSV data template object. A static helper creates that object
 * through the repository, and the base editor receives it. The constructor body then builds a
 * change-log writer from the session user, the repository and the editor's columns.
 */
using System;
using PortfolioManager.DatabaseModel.ImportTransaction;

public sealed class CsvDataTemplatePage : CsvDataTemplateEditor2<IViewContract>
{
	private readonly IObjectRepository<CsvDataTemplateObject> _repository;

	private readonly ChangeLogWriter<CsvDataTemplateObject> _changeLogWriter;

	/// <summary>
	/// The template is created by a static method because base-constructor arguments are evaluated
	/// before the instance exists, so no instance member can be used there.
	/// </summary>
	public CsvDataTemplatePage(IViewContract view, ViewContext2 context, IObjectRepository<CsvDataTemplateObject> repository) : base(view, context, repository.GetUnitOfWorkProvider(), CreateCsvDataTemplate(repository))
	{
		_repository = repository;
		// This runs after the base constructor has finished, so the inherited Session and
		// GetColumnCollection are available here.
		_changeLogWriter = CsvDataTemplateProvider.CreateChangeLogWriter(Session.UserObject, repository, CsvDataTemplateObject, GetColumnCollection().GetColumns());
	}

	public override string Title => StringResolver.GetString(-997538996);

	private static CsvDataTemplateObject CreateCsvDataTemplate(IObjectRepository<CsvDataTemplateObject> repository)
	{
		return repository.CreateObject<CsvDataTemplateObject>(Array.Empty<object>());
	}
}
