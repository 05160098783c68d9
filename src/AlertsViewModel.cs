/*
 * Lists triggered alert results, lets the user flag them for deletion with three toolbar buttons,
 * and deletes the flagged ones. The flags live on the result objects' MarkForDeletion property.
 * Reloading replaces those objects, so markedAlertIds carries the flags across: SetLoadingState
 * saves the flagged ids and SetViewState puts them back on the new objects. Deleting first saves
 * the current flags, then removes the matching results through a fresh LazyDataContext and commits
 * once. A reload message for alert results runs LoadView.
 */
using PortfolioManager.DatabaseModel;

/// <summary>
///    The view model that lists the triggered alerts and allows to delete them
/// </summary>
public sealed class AlertsViewModel : AlertResultsViewModel {
   /// <summary>
   /// Ids of results flagged for deletion. RememberMarkedAlerts rebuilds this set from the
   /// MarkForDeletion flags. It is the only mark state that outlives the result objects when a
   /// reload replaces them.
   /// </summary>
   private readonly System.Collections.Generic.HashSet<ModelKey<AlertResultObject>> markedAlertIds;
   /// <summary>
   /// The handlers are kept in fields so that the same instances are handed to the message bus and
   /// to the bar buttons.
   /// </summary>
   private WeakEventHandler<MessageEventArgs> reloadHandler;
   private WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs> selectAllHandler;
   private WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs> unselectAllHandler;
   private WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs> deleteSelectedHandler;

   /// <summary>
   ///    Creates a new view model object
   /// </summary>
   /// <param name="window">The parent window</param>
   /// <param name="context">The view context</param>
   public AlertsViewModel(System.Windows.Window window, ViewContext2 context) : base(window, context) {
      markedAlertIds = new System.Collections.Generic.HashSet<ModelKey<AlertResultObject>>();
      // CreateHandlers must run first, because CreateMainBarItems and SubscribeToMessages pass the
      // handler fields, which are still null until then.
      CreateHandlers();
      CreateMainBarItems();
      SubscribeToMessages();
   }

   private void SubscribeToMessages() {
      MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadAlertResults, GetContext(), reloadHandler, true);
   }

   private void CreateHandlers() {
      reloadHandler = new WeakEventHandler<MessageEventArgs>((sender, args) => LoadView());
      selectAllHandler = new WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs>(OnSelectAllClick);
      unselectAllHandler = new WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs>(OnUnselectAllClick);
      // Deleting saves the current flags before deleting, so the deletion matches what is checked
      // on screen, not the state at the last reload.
      deleteSelectedHandler = new WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs>((sender, args) => {RememberMarkedAlerts();DeleteMarkedAlerts();});
   }

   private void CreateMainBarItems() {
      ViewPanelState().AddBar(StringResolver.GetString(-997585201), StringResolver.GetString(-997585227), 0);
      ViewPanelState().AddButton(StringResolver.GetString(-997585201), StringResolver.GetString(-997585255), StringResolver.GetString(-997585270), StringResolver.GetString(-997585227), StringResolver.GetString(-997585027), selectAllHandler);
      ViewPanelState().AddButton(StringResolver.GetString(-997585201), StringResolver.GetString(-997585069), StringResolver.GetString(-997585082), StringResolver.GetString(-997585227), StringResolver.GetString(-997585109), unselectAllHandler);
      ViewPanelState().AddButton(StringResolver.GetString(-997585201), StringResolver.GetString(-997585149), StringResolver.GetString(-997584917), StringResolver.GetString(-997585227), StringResolver.GetString(-997584943), deleteSelectedHandler);
   }

   /// <summary>
   ///    Loading state handler
   /// </summary>
   protected override void SetLoadingState() {
      base.SetLoadingState();
      // When a reload starts, the remembered ids are rebuilt from the current flags.
      RememberMarkedAlerts();
   }

   protected override OptionalValue<System.Collections.Generic.IEnumerable<AlertResultObject>> CreateDataSource() {
      // Every load builds a new data context for the current user key, so each load reads the
      // alert results afresh.
      return new LazyDataContext(GetHost().GetUserKey(), false, false).GetAlertResultsModel().GetAlertResults().DatabaseModelObjectCollection;
   }

   protected override void SetViewState(OptionalValue<System.Collections.Generic.IEnumerable<AlertResultObject>> viewState) {
      base.SetViewState(viewState);
      // With no value, no objects are touched and the remembered ids stay in the set for a later
      // load.
      if (!viewState.HasValue())
         return;
      var alertResults = viewState.Value;
      RestoreMarks(alertResults);
   }

   private void OnSelectAllClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs args) {
      MarkAllForDeletion(true);
   }

   private void OnUnselectAllClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs args) {
      MarkAllForDeletion(false);
   }

   private void DeleteMarkedAlerts() {
      var dataContext = new LazyDataContext(GetHost().GetUserKey(), false, false);
      // The loop runs over a List copy because DeleteItem changes the same collection while the
      // loop is still running.
      foreach (var alertResult in new System.Collections.Generic.List<AlertResultObject>(dataContext.GetAlertResultsModel().GetAlertResults().DatabaseModelObjectCollection))
         if (markedAlertIds.Contains(alertResult.TypeSafeAlertResultObjectID))
            dataContext.GetAlertResultsModel().GetAlertResults().DeleteItem(alertResult);
      // Commits once after the loop, even when no result matched.
      dataContext.GetSessionProvider().GetUnitOfWork().CommitChanges();
   }

   private void MarkAllForDeletion(bool marked) {
      // Only the flags on the displayed results change here. The id set is not updated until
      // RememberMarkedAlerts runs on the next load or delete.
      foreach (AlertResultObject result in GetResults())
         result.MarkForDeletion = marked;
   }

   private void RememberMarkedAlerts() {
      // Clearing first drops the ids of results that have been unflagged since the last snapshot.
      markedAlertIds.Clear();
      foreach (AlertResultObject alertResult in GetResults()) {
         if (alertResult.MarkForDeletion)
            markedAlertIds.Add(alertResult.TypeSafeAlertResultObjectID);
      }
   }

   private void RestoreMarks(System.Collections.Generic.IEnumerable<AlertResultObject> alertResults) {
      foreach (var alertResult in alertResults) {
         // Marks are only ever set to true here, never cleared. For example, with ids {3, 7} saved
         // and a reload that returns 3 and 9, result 3 is flagged, 9 is not, and 7 stays in the
         // set until the next snapshot.
         if (markedAlertIds.Contains(alertResult.TypeSafeAlertResultObjectID))
            alertResult.MarkForDeletion = true;
      }
   }
}
