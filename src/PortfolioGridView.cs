/*
 * Wraps a DevExpress GridControl and its TableView so callers can build a grid of T rows in code.
 * Each Add...Column method turns a property path into a GridColumn whose on-screen template and
 * print cell style are parsed at run time from XAML text. Typed overloads reduce a lambda to a
 * property name through ReflectionHelper and forward to the string overload, which fills a new
 * column and hands it to one of the private AddColumn overloads for optional visibility and header
 * colour. Row styles, total summaries and row context-menu buttons are added the same way, and the
 * grid's selected row is tied to SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using PortfolioManager.BusinessModel;
using PortfolioManager.UI.PrintableControl;

/// <summary>
/// Generic over the row type T, so the expression overloads only compile for members reachable from
/// T.
/// </summary>
public sealed class PortfolioGridView<T> : PortfolioManager.Util.Binding.SimpleBindableObject
{
	private readonly GridControl _grid;
	/// <summary>
	/// The same TableView instance that is the grid's View; kept separately so RowStyle can be set
	/// without a cast.
	/// </summary>
	private readonly DevExpress.Xpf.Grid.TableView _innerTableView;
	/// <summary>
	/// Row-menu buttons keyed by the name given to AddRowCellMenuItem, exposed read-only through
	/// RowCellMenuBarItems.
	/// </summary>
	private readonly Dictionary<string, BarItem> _rowCellMenuBarItems;
	/// <summary>
	/// Backing field for SelectedItem, connected to the grid's selection by the binding made in the
	/// constructor.
	/// </summary>
	private T _selectedItem;

	public PortfolioGridView()
	{
		_rowCellMenuBarItems = new Dictionary<string, BarItem>();
		// With AutoWidth off and smart best fit over all areas, columns can be sized to their
		// content instead of being squeezed to the view width.
		DevExpress.Xpf.Grid.TableView innerTableView = new DevExpress.Xpf.Grid.TableView() {
			AutoWidth = false,
			AllowBestFit = true,
			BestFitArea = BestFitArea.All,
			BestFitMode = DevExpress.Xpf.Core.BestFitMode.Smart
		};
		// A changed cell value can alter the figures that group and total summaries are computed
		// from, so both are refreshed on each change. The handler reads Grid, which is assigned
		// only below, but it cannot run before construction ends.
		innerTableView.CellValueChanged += (sender, e) => {
			Grid.UpdateGroupSummary();
			Grid.UpdateTotalSummary();
		};
		GridControl grid = new GridControl {
			ShowBorder = false,
			AllowColumnMRUFilterList = true,
			AllowMRUFilterList = true,
			AllowLiveDataShaping = true,
			View = innerTableView
		};
		
		// Both fields are set before the Grid property is used on the next lines, which read them.
		_innerTableView = innerTableView;
		_grid = grid;
		
		// Grid.View is the TableView created above, so this shows the footer row where
		// AddTotalSummary items appear.
		Grid.View.ShowTotalSummary = true;

		// Connects the grid's SelectedItem dependency property with this object's SelectedItem
		// through BindingHelper; the null argument means no extra binding setup.
		BindingHelper.Bind(
			Grid,
			DataControlBase.SelectedItemProperty,
			this,
			gridView => gridView.SelectedItem,
			null);
	}
	
	/// <summary>
	/// Every column, summary and menu method works through this grid.
	/// </summary>
	public GridControl Grid => _grid;

	public DevExpress.Xpf.Grid.TableView TableView => _innerTableView;

	public IReadOnlyDictionary<string, BarItem> RowCellMenuBarItems => _rowCellMenuBarItems;

	/// <summary>
	/// Removes only the columns; total summaries, the row style and menu buttons stay on the grid
	/// and in the dictionary.
	/// </summary>
	public void ClearColumns()
	{
		Grid.Columns.Clear();
	}

	/// <summary>
	/// Overload for buttons that need no extra setup: it forwards a no-op action to the main
	/// overload.
	/// </summary>
	public void AddRowCellMenuItem(string name, string content, string imagePath, IWeakEventListener commandBinding)
	{
		AddRowCellMenuItem(name, content, imagePath, commandBinding, _ => {});
	}
	
	/// <summary>
	/// Variant whose button is enabled or disabled by a property of source: the selected path is
	/// bound to the button's IsEnabled, and setupBinding can adjust the Binding before it is
	/// applied.
	/// </summary>
	public void AddRowCellMenuItem<SourceT, PropertyT>(string name, string content, string imagePath, IWeakEventListener commandBinding, SourceT source, Expression<Func<SourceT, PropertyT>> propertyChangedPathSelector, Action<Binding> setupBinding)
	{
		AddRowCellMenuItem(name, content, imagePath, commandBinding, (BarButtonItem barMenuElement) => {
			BindingHelper.Bind(
				barMenuElement,
				ContentElement.IsEnabledProperty,
				source,
				propertyChangedPathSelector,
				setupBinding);
		});
	}

	/// <summary>
	/// Builds one button for the grid's row cell context menu and records it under name.
	/// </summary>
	public void AddRowCellMenuItem(string name, string content, string imagePath, IWeakEventListener commandBinding, Action<BarButtonItem> barItemAction)
	{
		ImageSourceConverter imageSourceConverter = new ImageSourceConverter();
		BarButtonItem barButtonItem = new BarButtonItem();
		
		// barItemAction runs before Name, Content and Glyph are set, so any value it gives those
		// three is overwritten below.
		barItemAction(barButtonItem);
		
		barButtonItem.Name = name;
		barButtonItem.Content = content;
		// The glyph source is a resolved prefix followed by imagePath, converted to an ImageSource
		// by the WPF converter.
		barButtonItem.Glyph = (ImageSource)imageSourceConverter.ConvertFromString(StringResolver.GetString(-997529056) + imagePath);
		
		// Clicks on the button reach commandBinding through a weak event registration, so the
		// button alone does not keep the listener alive.
		TypedWeakEventManager<ClickEventBinding, BarButtonItem>.RegisterListener(barButtonItem, commandBinding);
		
		Grid.View.RowCellMenuCustomizations.Add(barButtonItem);

		// Names must be unique: a repeated name makes Dictionary.Add throw ArgumentException, and
		// by then the button is already in the row menu.
		_rowCellMenuBarItems.Add(name, barButtonItem);
	}

	public T SelectedItem {
		get => _selectedItem;
		// The getter runs before the assignment, so the ValueHolder carries the previous
		// selection; the property name is supplied by GetSelectedItemPropertyName.
		set => SetProperty(ref _selectedItem, value, GetSelectedItemPropertyName, new ValueHolder<T>(SelectedItem));
	}

	/// <summary>
	/// The lambda is reduced to a property name that becomes the summary's field name.
	/// </summary>
	public void AddTotalSummary(Expression<Func<T, object>> modelPathSelector, SummaryItemType sumaryItemType, string displayFormat)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddTotalSummary(modelPath, sumaryItemType, displayFormat);
	}
	
	/// <summary>
	/// Adds one footer summary for the field at modelPath; only Average, Count and Sum are
	/// accepted.
	/// </summary>
	public void AddTotalSummary(string modelPath, SummaryItemType sumaryItemType, string displayFormat)
	{
		string displayFunc = string.Empty;

		// Each accepted type selects its own resolved label, which becomes the first argument of
		// the display format below.
		switch (sumaryItemType) {

			case SummaryItemType.Average:

				displayFunc = StringResolver.GetString(-997529076);
				break;
			case SummaryItemType.Count:

				displayFunc = StringResolver.GetString(-997528836);
				break;
			case SummaryItemType.Sum:

				displayFunc = StringResolver.GetString(-997528854);
				break;
			case SummaryItemType.Min:
			case SummaryItemType.Max:
			// Min, Max and any other value fall through to the exception, so nothing is added to
			// the grid for them.
			default:

				throw new InvalidEnumException(sumaryItemType, StringResolver.GetString(-997528872));
		}
		
		// DisplayFormat joins the label and the caller's displayFormat through a resolved
		// template; the grid then uses the result as the format for the computed value.
		GridSummaryItem gridSummaryItem = new GridSummaryItem() {
			FieldName = modelPath,
			SummaryType = sumaryItemType,
			DisplayFormat = string.Format(
				StringResolver.GetString(-997528885),
				displayFunc,
				displayFormat)
		};
		
		// Summaries accumulate: nothing here removes an earlier summary for the same field.
		Grid.TotalSummary.Add(gridSummaryItem);
	}

	public void SetRowStyle(Expression<Func<T, object>> modelPathSelector, string value, System.Drawing.Color color)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);

		SetRowStyle(modelPath, value, color);
	}

	/// <summary>
	/// Builds a row style from a property path, a value and a colour. Each call replaces the
	/// previous RowStyle, so only the rule from the last call is in effect.
	/// </summary>
	public void SetRowStyle(string modelPath, string value, System.Drawing.Color color)
	{
		var parserContext = new ParserContext();
		// ColorTranslator.ToHtml writes known colours by name and others as hex without alpha:
		// Color.Red gives "Red", Color.FromArgb(255, 0, 128) gives "#FF0080".
		string xaml = string.Format(
			StringResolver.GetString(-997528890),
			modelPath,
			value,
			System.Drawing.ColorTranslator.ToHtml(color));
		// This context is built by hand rather than through CreateParserContext; it maps the same
		// default namespace, then two prefixed namespaces that the row style XAML uses.
		parserContext.XmlnsDictionary.Add(string.Empty, StringResolver.GetString(-997528651));
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997529483), StringResolver.GetString(-997529489));
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997522077), StringResolver.GetString(-997529546));

		// Setting RowStyle on the view applies the style to every row; the value and colour are
		// fixed into the XAML text at this point.
		TableView.RowStyle = LoadXaml<Style>(xaml, parserContext);
	}

	public void AddAccountColumn(Expression<Func<T, Account>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddAccountColumn(modelPath, displayHeader, setupColumn);
	}
	
	/// <summary>
	/// Account column: the screen cell shows an AccountTextControl and the print cell a
	/// PrintableAccountControl, both given the account at modelPath, while the column's own value
	/// comes from the account's Name.
	/// </summary>
	public void AddAccountColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		// The binding path is formed from modelPath and the member name through a resolved
		// template; the member name is read from an expression, so it follows a rename of
		// Account.Name.
		gridColumn.Binding = new Binding(string.Format(
			StringResolver.GetString(-997467224),
			modelPath,
			ReflectionHelper.GetMemberName<Account>(account => account.Name)));
		// The display template receives the control type and the name of its dependency property,
		// read from the registered property rather than written as text.
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.AccountTextControl), Views.AccountTextControl.AccountProperty.Name, modelPath);
		gridColumn.PrintCellStyle = CreatePrintCellStyle(typeof(Views.PrintableAccountControl), Views.PrintableAccountControl.AccountProperty.Name, Views.PrintableAccountControl.TextEditStyleProperty.Name, modelPath);
		// Cells are read-only in every column kind this class builds.
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		// The column value is typed as String, matching the account name it holds.
		gridColumn.UnboundType = UnboundColumnType.String;
		
		AddColumn(gridColumn, setupColumn);
	}

	public void AddMarketColumn(Expression<Func<T, Market>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddMarketColumn(modelPath, displayHeader, setupColumn);
	}
	
	/// <summary>
	/// Same pattern as the account column, with MarketLabel on screen, PrintableTextEditor in print
	/// and the market's Name as the column value.
	/// </summary>
	public void AddMarketColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(string.Format(
			StringResolver.GetString(-997467224),
			modelPath,
			ReflectionHelper.GetMemberName<Market>(market => market.Name)));
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.MarketLabel), Views.MarketLabel.MarketProperty.Name, modelPath);
		gridColumn.PrintCellStyle = CreatePrintCellStyle(typeof(Views.PrintableTextEditor), Views.PrintableTextEditor.MarketProperty.Name, Views.PrintableTextEditor.TextEditStyleProperty.Name, modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		gridColumn.UnboundType = UnboundColumnType.String;
		
		AddColumn(gridColumn, setupColumn);
	}

	public void AddTickerColumn(Expression<Func<T, TickerBase>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddTickerColumn(modelPath, displayHeader, setupColumn);
	}

	/// <summary>
	/// Ticker column: the column value is the ticker's Symbol, and TickerBaseLabel shows the whole
	/// ticker on screen.
	/// </summary>
	public void AddTickerColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(string.Format(
			StringResolver.GetString(-997467224),
			modelPath,
			ReflectionHelper.GetMemberName<TickerBase>(ticker => ticker.Symbol)));
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.TickerBaseLabel), Views.TickerBaseLabel.TickerBaseProperty.Name, modelPath);
		gridColumn.PrintCellStyle = CreatePrintCellStyle(typeof(Views.PrintableTickerControl), Views.PrintableTickerControl.TickerProperty.Name, Views.PrintableTickerControl.TextEditStyleProperty.Name, modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		gridColumn.UnboundType = UnboundColumnType.String;
		
		AddColumn(gridColumn, setupColumn);
	}
	
	public void AddMoneyColumn(Expression<Func<T, Money>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddMoneyColumn(modelPath, displayHeader, setupColumn);
	}
	
	/// <summary>
	/// Money column: the column value is the money's Value and is typed as Decimal, unlike the
	/// string-typed account, market and ticker columns.
	/// </summary>
	public void AddMoneyColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(string.Format(
			StringResolver.GetString(-997467224),
			modelPath,
			ReflectionHelper.GetMemberName<Money>(money => money.Value)));
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.MoneyTextControl), Views.MoneyTextControl.MoneyProperty.Name, modelPath);
		gridColumn.PrintCellStyle = CreatePrintCellStyle(typeof(Views.UserSettingEmbeddedTemplate), Views.UserSettingEmbeddedTemplate.MoneyProperty.Name, Views.UserSettingEmbeddedTemplate.TextEditStyleProperty.Name, modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		gridColumn.UnboundType = UnboundColumnType.Decimal;
		
		AddColumn(gridColumn, setupColumn);
	}

	public void AddPercentColumn(Expression<Func<T, object>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);

		AddPercentColumn(modelPath, displayHeader, setupColumn);
	}
	
	/// <summary>
	/// Percent, integer, numeric and enum columns bind straight to modelPath with no member
	/// appended, so the property itself is the column value.
	/// </summary>
	public void AddPercentColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.TextAlignmentView), Views.TextAlignmentView.PercentValueProperty.Name, modelPath);
		gridColumn.PrintCellStyle = CreatePrintCellStyle(typeof(Views.PrintableAlignedTextControl), Views.PrintableAlignedTextControl.ValueProperty.Name, Views.PrintableAlignedTextControl.TextEditStyleProperty.Name, modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		gridColumn.UnboundType = UnboundColumnType.Decimal;
		
		AddColumn(gridColumn, setupColumn);
	}

	public void AddIntegerColumn(Expression<Func<T, object>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);

		AddIntegerColumn(modelPath, displayHeader, setupColumn);
	}
	
	public void AddIntegerColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.AlignedValueControl), Views.AlignedValueControl.IntegerValueProperty.Name, modelPath);
		gridColumn.PrintCellStyle = CreatePrintCellStyle(typeof(Views.IntegerEditorControl), Views.IntegerEditorControl.IntegerValueProperty.Name, Views.IntegerEditorControl.TextEditStyleProperty.Name, modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		// Typed as Integer, where the numeric and percent columns use Decimal.
		gridColumn.UnboundType = UnboundColumnType.Integer;

		AddColumn(gridColumn, setupColumn);
	}

	public void AddNumericColumn(Expression<Func<T, object>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddNumericColumn(modelPath, displayHeader, setupColumn);
	}
	
	public void AddNumericColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.DecimalTextControl), Views.DecimalTextControl.DecimalValueProperty.Name, modelPath);
		gridColumn.PrintCellStyle = CreatePrintCellStyle(typeof(Views.CompanyDetailTextBox), Views.CompanyDetailTextBox.DecimalValueProperty.Name, Views.CompanyDetailTextBox.TextEditStyleProperty.Name, modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		gridColumn.UnboundType = UnboundColumnType.Decimal;

		AddColumn(gridColumn, setupColumn);
	}
	
	public void AddEnumColumn(Expression<Func<T, object>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddEnumColumn(modelPath, displayHeader, setupColumn);
	}
	
	public void AddEnumColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreateDisplayTemplate(typeof(Views.EnumDisplayTextBlock), Views.EnumDisplayTextBlock.EnumValueProperty.Name, modelPath);
		// Enum columns use their own print style builder, which passes no text edit style
		// property, unlike CreatePrintCellStyle.
		gridColumn.PrintCellStyle = CreateEnumPrintCellStyle(modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		// Typed as Object, so the enum value is kept without conversion.
		gridColumn.UnboundType = UnboundColumnType.Object;
		
		AddColumn(gridColumn, setupColumn);
	}

	public void AddHtmlColumn(Expression<Func<T, string>> modelPathSelector, string displayHeader, Action<ColorSettings> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddHtmlColumn(modelPath, displayHeader, setupColumn);
	}

	/// <summary>
	/// HTML column: the string at modelPath is given to HighlightTextBlock on screen and to
	/// HtmlTextEditControl in print.
	/// </summary>
	public void AddHtmlColumn(string modelPath, string displayHeader, Action<ColorSettings> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreateHtmlDisplayTemplate(modelPath);
		gridColumn.PrintCellStyle = CreateHtmlPrintCellStyle(modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		gridColumn.UnboundType = UnboundColumnType.String;
		
		AddColumn(gridColumn, setupColumn);
	}

	public void AddPlainColumn(Expression<Func<T, object>> modelPathSelector, string displayHeader, Action<ChangeArgs> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddPlainColumn(modelPath, displayHeader, setupColumn);
	}
	
	/// <summary>
	/// Plain column: both templates are built from modelPath alone, with no custom control or extra
	/// namespace, and no UnboundType is set here.
	/// </summary>
	public void AddPlainColumn(string modelPath, string displayHeader, Action<ChangeArgs> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreatePlainDisplayTemplate(modelPath);
		gridColumn.PrintCellStyle = CreatePlainPrintCellStyle(modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

		AddColumn(gridColumn, setupColumn);
	}

	public void AddPlainColumn(Expression<Func<T, object>> modelPathSelector, string displayHeader, string parameter, Action<ChangeArgs> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddPlainColumn(modelPath, displayHeader, parameter, setupColumn);
	}
	
	/// <summary>
	/// Same as the plain column, with parameter passed into both XAML templates as a second format
	/// argument.
	/// </summary>
	public void AddPlainColumn(string modelPath, string displayHeader, string parameter, Action<ChangeArgs> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreatePlainDisplayTemplate(modelPath, parameter);
		gridColumn.PrintCellStyle = CreatePlainPrintCellStyle(modelPath, parameter);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

		AddColumn(gridColumn, setupColumn);
	}

	public void AddDetailColumn(Expression<Func<T, object>> modelPathSelector, string displayHeader, Action<ChangeArgs> setupColumn)
	{
		string modelPath = ReflectionHelper.GetPropertyName(modelPathSelector);
		
		AddDetailColumn(modelPath, displayHeader, setupColumn);
	}

	/// <summary>
	/// Detail column: only a display template is built, so PrintCellStyle keeps the grid default.
	/// </summary>
	public void AddDetailColumn(string modelPath, string displayHeader, Action<ChangeArgs> setupColumn)
	{
		var gridColumn = new GridColumn();
		gridColumn.Header = displayHeader;
		gridColumn.Binding = new Binding(modelPath);
		gridColumn.DisplayTemplate = CreateDetailDisplayTemplate(modelPath);
		gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
		
		AddColumn(gridColumn, setupColumn);
	}

	/// <summary>
	/// For plain and detail columns, the caller's ChangeArgs decides the column's visibility, data
	/// type and header colour. When setupColumn is null, the grid defaults are kept, and the column
	/// has no UnboundType, because the plain and detail builders set none.
	/// </summary>
	private void AddColumn(GridColumn gridColumn, Action<ChangeArgs> setupColumn)
	{
		if (setupColumn != null) {
			var changeArgs = new ChangeArgs();
			
			setupColumn(changeArgs);
			
			gridColumn.Visible = changeArgs.IsVisible();
			gridColumn.UnboundType = changeArgs.GetUnboundType();
			gridColumn.HeaderStyle = CreateHeaderStyle(changeArgs.GetColor());
		}
		AddColumn(gridColumn);
	}

	/// <summary>
	/// Typed columns keep the UnboundType their builder chose, since ColorSettings sets only
	/// visibility and header colour. A null setupColumn leaves both at the grid defaults.
	/// </summary>
	private void AddColumn(GridColumn gridColumn, Action<ColorSettings> setupColumn)
	{
		if (setupColumn != null) {
			var colorSettings = new ColorSettings();
			
			setupColumn(colorSettings);
			
			gridColumn.Visible = colorSettings.IsVisible();
			gridColumn.HeaderStyle = CreateHeaderStyle(colorSettings.GetColor());
		}
		AddColumn(gridColumn);
	}

	/// <summary>
	/// Every column passes through here; columns are appended, so they appear in the order the Add
	/// methods were called.
	/// </summary>
	private void AddColumn(GridColumn gridColumn)
	{
		Grid.Columns.Add(gridColumn);
	}

	/// <summary>
	/// Derives the property name from an expression, so it follows a rename of SelectedItem.
	/// </summary>
	private string GetSelectedItemPropertyName()
	{
		return this.GetPropertyName(() => SelectedItem);
	}

	/// <summary>
	/// Builds the on-screen template: controlType.Name, valuePropertyName and modelPath fill a
	/// resolved XAML template, and a resolved prefix is mapped to the control's CLR namespace and
	/// assembly so the XAML can name the control.
	/// </summary>
	private static ControlTemplate CreateDisplayTemplate(Type controlType, string valuePropertyName, string modelPath)
	{
		ParserContext parserContext = CreateParserContext();
		string xaml = string.Format(StringResolver.GetString(-997529349), controlType.Name, valuePropertyName, modelPath);
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997529270), TypeNameExtensions.GetNamespaceAndAssembly(controlType));

		return LoadXaml<ControlTemplate>(xaml, parserContext);
	}

	/// <summary>
	/// Print styles take a fourth value, the control's text edit style property name, besides the
	/// three used by display templates.
	/// </summary>
	private static Style CreatePrintCellStyle(Type controlType, string valuePropertyName, string textEditStylePropertyName, string modelPath)
	{
		string xaml = string.Format(
			StringResolver.GetString(-997528526),
			controlType.Name,
			valuePropertyName,
			textEditStylePropertyName,
			modelPath);

		return LoadPrintCellStyle(controlType, xaml);
	}

	/// <summary>
	/// The enum print control is fixed here, so callers pass only the path.
	/// </summary>
	private static Style CreateEnumPrintCellStyle(string modelPath)
	{
		Type controlType = typeof(DisplayEnumValueTextEditControl);
		string xaml = string.Format(
			StringResolver.GetString(-997529288),
			controlType.Name,
			DisplayEnumValueTextEditControl.EnumValueProperty.Name,
			modelPath);

		return LoadPrintCellStyle(controlType, xaml);
	}

	/// <summary>
	/// Like CreateDisplayTemplate, but the control, its Html property and the namespace prefix are
	/// fixed for HTML text.
	/// </summary>
	private static ControlTemplate CreateHtmlDisplayTemplate(string modelPath)
	{
		ParserContext parserContext = CreateParserContext();
		Type controlType = typeof(Views.HighlightTextBlock);
		string xaml = string.Format(
			StringResolver.GetString(-997527011),
			controlType.Name,
			Views.HighlightTextBlock.HtmlProperty.Name,
			modelPath);
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997526686), TypeNameExtensions.GetNamespaceAndAssembly(controlType));

		return LoadXaml<ControlTemplate>(xaml, parserContext);
	}

	private static Style CreateHtmlPrintCellStyle(string modelPath)
	{
		Type controlType = typeof(HtmlTextEditControl);
		string xaml = string.Format(
			StringResolver.GetString(-997526698),
			controlType.Name,
			HtmlTextEditControl.HtmlProperty.Name,
			modelPath);

		return LoadPrintCellStyle(controlType, xaml);
	}

	/// <summary>
	/// Shared tail of the typed print styles: maps the control's namespace, adds the printing
	/// namespaces, then parses.
	/// </summary>
	private static Style LoadPrintCellStyle(Type controlType, string xaml)
	{
		ParserContext parserContext = CreateParserContext();
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997527776), TypeNameExtensions.GetNamespaceAndAssembly(controlType));
		AddPrintingNamespaces(parserContext);

		return LoadXaml<Style>(xaml, parserContext);
	}

	/// <summary>
	/// Plain and detail templates use only the default namespace, so no control prefix is mapped.
	/// </summary>
	private static ControlTemplate CreatePlainDisplayTemplate(string modelPath)
	{
		ParserContext parserContext = CreateParserContext();
		string xaml = string.Format(StringResolver.GetString(-997527170), modelPath);

		return LoadXaml<ControlTemplate>(xaml, parserContext);
	}

	private static Style CreatePlainPrintCellStyle(string modelPath)
	{
		ParserContext parserContext = CreateParserContext();
		string xaml = string.Format(StringResolver.GetString(-997527099), modelPath);
		AddPrintingNamespaces(parserContext);

		return LoadXaml<Style>(xaml, parserContext);
	}

	private static ControlTemplate CreatePlainDisplayTemplate(string modelPath, string parameter)
	{
		ParserContext parserContext = CreateParserContext();
		string xaml = string.Format(StringResolver.GetString(-997525531), modelPath, parameter);

		return LoadXaml<ControlTemplate>(xaml, parserContext);
	}

	/// <summary>
	/// The print style also needs the printing namespaces, which the matching display template does
	/// not.
	/// </summary>
	private static Style CreatePlainPrintCellStyle(string modelPath, string parameter)
	{
		ParserContext parserContext = CreateParserContext();
		string xaml = string.Format(StringResolver.GetString(-997526512), modelPath, parameter);
		AddPrintingNamespaces(parserContext);

		return LoadXaml<Style>(xaml, parserContext);
	}

	private static ControlTemplate CreateDetailDisplayTemplate(string modelPath)
	{
		ParserContext parserContext = CreateParserContext();
		string xaml = string.Format(StringResolver.GetString(-997524953), modelPath);

		return LoadXaml<ControlTemplate>(xaml, parserContext);
	}

	/// <summary>
	/// Header styles take WPF colour text, which Color.ToString writes as #AARRGGBB, for example
	/// opaque red as "#FFFF0000", so alpha is kept here, unlike in SetRowStyle.
	/// </summary>
	private static Style CreateHeaderStyle(System.Windows.Media.Color color)
	{
		ParserContext parserContext = CreateParserContext();
		string xaml = string.Format(StringResolver.GetString(-997524614), color.ToString());

		return LoadXaml<Style>(xaml, parserContext);
	}

	/// <summary>
	/// Every context starts with the same default XML namespace; callers add further prefixes to
	/// their own fresh context.
	/// </summary>
	private static ParserContext CreateParserContext()
	{
		var parserContext = new ParserContext();
		parserContext.XmlnsDictionary.Add(string.Empty, StringResolver.GetString(-997528651));
		return parserContext;
	}

	/// <summary>
	/// Three prefix mappings shared by every print cell style, added after the default namespace.
	/// </summary>
	private static void AddPrintingNamespaces(ParserContext parserContext)
	{
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997527799), StringResolver.GetString(-997527805));
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997527602), StringResolver.GetString(-997527624));
		parserContext.XmlnsDictionary.Add(StringResolver.GetString(-997527676), StringResolver.GetString(-997528463));
	}

	/// <summary>
	/// Turns XAML text into an object of type TResult: the text is encoded as UTF-8, read by
	/// XamlReader with the given namespace prefixes, and cast. Malformed XAML makes XamlReader
	/// throw, and a root of another type fails the cast with InvalidCastException.
	/// </summary>
	private static TResult LoadXaml<TResult>(string xaml, ParserContext parserContext)
	{
		// The stream is disposed once Load returns; each call parses anew, so every column gets
		// its own template and style objects.
		using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml))) {
			return (TResult)XamlReader.Load(stream, parserContext);
		}
	}
}
