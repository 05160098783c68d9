/*
 * Describes one data feed plugin type and can build live instances of it. The constructor reads
 * the identity, version, author, feed kind, data kind and execution mode from the type through
 * PluginReflection. It stores them in read-only fields, so the getters never repeat the
 * reflection. CreateDataFeed then instantiates the stored type and hands the new object to a
 * settings source, which copies its saved values onto it.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using System;

namespace PortfolioManager.DataFeed.Core.Plugin
{
  public class DataFeedPluginInfo
  {
    private readonly string id;
    private readonly string name;
    private readonly string version;
    private readonly string author;
    private readonly ExecutionMode dataFeedPluginType;
    private readonly DataFeedDataType dataFeedDataType;
    private readonly ExactDataFeedType exactDataFeedType;
    private readonly Type type;

    /// <summary>
    /// All metadata is read once here, and the instance stays immutable afterwards.
    /// </summary>
    public DataFeedPluginInfo(Type type)
    {
      this.type = type;
      this.id = PluginReflection.ReadId(type);
      this.name = PluginReflection.ReadName(type);
      this.version = PluginReflection.ReadVersion(type);
      this.author = PluginReflection.ReadAuthor(type);
      this.exactDataFeedType = PluginReflection.ReadFeedType(type);
      this.dataFeedDataType = PluginReflection.ReadDataType(type);
      this.dataFeedPluginType = PluginReflection.ReadPluginType(type);
    }

    public string ID
    {
      get
      {
        return this.id;
      }
    }

    public string Name
    {
      get
      {
        return this.name;
      }
    }

    public string Version
    {
      get
      {
        return this.version;
      }
    }

    public string Author
    {
      get
      {
        return this.author;
      }
    }

    public ExecutionMode DataFeedPluginType
    {
      get
      {
        return this.dataFeedPluginType;
      }
    }

    public DataFeedDataType DataFeedDataType
    {
      get
      {
        return this.dataFeedDataType;
      }
    }

    public ExactDataFeedType ExactDataFeedType
    {
      get
      {
        return this.exactDataFeedType;
      }
    }

    public Type Type
    {
      get
      {
        return this.type;
      }
    }

    public T CreateDataFeed<T>(IDataFeedSettings dataFeedSettings)
      where T : DataFeedBase
    {
      // Activator.CreateInstance needs a public parameterless constructor on the stored type. The
      // cast throws InvalidCastException when that type does not derive from T.
      var dataFeed = (T)Activator.CreateInstance(this.Type);
      // Settings are applied after construction, so saved values replace whatever the constructor
      // set; a null dataFeedSettings throws NullReferenceException here.
      dataFeedSettings.RestoreSettings(dataFeed);
      return dataFeed;
    }
  }
}
