/*
 * Imports a brokerage formula from an XML string and exports one back to XML. Import parses the
 * string into a BrokerageFormulaObject through the serializer. It then validates the object, each
 * trade expense entry, its formula and, where the currency differs, its currency. Collected errors
 * come back as Left before anything is written. Only when validation passes are formulas and
 * currencies imported into the unit of work and committed, returning the affected objects as
 * Right.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Linq;
using System.Security;
using PortfolioManager.Util;
using PortfolioManager.Validation.Validator.DatabaseModel;

public sealed class BrokerageFormulaXml {
    public static IPairMapper<Errors, IEnumerable<OperationOutcome>> ImportBrokerageFormula(ModelKey<UserObject> user, String xmlString) {
        // Blank or malformed input never reaches the parser and yields the default error result.
        if (!String.IsNullOrWhiteSpace(xmlString) && XmlHelper.IsWellFormedXml(xmlString)) {
            using (var reader = new XmlTextReader(xmlString, XmlNodeType.Element, null)) {
                // Prohibiting DTDs and clearing the resolver stop the reader from processing
                // document type declarations or fetching external resources.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;

                var dataContext = new LazyDataContext(user, false, false);
                var xm = new BrokerageFormulaXmlSerializer(dataContext);
                try {
                    xm.ReadXml(reader);
                } catch (XmlSyntaxException e) {
                    return ImportHelper.CreateXmlErrorResult(e);
                }
                catch (Exception e) {
                    return ImportHelper.CreateExceptionResult(e);
                }
                var brokeragePortfolioObject = xm.BrokerageFormulaObject;
                // Every validator adds to this one collection, so the caller receives all problems
                // together rather than only the first.
                var bpoErrors = new Errors();

                var bvo =
                    new BrokerageFormulaObjectValidator(brokeragePortfolioObject, true);
                bpoErrors.AddErrors(bvo.Errors);
                foreach (var tefo in brokeragePortfolioObject.TradeExpenseFormulaObjects) {
                    var tefov =
                        new TradeExpenseFormulaObjectValidator(brokeragePortfolioObject.TradeExpenseFormulaObjects,
                            tefo);
                    bpoErrors.AddErrors(tefov.Errors);

                    var fErrors = ImportHelper.CreateFormulaErrors(tefo.FormulaObject);
                    bpoErrors.AddErrors(fErrors);
                    // Currency is validated only for entries flagged as different, the same filter
                    // used when importing currencies below.
                    if (tefo.IsCurrencyDifferent) {
                        var cov = new CurrencyObjectValidator(tefo.CurrencyObject, false);
                        bpoErrors.AddErrors(cov.Errors);
                    }
                }

                // Any error returns here, before either import touches the unit of work.
                if (bpoErrors.HasErrors) {
                    return Either.Left<Errors, IEnumerable<OperationOutcome>>(bpoErrors);
                }

                var affectedObjects = new List<OperationOutcome>();
                // The selector and setter let the helper read each entry's formula and assign the
                // imported formula back onto that entry.
                ImportHelper.ImportFormulas(dataContext.GetSessionProvider().GetUnitOfWork(), affectedObjects, brokeragePortfolioObject.TradeExpenseFormulaObjects,
                    expense => expense.FormulaObject, (target, formula) => { target.FormulaObject = formula; });

                ImportHelper.ImportCurrencies(dataContext.GetSessionProvider().GetUnitOfWork(), affectedObjects,
                    brokeragePortfolioObject.TradeExpenseFormulaObjects.Where(expense => expense.IsCurrencyDifferent),
                    expense => expense.CurrencyObject, (target, currency) => { target.CurrencyObject = currency; });
                // Both imports share one unit of work and are committed together in a single call.
                dataContext.GetSessionProvider().GetUnitOfWork().CommitChanges();

                var msgObj =
                    new OperationOutcome(MessageType.Info,
                        "Brokerage Portfolio uploaded successfully.");
                // The success message is appended after all affected objects.
                affectedObjects.Add(msgObj);

                return Either.Right<Errors, IEnumerable<OperationOutcome>>(affectedObjects);
            }
        } else {
            return ImportHelper.CreateDefaultError();
        }
    }


    public static String ExportBrokerageFormula(LazyDataContext dataContext, BrokerageFormulaObject formulaObject) {
        using (var stringWriter = new StringWriter()) {
            using (var xtw = new XmlTextWriter(stringWriter)) {
                var x = new BrokerageFormulaXmlSerializer(dataContext, formulaObject);

                // The serializer writes only the inner content, so the root element is written
                // here around it.
                xtw.WriteStartElement("BrokeragePortfolioObject");
                x.WriteXml(xtw);
                xtw.WriteEndElement();
            }

            // The string is read after the XmlTextWriter has been disposed, so all of its output
            // has been flushed.
            var result = stringWriter.ToString();
            return result;
        }
    }
}
