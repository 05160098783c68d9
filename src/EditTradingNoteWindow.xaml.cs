using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.DatabaseModel.TradingNote;
using System;
using System.Windows.Threading;

[ViewName("EditTradingNote")]
public sealed class EditTradingNoteWindow : Views.TextEditorWindow, IRenamable, IFormulaCollectionView, ICollectionView, IDispatcherHost {
private readonly TradingNoteEditor m_viewModel;
public EditTradingNoteWindow(ViewContext2 context, IModelObjectSource<TradingNoteObject> model) {
// The view model receives this window with the context and model, and that one instance also
// becomes the DataContext bindings use.
m_viewModel = new TradingNoteEditor(this, context, model);
this.DataContext = GetViewModel();
}
public TradingNoteEditor GetViewModel() => m_viewModel;
public void SetEditorText(string text) => Editor.Text = text;
/// <summary>
/// These explicit members forward to the window's own Dispatcher and Close, so code holding only
/// IDispatcherHost can reach its thread and close it.
/// </summary>
Dispatcher IDispatcherHost.Dispatcher => Dispatcher;
void IDispatcherHost.Close()
{
Close();
}
}
