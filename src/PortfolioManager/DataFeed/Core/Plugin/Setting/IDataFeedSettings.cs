/*
 * Settings of one data feed: CommonSettings, a PluginSettingsType beside a simple and a custom
 * plugin settings property, and RestoreSettings, which takes a DataFeedBase.
 */
using PortfolioManager.DataFeed.Core.Plugin.Setting.Common;
using PortfolioManager.ObjectSetting;
using System.ComponentModel;

namespace PortfolioManager.DataFeed.Core.Plugin.Setting {
	public interface IDataFeedSettings : IEditableObject {
		CommonSettings CommonSettings {
			get;
		}

		CustomizationKind PluginSettingsType {
			get;
		}

		IObjectSettings SimplePluginSettings {
			get;
		}

		ICustomPluginSettings CustomPluginSettings {
			get;
		}

		void RestoreSettings(DataFeedBase dataFeed);
	}
}
