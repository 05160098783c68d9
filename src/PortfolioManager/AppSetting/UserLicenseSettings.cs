/*
 * Holds the user's licence-reminder date as a bindable, XML-serialised settings object that can be
 * duplicated through the shared mapper.
 */
using System;
using System.Xml.Serialization;
using AutoMapper;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.AppSetting
{
    [Serializable]
    public class UserLicenseSettings : SimpleBindableObject, IReadOnlyUserLicenseSettings
    {
        private DateTime? _maintenancePeriodExpiryReminderDate;

        public UserLicenseSettings Copy()
        {
            return MapperProvider.GetMapper().Map<UserLicenseSettings, UserLicenseSettings>(this);
        }

        /// <summary>
        /// IsNullable makes a null date serialise as an element marked xsi:nil instead of being
        /// left out of the XML.
        /// </summary>
        [XmlElement("MaintenancePeriodExpiryReminderDate", IsNullable = true)]
        public DateTime? MaintenancePeriodExpiryReminderDate
        {
            get { return _maintenancePeriodExpiryReminderDate; }
            set
            {

                // The anonymous object is built before SetProperty runs, so it holds the value the
                // property had before this assignment.
                SetProperty(ref _maintenancePeriodExpiryReminderDate, value, () => this.GetPropertyName(() => MaintenancePeriodExpiryReminderDate), new { MaintenancePeriodExpiryReminderDate });
            }

        }

    }

}
