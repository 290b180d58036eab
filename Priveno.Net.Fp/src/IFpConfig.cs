namespace Priveno.Net.Fp
{
    using System.Collections.Generic;

    /// <summary>
    /// Configuration contract for an app: which data, field and form definitions, settings and
    /// reason lists apply, and the period for which they are valid.
    /// </summary>
    public interface IFpConfig
    {
        /// <summary>
        /// Data version for config defs.
        /// </summary>
        decimal ConfigDataVersion { get; set; }

        /// <summary>
        /// 'From' date time stamp for config defs.
        /// </summary>
        IFpDateTime ConfigDateTime { get; set; }

        /// <summary>
        /// 'From' date time stamp for config defs.
        /// </summary>
        IFpDateTime ConfigValidFrom { get; set; }

        /// <summary>
        /// 'To' date time stamp for config defs.
        /// </summary>
        IFpDateTime ConfigValidTo { get; set; }

        /// <summary>
        /// Distinguishes divergent data sets by region.
        /// </summary>
        string ConfigType { get; set; }

        /// <summary>
        /// Description for config defs.
        /// </summary>
        string ConfigDataDescription { get; set; }

        /// <summary>
        /// Defines the server DB app name for the user.
        /// </summary>
        string ServerName { get; set; }

        /// <summary>
        /// Defines the server DB database for the user.
        /// </summary>
        string DatabaseName { get; set; }

        /// <summary>
        /// Defines the organisation's web site URL for the syncronisation service.
        /// </summary>
        string SystemName { get; set; }

        /// <summary>
        /// Defines the organisation's id for the syncronisation service.
        /// </summary>
        int SystemId { get; set; }

        /// <summary>
        /// Defines list of all <see cref="FpDataDef"/>s, which don't include <see cref="FpSetting"/>-based list of <see cref="DataDef"/>s associated with a config.
        /// </summary>
        List<IFpDataDef> DataDefs { get; set; }

        /// <summary>
        /// Defined the list of all <see cref="FpCategory"/>s.
        /// </summary>
        List<IFpCategory> FormCategories { get; set; }

        /// <summary>
        /// Defines the list of all <see cref="FpFormDef"/>s, which are searched for the ones associated with a config using the <see cref="FormDefAssignment"/>-based list of <see cref="FormDef"/>s.
        /// </summary>
        List<IFpFormDef> FormDefs { get; set; }

        /// <summary>
        /// Includes <see cref="FpSetting"/>-based list of <see cref="FormDef"/>s associated with a config, including <see cref="FpFieldDef"/>s, <see cref="FpPrintDef"/>s and <see cref="FpConnectorAssignment"/>s to roles, export and search connectors.
        /// </summary>
        List<IFpSetting> AppSettings { get; set; }

        /// <summary>
        /// Custom form logo as BASE64 string.
        /// </summary>
        string LogoBase64 { get; set; }

        /// <summary>
        /// Defines list of reasons, which are used to describe why a form's state has been changed from 'Completed/Submitted' state to 'Return for review' state.
        /// </summary>
        List<IFpListItem> RejectReasons { get; set; }

        /// <summary>
        /// Defines list of reasons, which are used to describe why a form's state has been changed from 'Started' state to 'Abandoned' state.
        /// </summary>
        List<IFpListItem> AbandonReasons { get; set; }

        /// <summary>
        /// Defines list of states, which are used to describe user's availability state.
        /// </summary>
        List<IFpListItem> UserAvailabilityStates { get; set; }

        /// <summary>
        /// Contains flag to indicate wether user availability is enabled or not.
        /// </summary>
        bool IsUserAvailabilityFeatureOn { get; set; }

        /// <summary>
        /// Empties the configuration's data; callers reload definitions afterwards rather than
        /// relying on any list still being populated.
        /// </summary>
        void ClearData();

        /// <summary>
        /// Adds any settings the app requires that are absent from AppSettings; the returned int is
        /// a count, so zero means nothing was added.
        /// </summary>
        int AddRequiredAppSettings();
    }
}
