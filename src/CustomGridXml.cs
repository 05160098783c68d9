/*
 * Imports a custom grid from XML and exports one back to XML. On import, blank or malformed text
 * is rejected first. The serializer then reads the grid into a fresh lazy data context, and the
 * grid, each column and each column's formula are validated. Only when no error was collected are
 * the formulas imported through the context's unit of work and the changes committed. Export wraps
 * the serializer's output in one root element and returns the whole document as a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Util;
using PortfolioManager.Validation.Validator.DatabaseModel;

public sealed class CustomGridXml
{
    public static IPairMapper<Errors, IEnumerable<OperationOutcome>> ImportCustomGrid(ModelKey<UserObject> modelKey, string xml)
    {
        // Blank or malformed input returns the default error before any reader, context or
        // serializer is created.
        if (string.IsNullOrWhiteSpace(xml) || !XmlHelper.IsWellFormedXml(xml))
        {
            return ImportHelper.CreateDefaultError();
        }

        // The reader parses the text as element content, and with a null XmlResolver it resolves
        // no external resources.
        using (var sr = new XmlTextReader(xml, XmlNodeType.Element, null) { XmlResolver = null })
        {
            var context = new LazyDataContext(modelKey, false, false);
            var serializer = new CustomGridObjectSerializer(context);
            try
            {
                // XmlSyntaxException is caught before the general Exception because catch clauses
                // are tried in order. Either failure returns early, before validation and before
                // anything is written.
                serializer.ReadXml(sr);
            }
            catch (XmlSyntaxException e)
            {
                return ImportHelper.CreateXmlErrorResult(e);
            }
            catch (Exception e)
            {
                return ImportHelper.CreateExceptionResult(e);
            }

            var customGridObject = serializer.CustomGridObject;
            // Errors from the grid, every column and every formula go into one collection, so the
            // caller gets all problems at once instead of only the first.
            var errors = new Errors();
            var customGridObjectValidator = new CustomGridObjectValidator(customGridObject, true);
            errors.AddErrors(customGridObjectValidator.Errors);
            foreach (var customGridColumnObject in customGridObject.CustomGridColumnObjects)
            {
                // Besides the column being checked, the validator gets the grid's whole column
                // list.
                var customGridColumnObjectValidator = new CustomGridColumnObjectValidator(
                    customGridObject.CustomGridColumnObjects, customGridColumnObject);
                errors.AddErrors(customGridColumnObjectValidator.Errors);

                // validate expression
                var formulaErrors = ImportHelper.CreateFormulaErrors(customGridColumnObject.FormulaObject);
                errors.AddErrors(formulaErrors);
            }

            // Validation finishes before any write, so input with even one error leaves the store
            // untouched.
            if (errors.HasErrors)
            {
                return Either.Left<Errors, IEnumerable<OperationOutcome>>(errors);
            }

            var messages = new List<OperationOutcome>();
            // The getter and setter lambdas let the import read each column's formula object and
            // replace it. Any messages it produces go into the same list that is returned.
            ImportHelper.ImportFormulas<CustomGridColumnObject>(
                context.GetSessionProvider().GetUnitOfWork(), messages,
                customGridObject.CustomGridColumnObjects,
                key => key.FormulaObject,
                (key, obj) => key.FormulaObject = obj);
            // All formula imports share one commit, which happens only after every column has been
            // handled.
            context.GetSessionProvider().CommitChanges();
            // The info message comes after any messages the formula import added.
            OperationOutcome message = new OperationOutcome(MessageType.Info, StringResolver.GetString(-997494991));
            messages.Add(message);
            return Either.Right<Errors, IEnumerable<OperationOutcome>>(messages);
        }
    }

    public static string ExportCustomGrid(LazyDataContext context, CustomGridObject customGridObject)
    {
        using (var sw = new StringWriter())
        {
            using (var writer = new XmlTextWriter(sw))
            {
                var serializer = new CustomGridObjectSerializer(context, customGridObject);
                writer.WriteStartElement(StringResolver.GetString(-997506739));
                serializer.WriteXml(writer);
                writer.WriteEndElement();
            }

            // The StringWriter is read only after the XmlTextWriter's using block has closed it,
            // so the written XML has been flushed into it.
            var output = sw.ToString();
            return output;
        }
    }
}
