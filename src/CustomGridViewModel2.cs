/*
 * Keeps an observable list of custom grid items in step with the controller taken from the data
 * context. The constructor fills the list once, then registers the handler with
 * TypedWeakEventManager for the controller, so each data source change reloads it.
 */
using System;
using PortfolioManager.DatabaseModel;

public sealed class CustomGridViewModel2 {
	private readonly CustomGridViewController myController;
	private readonly WeakEventHandler<EventArgs> myChangedHandler;
	private readonly ObservableList<IReportDefinition> myItems;

	public CustomGridViewModel2(LazyDataContext dataContext) {
		myController = dataContext.GetCustomGridViewController();
		myChangedHandler = new WeakEventHandler<EventArgs>((sender, e) => LoadItems());
		myItems = new ObservableList<IReportDefinition>();
		LoadItems();
		TypedWeakEventManager<DataSourceChangedRelay, DataSourceBase>.RegisterListener(myController, myChangedHandler);
	}

	public ObservableList<IReportDefinition> Items {
		get { return myItems; }
	}

	private void LoadItems() {
		// Clearing first makes each reload replace the list rather than append duplicates.
		Items.Clear();
		foreach (CustomGridObject customGrid in myController.GetCustomGridViews().DatabaseModelObjectCollection) {
			Items.Add(new CustomGridItemViewModel(customGrid));
		}
	}
}
