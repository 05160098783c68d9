/*
 * Shows trade, expense, dividend and trust distribution records as a scrollable list of cards, and
 * wires each card's buttons to edit or delete the record behind it. Derived pages pass records to
 * AddItemView. A table keyed by type, filled in the constructor, picks a card factory. The factory
 * sets the record as DataContext, hooks the card's named buttons, and the card is appended to the
 * list shown by the ScrollViewer built from XAML. On click, a handler opens a fresh
 * LazyDataContext for the current user, reloads the record by its typed key, and either deletes
 * and commits it or opens an owned edit window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using Views;

/// <summary>
/// Abstract base for pages listing portfolio records. Derived classes supply the records, and this
/// class owns card creation and every button action.
/// </summary>
public abstract class TradeListPage : ViewModelBase<IEnumerable<object>>
{
	private readonly ViewContext2 viewContext;
	/// <summary>
	/// Backing list for the cards. The same instance is the ItemsSource of the ItemsControl built
	/// in CreateQuotesUI, so adding to or clearing it changes what the page shows.
	/// </summary>
	private readonly DispatchedList<FrameworkElement> quoteElementsCollection;

	/// <summary>
	/// Maps a record's exact runtime type to the function that builds its card. Lookup uses
	/// GetType, so a subclass of a registered type gets no card unless it is registered too.
	/// </summary>
	private readonly Dictionary<Type, Func<object, FrameworkElement>>
		quoteCreatorDictionary = new Dictionary<Type, Func<object, FrameworkElement>>();

	protected TradeListPage(Window window, ViewContext2 viewContext) : base(window, viewContext.BackgroundTaskQueue)
	{
		// The list is created and bound in CreateQuotesUI before any card exists, so AddItemView
		// and SetLoadingState later modify the instance the ItemsControl already reads.
		quoteElementsCollection = new DispatchedList<FrameworkElement>();
		ViewPanelState().ViewContent = CreateQuotesUI(quoteElementsCollection);
		this.viewContext = viewContext;

		// Dictionary.Add throws on a repeated key, so each record type can be registered only
		// once. Open trade cards get a remove hook and an edit hook, both keyed on the trade's
		// OpenTradeBaseObject ID.
		quoteCreatorDictionary.Add(typeof(OpenShareTradeObject), CreateQuoteFromTradeOpenShare);
		// The inline factories follow the same three steps as the named Create methods: new view,
		// record as DataContext, then the button hooks for that kind of record.
		quoteCreatorDictionary.Add(typeof(OpenShareMarginTradeObject), open =>
		{
			TwoButtonView openShareMarginTradeQuote = new TwoButtonView();
			openShareMarginTradeQuote.DataContext = open;
			ButtonOpenTrade(open, openShareMarginTradeQuote);
			ButtonEditOpenTrade(open, openShareMarginTradeQuote);
			return openShareMarginTradeQuote;
		});
		quoteCreatorDictionary.Add(typeof(OpenFuturesTradeObject), open =>
		{
			ConfirmationDialog openFuturesTradeQuote = new ConfirmationDialog();
			openFuturesTradeQuote.DataContext = open;
			ButtonOpenTrade(open, openFuturesTradeQuote);
			ButtonEditOpenTrade(open, openFuturesTradeQuote);
			return openFuturesTradeQuote;
		});
		quoteCreatorDictionary.Add(typeof(OpenForexTradeObject), open =>
		{
			TwoButtonView openForexTradeQuote = new TwoButtonView();
			openForexTradeQuote.DataContext = open;
			ButtonOpenTrade(open, openForexTradeQuote);
			ButtonEditOpenTrade(open, openForexTradeQuote);
			return openForexTradeQuote;
		});

		// Close trade cards use the close trade hooks. These look up the same button names as the
		// open trade hooks but act on close trade keys.
		quoteCreatorDictionary.Add(typeof(CloseShareTradeObject), CreateQuoteFromTradeCloseShare);
		quoteCreatorDictionary.Add(typeof(CloseShareMarginTradeObject),
			open =>
			{
				ButtonPanelWindow openShareMarginTradeQuote = new ButtonPanelWindow();
				openShareMarginTradeQuote.DataContext = open;
				ButtonCloseTrade(open, openShareMarginTradeQuote);
				ButtonEditCloseTrade(open, openShareMarginTradeQuote);
				return openShareMarginTradeQuote;
			});
		quoteCreatorDictionary.Add(typeof(CloseFuturesTradeObject), open =>
		{
			ButtonPanel openFuturesTradeQuote = new ButtonPanel();
			openFuturesTradeQuote.DataContext = open;
			ButtonCloseTrade(open, openFuturesTradeQuote);
			ButtonEditCloseTrade(open, openFuturesTradeQuote);
			return openFuturesTradeQuote;
		});
		quoteCreatorDictionary.Add(typeof(CloseForexTradeObject), CreateQuoteFromTradeCloseForex);

		// Expense cards come from CreateQuoteFromTradeExpense, which wires only an edit button.
		quoteCreatorDictionary.Add(typeof(TradeExpenseObject), CreateQuoteFromTradeExpense);

		// Dividend cards use the income button names "ButtonEditIncome" and "ButtonRemoveIncome",
		// which trust distribution cards share.
		quoteCreatorDictionary.Add(typeof(DividendObject), open =>
		{
			ButtonDialog dividendQuote = new ButtonDialog();
			dividendQuote.DataContext = open;
			ButtonEditDividend(open, dividendQuote);
			ButtonRemoveDividend(open, dividendQuote);
			return dividendQuote;
		});
		quoteCreatorDictionary.Add(typeof(TrustDistributionObject), CreateQuoteFromTrustDistribution);
	}

	protected ViewContext2 GetViewContext()
	{
		return viewContext;
	}

	private FrameworkElement CreateQuoteFromTrustDistribution(object open)
	{
		var dividendQuote = new SimpleDialog();
		dividendQuote.DataContext = open;
		ButtonEditTrustDistribution(open, dividendQuote);
		ButtonRemoveTrustDistribution(open, dividendQuote);
		return dividendQuote;
	}

	/// <summary>
	/// The expense card has a single edit button and no delete. Its handler opens the trade that
	/// owns the expense, not the expense itself.
	/// </summary>
	private FrameworkElement CreateQuoteFromTradeExpense(object open)
	{
		var tradeExpenseQuote = new TradingHoursDialog { DataContext = open };
		var button = (Button)tradeExpenseQuote.FindName("ButtonEditExpense");
		button.Click += (s, e) =>
		{
			var tradeArgs = (TradeExpenseObject)open;
			// TradeExpenseOwnerType picks the parent. OpenTrade edits the trade in
			// OpenTradeBaseObject, and any other value edits the trade in CloseTradeBaseObject.
			if (tradeArgs.TradeExpenseOwnerType == TradeExpenseOwnerType.OpenTrade)
			{
				EditOpenTrade(tradeArgs.OpenTradeBaseObject.TypeSafeOpenTradeBaseObjectID);
			}
			else
			{
				EditCloseTrade(tradeArgs.CloseTradeBaseObject.TypeSafeCloseTradeBaseObjectID);
			}
		};
		return tradeExpenseQuote;
	}

	private FrameworkElement CreateQuoteFromTradeOpenShare(object open)
	{
		ConfirmDialogView openShareTradeQuote = new ConfirmDialogView();
		openShareTradeQuote.DataContext = open;
		ButtonEditOpenTrade(open, openShareTradeQuote);
		ButtonOpenTrade(open, openShareTradeQuote);
		return openShareTradeQuote;
	}

	private FrameworkElement CreateQuoteFromTradeCloseShare(object open)
	{
		TwoButtonView openShareTradeQuote = new TwoButtonView();
		openShareTradeQuote.DataContext = open;
		ButtonCloseTrade(open, openShareTradeQuote);
		ButtonEditCloseTrade(open, openShareTradeQuote);
		return openShareTradeQuote;
	}

	private FrameworkElement CreateQuoteFromTradeCloseForex(object open)
	{
		DialogButtonsView openForexTradeQuote = new DialogButtonsView();
		openForexTradeQuote.DataContext = open;
		ButtonCloseTrade(open, openForexTradeQuote);
		ButtonEditCloseTrade(open, openForexTradeQuote);
		return openForexTradeQuote;
	}

	/// <summary>
	/// Each hook finds a button by name inside the card and attaches a Click handler that captures
	/// the record. The card must contain that name; otherwise FindName yields null and the
	/// subscription throws a NullReferenceException. The record is cast only when the button is
	/// clicked, so an unexpected record type fails at click time with an InvalidCastException.
	/// </summary>
	private void ButtonOpenTrade(object open, NotifyingUserControl quote)
	{
		Button button1 = (Button)quote.FindName("ButtonOpenTrade");
		button1.Click += (s, e) => { RemoveOpenTrade(((OpenTradeBaseObject)open).TypeSafeOpenTradeBaseObjectID); };
	}

	private void ButtonEditOpenTrade(object open, NotifyingUserControl quote)
	{
		Button button1 = (Button)quote.FindName("ButtonEditOpenTrade");
		button1.Click += (s, e) => { EditOpenTrade(((OpenTradeBaseObject)open).TypeSafeOpenTradeBaseObjectID); };
	}

	/// <summary>
	/// Looks up the element named "ButtonOpenTrade", the name the open trade hook also uses, but
	/// the handler removes a close trade by its close trade key.
	/// </summary>
	private void ButtonCloseTrade(object open, NotifyingUserControl quote)
	{
		Button button1 = (Button)quote.FindName("ButtonOpenTrade");
		button1.Click += (s, e) => { RemoveCloseTrade(((CloseTradeBaseObject)open).TypeSafeCloseTradeBaseObjectID); };
	}

	private void ButtonEditCloseTrade(object open, NotifyingUserControl quote)
	{
		Button button1 = (Button)quote.FindName("ButtonEditOpenTrade");
		button1.Click += (s, e) => { EditCloseTrade(((CloseTradeBaseObject)open).TypeSafeCloseTradeBaseObjectID); };
	}

	private void ButtonRemoveDividend(object open, NotifyingUserControl dividendQuote)
	{
		Button button1 = (Button)dividendQuote.FindName("ButtonRemoveIncome");
		button1.Click += (s, e) => RemoveTradeDividend(((DividendObject)open).TypeSafeDividendObjectID);
	}

	private void ButtonEditDividend(object open, NotifyingUserControl dividendQuote)
	{
		Button button1 = (Button)dividendQuote.FindName("ButtonEditIncome");
		button1.Click += (s, e) => EditTradeDividend(((DividendObject)open).TypeSafeDividendObjectID);
	}

	/// <summary>
	/// Same button names as the dividend hooks. The handlers cast to TrustDistributionObject and
	/// use its own ID type.
	/// </summary>
	private void ButtonRemoveTrustDistribution(object open, NotifyingUserControl dividendQuote)
	{
		Button button1 = (Button)dividendQuote.FindName("ButtonRemoveIncome");
		button1.Click += (s, e) => RemoveTradeTrustDistribution(((TrustDistributionObject)open).TypeSafeTrustDistributionObjectID);
	}

	private void ButtonEditTrustDistribution(object open, NotifyingUserControl dividendQuote)
	{
		Button button1 = (Button)dividendQuote.FindName("ButtonEditIncome");
		button1.Click += (s, e) => EditTradeTrustDistribution(((TrustDistributionObject)open).TypeSafeTrustDistributionObjectID);
	}

	/// <summary>
	/// Every action builds its own LazyDataContext for the current user and reloads the record by
	/// key, rather than reusing the card's DataContext object. If the key is not found, an error
	/// containing key.Oid is logged and nothing is deleted.
	/// </summary>
	private void RemoveCloseTrade(ModelKey<CloseTradeBaseObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		CloseTradeBaseObject trade;
		if (dataContext.TryGetObject<CloseTradeBaseObject>(key, out trade))
		{
			dataContext.GetCloseTradesRepository().GetCloseTrades().AddToList(trade);
			dataContext.GetCloseTradesRepository().GetCloseTrades().DeleteItem(trade);
			// The changes are persisted here, after the trade is put in the list and deleted.
			dataContext.GetCloseTradesRepository().GetUnitOfWorkProvider().CommitChanges();
			return;
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575592), key.Oid));
	}

	/// <summary>
	/// Dispatches on concrete type. CloseShareTradeObject opens CloseShareTradeWindow and
	/// CloseShareMarginTradeObject opens CloseShareMarginTradeWindow2. The tests run in that order
	/// and the first match wins. Any other close trade type reaches the throw, and the exception
	/// leaves the Click handler.
	/// </summary>
	private void EditCloseTrade(ModelKey<CloseTradeBaseObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		CloseTradeBaseObject trade;
		if (dataContext.TryGetObject<CloseTradeBaseObject>(key, out trade))
		{
			// The trade is added to the repository's close trade list before the child collection
			// passed to the edit window is derived from it.
			dataContext.GetCloseTradesRepository().GetCloseTrades().AddToList(trade);
			if (trade is CloseShareTradeObject)
			{
				EditCloseShareTrade(dataContext, (CloseShareTradeObject)trade);
				return;
			}
			if (trade is CloseShareMarginTradeObject)
			{
				EditCloseShareMarginTrade(dataContext, (CloseShareMarginTradeObject)trade);
				return;
			}
			throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997520744), trade.GetType()));
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575592), key.Oid));
	}

	/// <summary>
	/// The window gets a child collection derived from the trade, not the trade itself. The lambda
	/// defers building the window to DialogHelper, and the page's window is passed as owner.
	/// </summary>
	private void EditCloseShareTrade(LazyDataContext dataContext, CloseShareTradeObject trade)
	{
		DialogHelper.ShowOwnedDialog(
			() => new CloseShareTradeWindow(GetViewContext(), dataContext.GetCloseTradesRepository().GetChildCloseTradeCollection<CloseTradeBaseObject>(trade)),
			GetWindow());
	}

	private void EditCloseShareMarginTrade(LazyDataContext dataContext, CloseShareMarginTradeObject trade)
	{
		DialogHelper.ShowOwnedDialog(
			() => new CloseShareMarginTradeWindow2(GetViewContext(), dataContext.GetCloseTradesRepository().GetChildCloseTradeCollection<CloseTradeBaseObject>(trade)),
			GetWindow());
	}

	/// <summary>
	/// Mirrors RemoveCloseTrade: reload by key, add to the list of all open trades, delete, commit,
	/// or log key.Oid when the trade is missing.
	/// </summary>
	private void RemoveOpenTrade(ModelKey<OpenTradeBaseObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		OpenTradeBaseObject trade;
		if (dataContext.TryGetObject<OpenTradeBaseObject>(key, out trade))
		{
			dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().AddToList(trade);
			dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().DeleteItem(trade);
			// This is committed through the session provider, whereas RemoveCloseTrade commits
			// through GetUnitOfWorkProvider.
			dataContext.GetSessionProvider().CommitChanges();
			return;
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575592), key.Oid));
	}

	/// <summary>
	/// Same dispatch as EditCloseTrade, for OpenShareTradeObject and then
	/// OpenShareMarginTradeObject. Other types throw with the type name appended to a resolved
	/// message.
	/// </summary>
	private void EditOpenTrade(ModelKey<OpenTradeBaseObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		OpenTradeBaseObject trade;
		if (dataContext.TryGetObject<OpenTradeBaseObject>(key, out trade))
		{
			dataContext.GetOpenTradeQueryBuilder().GetAllOpenTrades().AddToList(trade);
			if (trade is OpenShareTradeObject)
			{
				EditOpenShareTrade(dataContext, trade);
				return;
			}
			if (trade is OpenShareMarginTradeObject)
			{
				EditOpenShareMarginTrade(dataContext, trade);
				return;
			}
			throw new Exception(string.Concat(StringResolver.GetString(-997575637), trade.GetType()));
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575592), key.Oid));
	}

	private void EditOpenShareTrade(LazyDataContext dataContext, OpenTradeBaseObject trade)
	{
		var tradeEntry = dataContext.GetOpenTradeQueryBuilder().GetChildOpenTradeCollection<OpenTradeBaseObject>(trade);
		// IsIncomeReinvestment chooses the window. True opens EditReinvestment and false opens
		// OpenShareTradeWindow2, both with the same child collection.
		if (trade.IsIncomeReinvestment)
		{
			DialogHelper.ShowOwnedDialog(() => new EditReinvestment(GetViewContext(), tradeEntry), GetWindow());
			return;
		}
		DialogHelper.ShowOwnedDialog(() => new OpenShareTradeWindow2(GetViewContext(), tradeEntry), GetWindow());
	}

	private void EditOpenShareMarginTrade(LazyDataContext dataContext, OpenTradeBaseObject trade)
	{
		var tradeEntry = dataContext.GetOpenTradeQueryBuilder().GetChildOpenTradeCollection<OpenTradeBaseObject>(trade);
		DialogHelper.ShowOwnedDialog(() => new OpenShareMarginTradeWindow(GetViewContext(), tradeEntry), GetWindow());
	}

	private void RemoveTradeDividend(ModelKey<DividendObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		DividendObject dividend;
		if (dataContext.TryGetObject<DividendObject>(key, out dividend))
		{
			// Dividends and trust distributions follow the same pattern as trades: look the record
			// up by key, put it in the list, then delete or edit it. A missing key only logs an error.
			dataContext.GetDividendQueryFactory().GetIncomes().AddToList(dividend);
			dataContext.GetDividendQueryFactory().GetIncomes().DeleteItem(dividend);
			// Committed through the session provider, as RemoveOpenTrade does.
			dataContext.GetSessionProvider().CommitChanges();
			return;
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575677), key.Oid));
	}

	/// <summary>
	/// Builds the child income collection and opens EditDividendWindow. This method commits nothing
	/// itself.
	/// </summary>
	private void EditTradeDividend(ModelKey<DividendObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		DividendObject dividend;
		if (dataContext.TryGetObject<DividendObject>(key, out dividend))
		{
			dataContext.GetDividendQueryFactory().GetIncomes().AddToList(dividend);
			var dividendEntry = dataContext.GetDividendQueryFactory().GetChildIncomeCollection(dividend);
			DialogHelper.ShowOwnedDialog(() => new EditDividendWindow(GetViewContext(), dividendEntry), GetWindow());
			return;
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575677), key.Oid));
	}

	/// <summary>
	/// Follows RemoveTradeDividend but uses the trust distribution list factory and its own error
	/// message resource.
	/// </summary>
	private void RemoveTradeTrustDistribution(ModelKey<TrustDistributionObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		TrustDistributionObject distribution;
		if (dataContext.TryGetObject<TrustDistributionObject>(key, out distribution))
		{
			dataContext.GetTrustDistributionListFactory().GetIncomes().AddToList(distribution);
			dataContext.GetTrustDistributionListFactory().GetIncomes().DeleteItem(distribution);
			dataContext.GetSessionProvider().CommitChanges();
			return;
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575465), key.Oid));
	}

	private void EditTradeTrustDistribution(ModelKey<TrustDistributionObject> key)
	{
		var dataContext = new LazyDataContext(GetViewContext().GetUserKey(), false, false);
		TrustDistributionObject distribution;
		if (dataContext.TryGetObject<TrustDistributionObject>(key, out distribution))
		{
			dataContext.GetTrustDistributionListFactory().GetIncomes().AddToList(distribution);
			var distributionEntry = dataContext.GetTrustDistributionListFactory().GetChildIncomeCollection(distribution);
			DialogHelper.ShowOwnedDialog(() => new DistributionEditorWindow(GetViewContext(), distributionEntry), GetWindow());
			return;
		}
		LogMessage(MessageType.Error, string.Format(StringResolver.GetString(-997575465), key.Oid));
	}

	/// <summary>
	/// The base loading state is set first, then every card is cleared, so a reload starts from an
	/// empty list instead of appending duplicates.
	/// </summary>
	protected override void SetLoadingState()
	{
		base.SetLoadingState();
		quoteElementsCollection.Clear();
	}

	/// <summary>
	/// A record whose exact type has no factory is skipped silently, and a null record throws at
	/// GetType. Each call builds a new card, so adding the same record twice shows two cards.
	/// </summary>
	protected void AddItemView(object args)
	{
		if (quoteCreatorDictionary.ContainsKey(args.GetType()))
		{
			var quote = quoteCreatorDictionary[args.GetType()](args);
			quoteElementsCollection.Add(quote);
		}

	}

	/// <summary>
	/// Parses the markup at runtime into a ScrollViewer. Its vertical scrollbar appears only when
	/// needed, and horizontal scrolling is off so cards keep the page width. The item template
	/// splits each row 1*:9*, so the strip takes one tenth of the width. The strip's background
	/// binds to ColorLine and its tooltip to IncludedPartLineInfo.
	/// </summary>
	private static ScrollViewer CreateQuotesUI(IList outputCollection)
	{
		ParserContext context = new ParserContext();
		var sviewer = @"
                    <ScrollViewer xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' VerticalScrollBarVisibility='Auto' HorizontalScrollBarVisibility='Disabled'>
                        <ItemsControl Name='MainItemsControl'>
                            <ItemsControl.ItemTemplate>
                                <DataTemplate>
                                    <Border Padding='2' DockPanel.Dock='Top' CornerRadius='5'  >
                                        <Border.Style>
                                            <Style TargetType='Border'>
                                                <Style.Triggers>
                                                    <Trigger Property='IsMouseOver' Value='True'>
                                                        <Setter Property='Background' Value='#302222' />
                                                    </Trigger>
                                                </Style.Triggers>
                                            </Style>
                                        </Border.Style>
                                        <Grid DockPanel.Dock='Top'>
                                            <Grid.ColumnDefinitions>
                                                <ColumnDefinition Width='1*' />
                                                <ColumnDefinition Width='9*' />
                                            </Grid.ColumnDefinitions>
                                            <Border Grid.Column='0' ToolTip='{Binding IncludedPartLineInfo}' CornerRadius='5' 
                                                    BorderBrush='Red'
                                                    BorderThickness='1' Background='{Binding ColorLine}' 
                                              HorizontalAlignment='Stretch' VerticalAlignment='Stretch'>
                                        </Border>
                                        <DockPanel Grid.Column='1'>
                                            <ContentPresenter Content='{Binding}' />
                                        </DockPanel>
                                        </Grid>
                                </Border>
                            </DataTemplate>
                            </ItemsControl.ItemTemplate>
                        </ItemsControl>
                    </ScrollViewer>";
		// Maps the empty prefix in the parser context to a resolved namespace string, alongside
		// the default namespace declared in the markup itself.
		context.XmlnsDictionary.Add(string.Empty, StringResolver.GetString(-997528651));
		ScrollViewer viewer;
		// The stream can be disposed right after Load, because the whole element tree is built by
		// then.
		using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(sviewer)))
		{
			viewer = (ScrollViewer)XamlReader.Load(stream, context);
		}
		// FindName on the loaded root works because the markup names the ItemsControl. The IList
		// passed in becomes its ItemsSource as the same instance, not a copy.
		var itemsControl = (ItemsControl)viewer.FindName("MainItemsControl");
		itemsControl.ItemsSource = outputCollection;
		return viewer;
	}
}
