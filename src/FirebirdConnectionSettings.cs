/// <summary>
/// Builds the connection string once per process; later changes to the database path in settings
/// are not picked up.
/// </summary>
public static class FirebirdConnectionSettings
{
  private static readonly string connectionString;

  /// <summary>
  /// Reads AppSettingsStore during static initialization, so settings must be loaded before the
  /// first call to GetConnectionString.
  /// </summary>
  static FirebirdConnectionSettings() {
    // Embedded server type runs the engine in-process with an empty password; dialect 3 is set
    // explicitly.
    var connectionStringBuilder = new FirebirdSql.Data.FirebirdClient.FbConnectionStringBuilder()
                                 {DataSource = StringResolver.GetString(-997508890),
                                  UserID = StringResolver.GetString(-997508906),
                                  Password = string.Empty,
                                  Database = AppSettingsStore.Instance.DeveloperGeneralSettings.GetExpandedRawDatabaseFilePath(),
                                  ServerType = FirebirdSql.Data.FirebirdClient.FbServerType.Embedded,
                                  Dialect = 3};
    // The client library must match the process bitness, so the path differs in one segment
    // between 64-bit and 32-bit processes.
    if (System.Environment.Is64BitProcess)
      connectionStringBuilder.ClientLibrary = System.IO.Path.Combine(StringResolver.GetString(-997478917), StringResolver.GetString(-997508923), StringResolver.GetString(-997508937), StringResolver.GetString(-997508946));
    else
      connectionStringBuilder.ClientLibrary = System.IO.Path.Combine(StringResolver.GetString(-997478917), StringResolver.GetString(-997508923), StringResolver.GetString(-997508973), StringResolver.GetString(-997508946));

    connectionString = connectionStringBuilder.ToString();
  }

  public static string GetConnectionString() {return connectionString;}
}
