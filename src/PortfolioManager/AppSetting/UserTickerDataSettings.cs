/*
 * Keeps the quote limits and storage location used for ticker data as a bindable, XML-serialised
 * settings object. The directory path is stored unexpanded, with its environment-variable token
 * intact, and GetExpandedTickerDataDirectoryPath resolves it against the current environment
 * whenever a real path is needed.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using AutoMapper;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.AppSetting
{
    [Serializable]
    public class UserTickerDataSettings : SimpleBindableObject, IReadOnlyUserTickerDataSettings
    {
        private double _maxQuotesPercentThreshold;
        private int _maxRealtimeQuotes;
        private int _maxEndOfDayQuotes;
        private int _maxTickQuotes;
        private string _rawTickerDataDirectoryPath;

        /// <summary>
        /// Because XmlSerializer constructs through this constructor first, these defaults survive
        /// deserialisation for any element the file lacks.
        /// </summary>
        public UserTickerDataSettings()
        {
            _maxQuotesPercentThreshold = 1.5;
            _maxEndOfDayQuotes = 1000;
            _maxRealtimeQuotes = 1000;
            _maxTickQuotes = 1000;
            // On Windows this gives %USERPROFILE%\Documents\ followed by the fixed subfolder, and
            // the token stays literal, so the saved value does not name any one user's profile
            // folder.
            _rawTickerDataDirectoryPath = Path.Combine("%USERPROFILE%", "Documents", @"QuasaZo\TickerDatabases");

        }

        public UserTickerDataSettings Copy()
        {
            return MapperProvider.GetMapper().Map<UserTickerDataSettings, UserTickerDataSettings>(this);
        }

        [XmlElement("MaxQuotesPercentThreshold")]
        public double MaxQuotesPercentThreshold
        {
            get { return _maxQuotesPercentThreshold; }
            set
            {

                SetProperty(ref _maxQuotesPercentThreshold, value, () => this.GetPropertyName(() => MaxQuotesPercentThreshold), new { MaxQuotesPercentThreshold });
            }
        }


        [XmlElement("MaxRealtimeQuotes")]
        public int MaxRealtimeQuotes
        {
            get { return _maxRealtimeQuotes; }
            set
            {

                SetProperty(ref _maxRealtimeQuotes, value, () => this.GetPropertyName(() => MaxRealtimeQuotes), new { MaxRealtimeQuotes });
            }
        }

        [XmlElement("MaxEndOfDayQuotes")]
        public int MaxEndOfDayQuotes
        {
            get { return _maxEndOfDayQuotes; }
            set
            {
                SetProperty(ref _maxEndOfDayQuotes, value, () => this.GetPropertyName(() => MaxEndOfDayQuotes), new { MaxEndOfDayQuotes });
            }
        }

        [XmlElement("MaxTickQuotes")]
        public int MaxTickQuotes
        {
            get { return _maxTickQuotes; }
            set
            {
                SetProperty(ref _maxTickQuotes, value, () => this.GetPropertyName(() => MaxTickQuotes), new { MaxTickQuotes });
            }
        }

        [XmlElement("RawTickerDataDirectoryPath")]
        public string RawTickerDataDirectoryPath
        {
            get { return _rawTickerDataDirectoryPath; }
            set
            {
                SetProperty(ref _rawTickerDataDirectoryPath, value, () => this.GetPropertyName(() => RawTickerDataDirectoryPath), new { RawTickerDataDirectoryPath });
            }
        }

        /// <summary>
        /// Expansion runs on every call, so a newly set raw path takes effect at once. Unknown
        /// %NAME% tokens are left as written, and a null raw path makes ExpandEnvironmentVariables
        /// throw ArgumentNullException.
        /// </summary>
        public string GetExpandedTickerDataDirectoryPath()
        {
            return Environment.ExpandEnvironmentVariables(RawTickerDataDirectoryPath);
        }
    }
}
