using System;
using System.Globalization;
using System.Resources;

namespace PortfolioManager.Util.FileLinker
{
    /// <summary>
    /// The texts of the language file, by key. The language file is not in the first commit, so
    /// every lookup throws MissingManifestResourceException.
    /// </summary>
    public sealed class LanguageFileLink
    {
        public enum LanguageKey
        {
            CurrencyUnit
        }

        private static ResourceManager resourceManager;

        internal static object GetValue(Enum key)
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("PortfolioManager.Util.FileLinker.LanguageFile", typeof(LanguageFileLink).Assembly);
            }

            return resourceManager.GetObject(key.ToString(), CultureInfo.CurrentUICulture);
        }
    }

    /// <summary>
    /// Reads a value of the linked file by its key.
    /// </summary>
    public sealed class FileLinker
    {
        public TValue Get<TLink, TValue>(Enum key)
        {
            return (TValue)LanguageFileLink.GetValue(key);
        }
    }
}
