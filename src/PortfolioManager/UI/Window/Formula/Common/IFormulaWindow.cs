/*
 * Exposes the state of a formula editing window, with change notifications: the code editor, the
 * formula, and its include and parameter lists with their selections. A chain of domain choices
 * runs from a base domain entry, to a compatible domain entry, to one of its variables.
 */
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using System.Collections.Generic;
using System.ComponentModel;
using Views;

namespace PortfolioManager.UI.Window.Formula.Common
{
    public interface IFormulaWindow : INotifyPropertyChanged
    {
        CodeEditorView JintCodeEditorControl { get; }

        FormulaObject FormulaObject { get; }

        SortableBindingList<IncludeObject> IncludeObjects { get; }

        SortableBindingList<ParameterObject> ParameterObjects { get; }

        IncludeObject SelectedIncludeObject { get; set; }

        ParameterObject SelectedParameterObject { get; set; }


        IReadOnlyList<BaseDomainEntry> BaseDomainEntries { get; }

        BaseDomainEntry SelectedBaseDomainEntry { get; set; }


        /// <summary>
        /// The compatible entries and the selected entry's variables have setters, so whoever
        /// drives the window can replace them when an earlier choice changes.
        /// </summary>
        IReadOnlyList<DomainEntryBase> CompatibleDomainEntries { get; set; }

        DomainEntryBase SelectedCompatibleDomainEntry { get; set; }


        IReadOnlyCollection<VariableEntryBase> SelectedCompatibleDomainEntryVariables { get; set; }

        VariableEntryBase SelectedDomainEntryVariable { get; set; }
    }
}
