/*
 * Describes one CSV source plugin type: its id, name, version and optional settings are read once
 * from the type, and CreateCsvSourcePlugin later builds instances from it. When the type exposes
 * settings, the constructor writes them at once through a PluginSettingsWriter keyed by this info
 * and commits the unit of work, so construction has a storage side effect. Each plugin created
 * later gets those settings restored into it.
 */
namespace PortfolioManager.ImportTransaction.Core.Plugin
{
   using System;
   using ObjectSetting;

   public class CsvSourcePluginInfo
   {
      private readonly string id;
      private readonly string name;
      private readonly string version;
      private readonly OptionalValue<IObjectSettings> settings;
      private readonly Type pluginType;

      /// <summary>
      /// Reads the id, name and version from three static properties of the plugin type, each by its name.
      /// </summary>
      public CsvSourcePluginInfo(LazyDataContext session, Type pluginType)
      {
         this.pluginType = pluginType;
         id = StaticPropertyReader.ReadId(pluginType);
         name = StaticPropertyReader.ReadName(pluginType);
         version = StaticPropertyReader.ReadVersion(pluginType);
         settings = StaticPropertyReader.GetObjectSettings(pluginType);

         if (Settings.HasValue())
         {
            // The key is built from this, so id, name and version must already be assigned above.
            var pluginKey = new CsvSourcePluginKey(this);
            var settingsWriter = new PluginSettingsWriter(session.GetSessionProvider(), pluginKey, false);
            settingsWriter.WriteSettings(Settings.Value.Settings);
            settingsWriter.GetUnitOfWork().CommitChanges();
         }
      }

      public string ID => id;

      public string Name => name;

      public string Version => version;

      public OptionalValue<IObjectSettings> Settings => settings;

      public Type PluginType => pluginType;

      public ICsvSourcePlugin CreateCsvSourcePlugin()
      {
         // Activator.CreateInstance needs a public parameterless constructor on PluginType, and
         // the cast throws InvalidCastException if the type does not implement ICsvSourcePlugin.
         var plugin = (ICsvSourcePlugin)Activator.CreateInstance(PluginType);

         if (Settings.HasValue())
         {
            Settings.Value.RestoreSettings(plugin);
         }

         return plugin;
      }
   }
}
