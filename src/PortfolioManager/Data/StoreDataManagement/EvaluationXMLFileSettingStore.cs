using System;

namespace PortfolioManager.Data.StoreDataManagement
{
    /// <summary>
    /// Stores the trial terms in an XML file.
    /// </summary>
    public sealed class EvaluationXMLFileSettingStore
    {
        public TrialSettings Load(string filePath)
        {
            return XmlStorage.LoadXml<TrialSettings>(filePath);
        }

        public void Save(TrialSettings settings, string filePath)
        {
            XmlStorage.SaveXml(filePath, settings);
        }
    }

    /// <summary>
    /// Stored data could not be read or written.
    /// </summary>
    public sealed class DataPersistenceException : Exception
    {
        public DataPersistenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
