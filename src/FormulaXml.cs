/*
 * Imports and exports instrument formula definitions as XML. ReadInstrumentFormula parses a string
 * into an object graph through InstrumentFormulaXmlSerializer, then validates the whole object and
 * each output field with its formula. Only when no error has been collected does it import the
 * formulas and commit the unit of work. Results come back as an Either, with errors on the left
 * and outcome messages on the right. WriteInstrumentFormula runs the same serializer in the other
 * direction under a fixed root element.
 */
using System;
using System.IO;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using System.Collections.Generic;
using System.Security;
using System.Xml;
using PortfolioManager.Validation.Validator.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

public sealed class FormulaXml
{
    public static IPairMapper<Errors, IEnumerable<OperationOutcome>> ReadInstrumentFormula(ModelKey<UserObject> userKey, string xmlValue)
    {
        // Blank or malformed input falls through to the default error without touching the
        // database.
        if (!string.IsNullOrWhiteSpace(xmlValue) && XmlHelper.IsWellFormedXml(xmlValue))
        {
            // The string is parsed as an element fragment, and clearing XmlResolver keeps external
            // entities and DTDs from being resolved.
            using (var reader = new XmlTextReader(xmlValue, XmlNodeType.Element, null))
            {
                reader.XmlResolver = null;
                var context = new LazyDataContext(userKey, false, false);
                var visitor = new InstrumentFormulaXmlSerializer(context);
                try
                {
                    visitor.ReadXml(reader);
                }
                catch (XmlSyntaxException ex)
                {
                    // Parse failures become error results instead of propagating; the
                    // syntax-specific handler must stay ahead of the general one.
                    return ImportHelper.CreateXmlErrorResult(ex);
                }
                catch (Exception ex)
                {
                    return ImportHelper.CreateExceptionResult(ex);
                }
                var instrumentFormulaObject = visitor.InstrumentFormulaObject;
                var errors = new Errors();
                var validator = new InstrumentFormulaObjectValidator(instrumentFormulaObject, true);
                errors.AddErrors(validator.Errors);
                foreach (var field in instrumentFormulaObject.OutputFieldFormulaObjects)
                {
                    var fieldValidator = new OutputFieldFormulaObjectValidator(field);
                    errors.AddErrors(fieldValidator.Errors);
                    var formulaErrors = ImportHelper.CreateFormulaErrors(field.FormulaObject);
                    errors.AddErrors(formulaErrors);
                }
                // Errors from every validator are gathered before this check, so one bad field
                // blocks the whole import and nothing is committed.
                if (errors.HasErrors)
                {
                    return Either.Left<Errors, IEnumerable<OperationOutcome>>(errors);
                }
                else
                {
                    var ret = new List<OperationOutcome>();
                    // The getter and setter lambdas let the import read each field's formula and
                    // attach the formula the import returns.
                    ImportHelper.ImportFormulas<OutputFieldFormulaObject>(
                        context.GetSessionProvider().GetUnitOfWork(),
                        ret,
                        instrumentFormulaObject.OutputFieldFormulaObjects,
                        field => field.FormulaObject,
                        (field, fo) => field.FormulaObject = fo);
                    context.GetSessionProvider().GetUnitOfWork().CommitChanges();
                    ret.Add(new OperationOutcome(MessageType.Info, "Import successfully done."));
                    return Either.Right<Errors, IEnumerable<OperationOutcome>>(ret);
                }
            }
        }
        return ImportHelper.CreateDefaultError();
    }

    public static string WriteInstrumentFormula(LazyDataContext context, InstrumentFormulaObject instrumentFormulaObject) 
    {
        using (var ms = new StringWriter())
        {
            using (var writer = new XmlTextWriter(ms)) 
            {
                var visitor = new InstrumentFormulaXmlSerializer(context, instrumentFormulaObject);
                writer.WriteStartElement("InstrumentFormulaObject");
                visitor.WriteXml(writer);
                writer.WriteEndElement();
            }
            // The buffer is read only after the XmlTextWriter has been disposed, which flushes any
            // pending output into the StringWriter.
            return ms.ToString();
        }
    }
}
