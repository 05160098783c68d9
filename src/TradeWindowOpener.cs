/*
 * Opens an editor or preview window for a trade, chosen by the trade's runtime type, and deletes
 * open or closed trades by key. Two private helpers each map a TradeBase to one of four window
 * classes, and ShowTradeWindow chooses between the helpers on Sold. The editor and delete methods
 * each build their own LazyDataContext from the view context's user key and fetch the object by
 * its ModelKey. They then add the object to the matching collection, and either show a dialog
 * built from its child collection or delete it and commit. A key that TryGetObject cannot resolve
 * only logs a warning, while an unrecognised subtype throws.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using System;
using System.Windows;
using Views;

/// <summary>
/// The class has only static methods and no fields, so each call works from its arguments and any
/// data context it builds itself.
/// </summary>
public sealed class TradeWindowOpener {
  /// <summary>
  /// Puts the grid inside the edit form as its master content and binds the form's TradeProperty to
  /// the grid view's SelectedItem, so the form follows the grid's selection; the caller hosts the
  /// returned element.
  /// </summary>
  public static UIElement CreateTradeView(PortfolioGridView<TradeBase> grid_view) {
    var view = new TradeEditForm();
    view.MasterViewContent = grid_view.Grid;
    BindingHelper.Bind<PortfolioGridView<TradeBase>, TradeBase>(view, TradeEditForm.TradeProperty, grid_view, item => item.SelectedItem, null);
    return view;
  }

  /// <summary>
  /// Only Sold equal to true goes to to_edit_trade. False, and null if Sold is nullable, goes to
  /// to_change_trade. Both helpers take the same arguments and differ only in which window class
  /// they build for each trade type.
  /// </summary>
  public static void ShowTradeWindow(Window this_window, bool read_only, string view_name, TradeBase trade_base) {
    if (trade_base.Sold == true) to_edit_trade(this_window, read_only, view_name, trade_base);
    else to_change_trade(this_window, read_only, view_name, trade_base);
  }

  static void to_change_trade(Window this_window, bool read_only, string view_name, TradeBase trade_base) {
    // Type tests run top to bottom and the first match wins, so a type derived from an earlier
    // tested type would take that earlier branch. Each dialog is given a factory lambda and the
    // owner window, not a built window. Any other subtype throws, with its runtime type as the
    // format's second argument.
    if (trade_base is ShareTrade) DialogHelper.ShowOwnedDialog(() => new DocumentPreviewWindow(read_only, view_name, (ShareTrade)trade_base), this_window);
    else if (trade_base is Views.ShareMarginTrade) DialogHelper.ShowOwnedDialog(() => new DocumentPreviewWindow4(read_only, view_name, (Views.ShareMarginTrade)trade_base), this_window);
    else if (trade_base is Views.FuturesMarginTrade) DialogHelper.ShowOwnedDialog(() => new FuturesMarginReportWindow(read_only, view_name, (Views.FuturesMarginTrade)trade_base), this_window);
    else if (trade_base is Views.ForexMarginTrade) DialogHelper.ShowOwnedDialog(() => new ReportPreviewWindow(read_only, view_name, (Views.ForexMarginTrade)trade_base), this_window);
    else throw new Exception(String.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997580184), trade_base.GetType()));
  }

  static void to_edit_trade(Window this_window, bool read_only, string view_name, TradeBase trade_base) {
    // Uses the same test order and throw fallback as to_change_trade, with a different window
    // class for each of the four trade types.
    if (trade_base is ShareTrade) DialogHelper.ShowOwnedDialog(() => new ShareTradePreviewWindow(read_only, view_name, (ShareTrade)trade_base), this_window);
    else if (trade_base is Views.ShareMarginTrade) DialogHelper.ShowOwnedDialog(() => new DocumentPreviewWindow2(read_only, view_name, (Views.ShareMarginTrade)trade_base), this_window);
    else if (trade_base is Views.FuturesMarginTrade) DialogHelper.ShowOwnedDialog(() => new DocumentPreviewWindow5(read_only, view_name, (Views.FuturesMarginTrade)trade_base), this_window);
    else if (trade_base is Views.ForexMarginTrade) DialogHelper.ShowOwnedDialog(() => new DocumentPreviewWindow3(read_only, view_name, (Views.ForexMarginTrade)trade_base), this_window);
    else throw new Exception(String.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997580184), trade_base.GetType()));
  }

  public static void ShowOpenTradeEditor(Window this_window, ViewContext2 viewContext, ModelKey<OpenTradeBaseObject> Open) {
    // Builds a new data context on every call from the view context's user key; no context is kept
    // between calls on this class.
    LazyDataContext dataContext = new LazyDataContext(viewContext.GetUserKey(), false, true);
    OpenTradeBaseObject open_trade_base;
    if (dataContext.TryGetObject(Open, out open_trade_base)) {
      // The trade is put in the open-trade list before the view is built, so the list reports the
      // trade's saves and deletes to the view.
      dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().AddToList(open_trade_base);
      // The dialog receives this child collection built for the trade, not the trade object
      // itself.
      var trade_view = dataContext.GetOpenTradeQueryBuilder().GetChildOpenTradeCollection<OpenTradeBaseObject>(open_trade_base);
      if (open_trade_base is OpenShareTradeObject) {
        // Share trades split again on IsIncomeReinvestment: only true opens EditReinvestment, and
        // any other value opens the regular share window. An unknown open-trade subtype throws
        // only after the trade has already been added to the list above.
        if (open_trade_base.IsIncomeReinvestment == true) DialogHelper.ShowOwnedDialog(() => new EditReinvestment(viewContext, trade_view), this_window);
        else DialogHelper.ShowOwnedDialog(() => new OpenShareTradeWindow2(viewContext, trade_view), this_window);
      }
      else if (open_trade_base is OpenShareMarginTradeObject) DialogHelper.ShowOwnedDialog(() => new OpenShareMarginTradeWindow(viewContext, trade_view), this_window);
      else if (open_trade_base is OpenFuturesTradeObject) DialogHelper.ShowOwnedDialog(() => new OpenFuturesTradeEntryWindow(viewContext, trade_view), this_window);
      else if (open_trade_base is OpenForexTradeObject) DialogHelper.ShowOwnedDialog(() => new OpenForexTradeWindow(viewContext, trade_view), this_window);
      else throw new Exception(String.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997520553), open_trade_base.GetType()));
    }
    else {
      // A key that does not resolve is not treated as an error here: the method logs a warning
      // through FileLabelFormatter and returns without showing a dialog.
      var logger = new FileLabelFormatter();
      logger.LogWarning(StringResolver.GetString(-997580188), StringResolver.GetString(-997580233), StringResolver.GetString(-997580110), 130);
    }
  }

  public static void ShowCloseTradeEditor(Window this_window, ViewContext2 viewContext, ModelKey<CloseTradeBaseObject> Close) {
    LazyDataContext dataContext = new LazyDataContext(viewContext.GetUserKey(), false, true);
    CloseTradeBaseObject close_trade_base;
    if (dataContext.TryGetObject(Close, out close_trade_base)) {
      // Closed trades come from GetCloseTradesRepository, while open trades come from
      // GetOpenTradeQueryBuilder; the two must not be swapped.
      dataContext.GetCloseTradesRepository().GetCloseTrades().AddToList(close_trade_base);
      // The dispatch below mirrors ShowOpenTradeEditor for the four closed-trade types, without
      // the reinvestment split.
      var trade_view = dataContext.GetCloseTradesRepository().GetChildCloseTradeCollection<CloseTradeBaseObject>(close_trade_base);
      if (close_trade_base is CloseShareTradeObject) DialogHelper.ShowOwnedDialog(() => new CloseShareTradeWindow(viewContext, trade_view), this_window);
      else if (close_trade_base is CloseShareMarginTradeObject) DialogHelper.ShowOwnedDialog(() => new CloseShareMarginTradeWindow2(viewContext, trade_view), this_window);
      else if (close_trade_base is CloseFuturesTradeObject) DialogHelper.ShowOwnedDialog(() => new CloseFuturesWindow(viewContext, trade_view), this_window);
      else if (close_trade_base is CloseForexTradeObject) DialogHelper.ShowOwnedDialog(() => new CloseForexWindow(viewContext, trade_view), this_window);
      else throw new Exception(String.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997520744), close_trade_base.GetType()));
    }
    else {
      // Like the open-trade path, an unresolved key leads only to a warning and a return.
      var logger = new FileLabelFormatter();
      logger.LogWarning(StringResolver.GetString(-997580144), StringResolver.GetString(-997580233), StringResolver.GetString(-997579934), 171);
    }
  }

  public static void DeleteOpenTrade(ViewContext2 viewContext, ModelKey<OpenTradeBaseObject> Open) {
    // Deletion uses its own fresh context and ends with its own commit, so the caller does not
    // need to save afterwards.
    var dataContext = new LazyDataContext(viewContext.GetUserKey(), false, true);
    OpenTradeBaseObject open_trade_base;
    if (dataContext.TryGetObject(Open, out open_trade_base)) {
      // The criteria are built against the same collection the trade is put in and deleted from next,
      // and that collection is cast to IObjectEvents for this call.
      OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(dataContext.UserObject, (IObjectEvents<OpenTradeBaseObject>)dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades());
      // The trade is first added to the collection, and DeleteItem then runs on that same
      // instance.
      dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().AddToList(open_trade_base);
      dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().DeleteItem(open_trade_base);
      // The provider's commit runs last, after the add and delete, so it writes the collection state
      // those steps leave.
      dataContext.GetSessionProvider().CommitChanges();
    }
    else {
      var logger = new FileLabelFormatter();
      // When the key does not resolve, nothing is added, deleted or committed; only a warning is
      // logged.
      logger.LogWarning(StringResolver.GetString(-997580188), StringResolver.GetString(-997580233), StringResolver.GetString(-997579965), 192);
    }
  }

  public static void DeleteCloseTrade(ViewContext2 viewContext, ModelKey<CloseTradeBaseObject> Close) {
    var dataContext = new LazyDataContext(viewContext.GetUserKey(), false, true);
    CloseTradeBaseObject close_trade_base;
    if (dataContext.TryGetObject(Close, out close_trade_base)) {
      // Mirrors DeleteOpenTrade step for step on the closed-trade repository:
      // CreateChangeLogWriter, add, delete, then commit.
      CloseTradesRepository.CreateChangeLogWriter<CloseTradeBaseObject>(dataContext.UserObject, (IObjectEvents<CloseTradeBaseObject>)dataContext.GetCloseTradesRepository().GetCloseTrades());
      dataContext.GetCloseTradesRepository().GetCloseTrades().AddToList(close_trade_base);
      dataContext.GetCloseTradesRepository().GetCloseTrades().DeleteItem(close_trade_base);
      dataContext.GetSessionProvider().CommitChanges();
    }
    else {
      var logger = new FileLabelFormatter();
      logger.LogWarning(StringResolver.GetString(-997580144), StringResolver.GetString(-997580233), StringResolver.GetString(-997579991), 213);
    }
  }
}
