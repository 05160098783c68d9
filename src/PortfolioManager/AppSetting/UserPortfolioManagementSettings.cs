/*
 * Stores the user's portfolio-management choices, namely how closing trades are matched and
 * whether a tax-deferred component lowers cost base, as a bindable object that is serialised to
 * XML and copied through the shared mapper.
 */
using System;
using System.Xml.Serialization;
using AutoMapper;
using PortfolioManager.Core;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.AppSetting
{
    [Serializable]
    public class UserPortfolioManagementSettings : SimpleBindableObject, IReadOnlyUserPortfolioManagementSettings
    {

        private CloseTradeAssignmentStrategyType _closeTradeAssignmentStrategyType;
        private bool _taxDeferredComponentReducesCostBase;

        /// <summary>
        /// These defaults also apply during deserialisation, because XmlSerializer runs the
        /// parameterless constructor before assigning the elements it finds, so a file missing
        /// either element keeps NewestFirst and true.
        /// </summary>
        public UserPortfolioManagementSettings()
        {
            _closeTradeAssignmentStrategyType = CloseTradeAssignmentStrategyType.NewestFirst;

            _taxDeferredComponentReducesCostBase = true;

        }

        /// <summary>
        /// Maps this object onto a new instance of the same type using the mapper from
        /// MapperProvider, so callers can edit the copy without changing this one.
        /// </summary>
        public UserPortfolioManagementSettings Copy()
        {
            return MapperProvider.GetMapper().Map<UserPortfolioManagementSettings, UserPortfolioManagementSettings>(this);
        }

        [XmlElement("CloseTradeAssignmentStrategyType")]
        public CloseTradeAssignmentStrategyType CloseTradeAssignmentStrategyType
        {
            get { return _closeTradeAssignmentStrategyType; }
            set
            {

                SetProperty(ref _closeTradeAssignmentStrategyType, value, () => this.GetPropertyName(() => CloseTradeAssignmentStrategyType), new { CloseTradeAssignmentStrategyType });
            }
        }

        [XmlElement("TaxDeferredComponentReducesCostBase")]
        public bool TaxDeferredComponentReducesCostBase
        {
            get { return _taxDeferredComponentReducesCostBase; }
            set
            {

                SetProperty(ref _taxDeferredComponentReducesCostBase, value, () => this.GetPropertyName(() => TaxDeferredComponentReducesCostBase), new { TaxDeferredComponentReducesCostBase });
            }
        }


    }
}
