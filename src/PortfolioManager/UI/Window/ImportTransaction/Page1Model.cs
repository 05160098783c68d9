/*
 * View model for the first page of a transaction import window. It holds the chosen CSV source
 * kind, plugin, template object and file path, the loaded DataTable with its column-to-field maps,
 * and page state: content template, loading message, Next visibility and an enabled flag. Each
 * writable property hands its backing field, new value and name to the base SetProperty. The
 * computed flags have no setters, so they are registered against the properties they read. The
 * plugin list comes from a provider built once from the session given to the constructor.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;
using PortfolioManager.ImportTransaction.Core.Plugin;
using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.ImportTransaction
{
    public class Page1Model : SimpleBindableObject
    {
        /// <summary>
        /// Returned as CsvSourcePluginInfos with no copy, so the provider itself serves as the
        /// read-only plugin list.
        /// </summary>
        private readonly CsvSourcePluginInfoProvider csvSourcePluginInfoProvider;
        private CsvDataTemplateObject selectedCsvDataTemplateObject;
        private CsvSourceType selectedCsvSourceType;
        private CsvSourcePluginInfo selectedCsvSourcePluginInfo;
        private string selectedFilePath;
        private DataTable dataTable;
        private IList<ColumnToFieldMap> columnToFieldMaps;
        private Page1ContentControlTemplateType contentControlTemplateType;
        private string loadingMessage;
        private bool showNext;
        private bool isUiEnabled;

        public Page1Model(LazyDataContext session)
        {
            csvSourcePluginInfoProvider = new CsvSourcePluginInfoProvider(session);
            // The page starts on the Empty template with the UI enabled; ShowNext keeps its
            // default of false until set.
            this.contentControlTemplateType = Page1ContentControlTemplateType.Empty;
            isUiEnabled = true;
        }

        /// <summary>
        /// Links each read-only flag to the property it depends on, so a change to that property
        /// can also be reported for the flag.
        /// </summary>
        public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);
            AddPropertyDependency(propertyDependencyTree, () => IsSelectedCsvSourceTypeFileOrScript, () => SelectedCsvSourceType);
            AddPropertyDependency(propertyDependencyTree, () => IsSelectedCsvSourceTypePlugin, () => SelectedCsvSourceType);
            AddPropertyDependency(propertyDependencyTree, () => IsCsvSourcePluginInfoSelectedAndHasSettings, () => SelectedCsvSourcePluginInfo);
        }

        public IReadOnlyList<CsvSourcePluginInfo> CsvSourcePluginInfos => csvSourcePluginInfoProvider;

        public CsvDataTemplateObject SelectedCsvDataTemplateObject
        {
            get => selectedCsvDataTemplateObject;
            // The anonymous object is built before SetProperty is called, so it holds the value
            // from before the assignment; every setter below follows this pattern.
            set => SetProperty(ref selectedCsvDataTemplateObject, value, () => GetPropertyName(() => SelectedCsvDataTemplateObject), new { SelectedCsvDataTemplateObject });
        }

        public CsvSourceType SelectedCsvSourceType
        {
            get => selectedCsvSourceType;
            set => SetProperty(ref selectedCsvSourceType, value, () => GetPropertyName(() => SelectedCsvSourceType), new { SelectedCsvSourceType });
        }

        public CsvSourcePluginInfo SelectedCsvSourcePluginInfo
        {
            get => selectedCsvSourcePluginInfo;
            set => SetProperty(ref selectedCsvSourcePluginInfo, value, () => GetPropertyName(() => SelectedCsvSourcePluginInfo), new { SelectedCsvSourcePluginInfo });
        }

        public string SelectedFilePath
        {
            get => selectedFilePath;
            set => SetProperty(ref selectedFilePath, value, () => GetPropertyName(() => SelectedFilePath), new { SelectedFilePath });
        }

        /// <summary>
        /// With no plugin selected, the ?. operator yields null, and null == true gives false; no
        /// exception is thrown.
        /// </summary>
        public bool IsCsvSourcePluginInfoSelectedAndHasSettings => SelectedCsvSourcePluginInfo?.Settings.HasValue() == true;

        /// <summary>
        /// True for CsvFile or CsvScript. For CsvPlugin only IsSelectedCsvSourceTypePlugin is true,
        /// so these two flags cannot both hold at once.
        /// </summary>
        public bool IsSelectedCsvSourceTypeFileOrScript => SelectedCsvSourceType == CsvSourceType.CsvFile ||
                                                           SelectedCsvSourceType == CsvSourceType.CsvScript;

        public bool IsSelectedCsvSourceTypePlugin => SelectedCsvSourceType == CsvSourceType.CsvPlugin;

        public DataTable DataTable
        {
            get => dataTable;
            set => SetProperty(ref dataTable, value, () => GetPropertyName(() => DataTable), new { DataTable });
        }

        public IList<ColumnToFieldMap> ColumnToFieldMaps
        {
            get => columnToFieldMaps;
            set => SetProperty(ref columnToFieldMaps, value, () => GetPropertyName(() => ColumnToFieldMaps), new { ColumnToFieldMaps });
        }

        public Page1ContentControlTemplateType ContentControlTemplateType
        {
            get => contentControlTemplateType;
            set => SetProperty(ref contentControlTemplateType, value, () => GetPropertyName(() => ContentControlTemplateType), new { ContentControlTemplateType });
        }

        public string LoadingMessage
        {
            get => loadingMessage;
            set => SetProperty(ref loadingMessage, value, () => GetPropertyName(() => LoadingMessage), new { LoadingMessage });
        }

        /// <summary>
        /// Defaults to false and becomes true only when some caller assigns it.
        /// </summary>
        public bool ShowNext
        {
            get => showNext;
            set => SetProperty(ref showNext, value, () => GetPropertyName(() => ShowNext), new { ShowNext });
        }

        public bool IsUiEnabled
        {
            get => isUiEnabled;
            set => SetProperty(ref isUiEnabled, value, () => GetPropertyName(() => IsUiEnabled), new { IsUiEnabled });
        }
    }
}
