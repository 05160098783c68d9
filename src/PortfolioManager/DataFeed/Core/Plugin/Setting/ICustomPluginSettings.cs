/*
 * Plugin settings held as a string, with default settings, a dialog and IEditableObject edit
 * transactions.
 */
using System.ComponentModel;

namespace PortfolioManager.DataFeed.Core.Plugin.Setting {
	public interface ICustomPluginSettings : IEditableObject {
		string DefaultSettings {
			get;
		}

		string Settings {
			get;
			set;
		}

		void ShowDialog();
	}
}
