/*
 * Static helpers that wire a formula window's domain selection, code-editor highlighting and
 * per-type parameter editors. Choosing a base domain entry copies its key into the formula object,
 * loads the same-named domains and selects the first one. The compatible-entry watch reacts to
 * that selection by loading the entry's variables and pushing them to the editor's highlighter.
 * PushParameterNames can also be called on its own when the parameter list changes.
 * ShowParameterEditor picks a dialog by the runtime type of the selected parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.UI.Window.Formula.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using Views;

/// <summary>
/// Links a formula window's domain selection, editor highlighting and parameter editors.
/// </summary>
public sealed class FormulaWindowBinder
{
   /// <summary>
   /// Keeps the compatible domain entries and their variables in step with the selected base domain entry.
   /// </summary>
   /// <param name="links">PropertyChangedLinks.</param>
   /// <param name="formulaWindow">Formula window to be linked.</param>
   public static void BindSelectedEntries(PropertyChangedLinks links, IFormulaWindow formulaWindow)
   {
      // The null check is passed as the watch's condition, because the action below dereferences
      // SelectedBaseDomainEntry.
      links.WatchShallow(formulaWindow, it => it.SelectedBaseDomainEntry, () => formulaWindow.SelectedBaseDomainEntry != null, () =>
      {
         formulaWindow.FormulaObject.DomainKey = formulaWindow.SelectedBaseDomainEntry.Key;
         formulaWindow.CompatibleDomainEntries = DomainCatalog.GetInstance().GetSameNamedDomains(formulaWindow.SelectedBaseDomainEntry);
         // When no same-named domain exists, FirstOrDefault yields null, so the compatible-entry
         // watch's condition is false.
         formulaWindow.SelectedCompatibleDomainEntry = formulaWindow.CompatibleDomainEntries.FirstOrDefault();
      });

      links.WatchShallow(formulaWindow, it => it.SelectedCompatibleDomainEntry, () => formulaWindow.SelectedCompatibleDomainEntry != null, () =>
      {
         // The variables are looked up with the selected compatible entry as the key, so that
         // entry must be known to the catalog's variable map.
         formulaWindow.SelectedCompatibleDomainEntryVariables = DomainCatalog.GetInstance().GetDomainVariables()[formulaWindow.SelectedCompatibleDomainEntry];
         // The highlight words depend on these variables, so they are pushed again after every
         // variable change.
         PushParameterNames(formulaWindow);
      });
   }

   /// <summary>
   /// Registers the names of the parameters and of the selected domain's variables at the editor's colorizing transformer.
   /// </summary>
   /// <param name="formulaWindow">Formula window.</param>
   public static void PushParameterNames(IFormulaWindow formulaWindow)
   {
      // This query is lazy and is evaluated only when ReplaceAll consumes the combined sequence.
      IEnumerable<string> totalParameterNames = formulaWindow
         .ParameterObjects
         .Select(po => po.Name);

      // Enumerable.Empty is given as the default value, so the concatenation below always has a
      // sequence for the variables.
      var variableNames = FunctionalExtensions.MapOrDefault(
         formulaWindow.SelectedCompatibleDomainEntryVariables,
         variables => variables.Select(v => v.Name),
         Enumerable.Empty<string>());

      // Concat keeps order and duplicates: parameters "a", "b" and variables "b", "x" give "a",
      // "b", "b", "x".
      totalParameterNames = totalParameterNames
         .Concat(variableNames);

      // ReplaceAll swaps in the whole word set at once, so names from an earlier domain are not
      // kept alongside the new ones.
      formulaWindow.JintCodeEditorControl.ParametersDocumentColorizingTransformer
         .GetHighlightWords()
         .ReplaceAll(totalParameterNames);
   }

   /// <summary>
   /// Turns on parameter and variable highlighting in the code editor.
   /// </summary>
   /// <param name="codeEditorView">Code editor.</param>
   public static void ConfigureEditorHighlighting(CodeEditorView codeEditorView)
   {
      // Italic, bold and dark green apply to every word that PushParameterNames registers on this
      // transformer.
      codeEditorView.ParametersDocumentColorizingTransformer.SetItalic(true);
      codeEditorView.ParametersDocumentColorizingTransformer.SetBold(true);
      codeEditorView.ParametersDocumentColorizingTransformer.SetHighlightBrush(Brushes.DarkGreen);
   }

   /// <summary>
   /// Opens the editor window that matches the type of the selected parameter.
   /// </summary>
   /// <param name="owner">Owner window.</param>
   /// <param name="context">View context.</param>
   /// <param name="parameters">Parameters with the selected one.</param>
   public static void ShowParameterEditor(Window owner, ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> parameters)
   {
      // Type patterns never match null, so a null selection also falls through to the default
      // case.
      switch (parameters.SelectedItem())
      {
         case BoolParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new BoolParameterWindow(context, parameters), owner);
            return;

         case DateTimeParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new DateTimeParameterEditor(context, parameters), owner);
            return;

         case StringParameterObject _:
            // Strings use the generic ParameterEditorWindow, as TradeGroupUnionsParameterObject
            // does below.
            DialogHelper.ShowOwnedDialog(() => new ParameterEditorWindow(context, parameters), owner);
            return;

         case IntegerParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new IntegerParameterWindow(context, parameters), owner);
            return;

         case DoubleParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new EditDoubleParameterWindow(context, parameters), owner);
            return;

         case DecimalParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new DecimalParameterDialog(context, parameters), owner);
            return;

         case AccountParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new EditAccountParameterWindow(context, parameters), owner);
            return;

         case WatchListParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new WatchListParameterDialog(context, parameters), owner);
            return;

         case TradeGroupParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new EditTradeGroupParameter(context, parameters), owner);
            return;

         case TradeGroupsParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new TradeGroupsParameterWindow(context, parameters), owner);
            return;

         case TradeGroupUnionParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new EditTradeGroupUnionParameterWindow(context, parameters), owner);
            return;

         case TradeGroupUnionsParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new ParameterEditorWindow(context, parameters), owner);
            return;

         case CurrencyParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new CurrencyParameterWindow2(context, parameters), owner);
            return;

         case TickerParameterObject _:
            DialogHelper.ShowOwnedDialog(() => new TickerParameterDialog(context, parameters), owner);
            return;

         default:
            // nameof(parameters) yields the literal text "parameters", and the message adds the
            // runtime type name.
            throw new Exception($"Unknown type {nameof(parameters)} = {parameters.SelectedItem().GetType()}");
      }
   }
}
