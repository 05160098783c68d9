using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.Util;
using PortfolioManager.Validation.Validator.DatabaseModel.ImportTransaction;

/// <summary>
/// Import and export of one CSV import template with its columns as JSON text (the template
/// list's Import and Export commands, CsvDataTemplatesPresenter).
/// </summary>
public static class CsvTemplateService
{
    /// <summary>
    /// Reads one template from JSON text into a session of its own. Returns Left with every error
    /// of the template and its columns, or Right with the imported template (its name); nothing is
    /// committed unless all checks pass.
    /// </summary>
    public static IPairMapper<Errors, IEnumerable<OperationOutcome>> ImportCsvTemplate(ModelKey<UserObject> user, string json)
    {
        var context = new LazyDataContext(user, false, false);
        var unitOfWork = context.GetSessionProvider().GetUnitOfWork();
        CsvDataTemplateObject template;
        // Text that is no JSON, or lacks a field, is reported as one error, as the XML imports do.
        try
        {
            template = ReadTemplate(unitOfWork, JObject.Parse(json));
        }
        catch (Exception e)
        {
            return ImportHelper.CreateExceptionResult(e);
        }

        var errors = new Errors();
        errors.AddErrors(new CsvDataTemplateObjectValidator(template, true).Errors);
        foreach (var column in template.CsvDataColumnObjects)
        {
            errors.AddErrors(new CsvDataColumnObjectValidator(template.CsvDataColumnObjects, column).Errors);
        }

        if (errors.HasErrors)
        {
            return Either.Left<Errors, IEnumerable<OperationOutcome>>(errors);
        }

        context.GetSessionProvider().CommitChanges();
        return Either.Right<Errors, IEnumerable<OperationOutcome>>(new List<OperationOutcome> { new OperationOutcome(MessageType.Info, template.Name) });
    }

    private static CsvDataTemplateObject ReadTemplate(DevExpress.Xpo.UnitOfWork unitOfWork, JObject source)
    {
        var template = new CsvDataTemplateObject(unitOfWork)
        {
            Name = (string)source[nameof(CsvDataTemplateObject.Name)],
            Description = (string)source[nameof(CsvDataTemplateObject.Description)],
            AllowComments = (bool)source[nameof(CsvDataTemplateObject.AllowComments)],
            Comment = (char)source[nameof(CsvDataTemplateObject.Comment)],
            HasHeaderRecord = (bool)source[nameof(CsvDataTemplateObject.HasHeaderRecord)],
            Delimiter = (string)source[nameof(CsvDataTemplateObject.Delimiter)],
            Quote = (char)source[nameof(CsvDataTemplateObject.Quote)],
            IgnoreQuotes = (bool)source[nameof(CsvDataTemplateObject.IgnoreQuotes)]
        };
        foreach (JObject column in (JArray)source[nameof(CsvDataTemplateObject.CsvDataColumnObjects)])
        {
            template.CsvDataColumnObjects.Add(new CsvDataColumnObject(unitOfWork)
            {
                UseColumnName = (bool)column[nameof(CsvDataColumnObject.UseColumnName)],
                ColumnIndex = (int)column[nameof(CsvDataColumnObject.ColumnIndex)],
                ColumnName = (string)column[nameof(CsvDataColumnObject.ColumnName)],
                FieldType = (FieldType)Enum.Parse(typeof(FieldType), (string)column[nameof(CsvDataColumnObject.FieldType)]),
                ParameterValue = (string)column[nameof(CsvDataColumnObject.ParameterValue)],
                PreprocessValues = (bool)column[nameof(CsvDataColumnObject.PreprocessValues)],
                PreprocessingCode = (string)column[nameof(CsvDataColumnObject.PreprocessingCode)]
            });
        }

        return template;
    }

    public static string SerializeTemplate(LazyDataContext session, CsvDataTemplateObject template)
    {
        var columns = new JArray();
        foreach (var column in template.CsvDataColumnObjects)
        {
            columns.Add(new JObject
            {
                [nameof(CsvDataColumnObject.UseColumnName)] = column.UseColumnName,
                [nameof(CsvDataColumnObject.ColumnIndex)] = column.ColumnIndex,
                [nameof(CsvDataColumnObject.ColumnName)] = column.ColumnName,
                [nameof(CsvDataColumnObject.FieldType)] = column.FieldType.ToString(),
                [nameof(CsvDataColumnObject.ParameterValue)] = column.ParameterValue,
                [nameof(CsvDataColumnObject.PreprocessValues)] = column.PreprocessValues,
                [nameof(CsvDataColumnObject.PreprocessingCode)] = column.PreprocessingCode
            });
        }

        return new JObject
        {
            [nameof(CsvDataTemplateObject.Name)] = template.Name,
            [nameof(CsvDataTemplateObject.Description)] = template.Description,
            [nameof(CsvDataTemplateObject.AllowComments)] = template.AllowComments,
            [nameof(CsvDataTemplateObject.Comment)] = template.Comment.ToString(),
            [nameof(CsvDataTemplateObject.HasHeaderRecord)] = template.HasHeaderRecord,
            [nameof(CsvDataTemplateObject.Delimiter)] = template.Delimiter,
            [nameof(CsvDataTemplateObject.Quote)] = template.Quote.ToString(),
            [nameof(CsvDataTemplateObject.IgnoreQuotes)] = template.IgnoreQuotes,
            [nameof(CsvDataTemplateObject.CsvDataColumnObjects)] = columns
        }.ToString();
    }
}
