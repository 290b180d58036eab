/*
 * Describes an export connector that can be assigned: its name, description, library file name,
 * connector type, the setting and mapping templates it offers, and whether mappings may be added
 * at design time. The name, description and library-name setters pass values through
 * FpLib.ValidateString with the limits below, and the setters of serialized members raise
 * PropertyChanged. FpExportConnectorAssignment holds one of these through its
 * ExportConnectorRegistration member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public sealed class FpExportConnectorRegistration : FpBase, IFpExportConnectorRegistration, INotifyPropertyChanged
    {
        private string _connectorName = "";
        private string _description = "";
        private string _dllName = "";
        private ConnectorType _connectorType;
        private bool _canAddMappingsAtDesignTime;
        /// <summary>
        /// The template lists start empty, and their setters replace them with the given list
        /// without copying it.
        /// </summary>
        private IList<IFpSettingTemplate> _connectorSettings = new List<IFpSettingTemplate>();
        private IList<IFpMappingTemplate> _connectorMappings = new List<IFpMappingTemplate>();
        private Guid _connectorGuid;

        public const int CONNECTOR_NAME_MAX_LENGTH = 50;
        public const int DESCRIPTION_MAX_LENGTH = 100;
        public const int DLL_NAME_MAX_LENGTH = 50;

        /// <summary>
        /// Event fired on property change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /***********************************************/
        public FpExportConnectorRegistration() : base()
        {
        }

        /// <summary>
        /// The backing fields are written directly rather than through the setters, so these four
        /// values skip FpLib.ValidateString and raise no PropertyChanged. The template lists stay
        /// empty and CanAddMappingsAtDesignTime stays false.
        /// </summary>
        public FpExportConnectorRegistration(string connectorName, string description, string dllName, ConnectorType connectorType)
            : base()
        {
            _connectorName = connectorName;
            _description = description;
            _dllName = dllName;
            _connectorType = connectorType;
        }


        /***********************************************/
        public Guid ConnectorGuid
        {
            // ConnectorGuid has no DataMember attribute, so the data contract serializer leaves it
            // out, and its setter raises no PropertyChanged.
            get => _connectorGuid;
            set => _connectorGuid = value;
        }

        [DataMember]
        public string ConnectorName
        {
            get => _connectorName;
            set
            {
                _connectorName = FpLib.ValidateString(value, 0, CONNECTOR_NAME_MAX_LENGTH, false, nameof(ConnectorName));
                OnPropertyChanged(nameof(ConnectorName));
            }
        }

        /// <summary>
        /// The MaxLength accessors are marked IgnoreDataMember so the limits are not serialized;
        /// they just return the constants the setters use.
        /// </summary>
        [IgnoreDataMember]
        public int ConnectorNameMaxLength => CONNECTOR_NAME_MAX_LENGTH;

        [DataMember]
        public string Description
        {
            get => _description;
            set
            {
                _description = FpLib.ValidateString(value, 0, DESCRIPTION_MAX_LENGTH, false, nameof(Description));
                OnPropertyChanged(nameof(Description));
            }
        }

        [IgnoreDataMember]
        public int DescriptionMaxLength => DESCRIPTION_MAX_LENGTH;

        [DataMember]
        public string DllName
        {
            get => _dllName;
            set
            {
                _dllName = FpLib.ValidateString(value, 0, DLL_NAME_MAX_LENGTH, false, nameof(DllName));
                OnPropertyChanged(nameof(DllName));
            }
        }

        [IgnoreDataMember]
        public int DllNameMaxLength => DLL_NAME_MAX_LENGTH;

        [DataMember]
        public ConnectorType ConnectorType
        {
            get => _connectorType;
            set
            {
                _connectorType = value;
                OnPropertyChanged(nameof(ConnectorType));
            }
        }

        [DataMember]
        public IList<IFpSettingTemplate> ConnectorSettings
        {
            get => _connectorSettings;
            set
            {
                _connectorSettings = value;
                OnPropertyChanged(nameof(ConnectorSettings));
            }
        }

        [DataMember]
        public IList<IFpMappingTemplate> ConnectorMappings
        {
            get => _connectorMappings;
            set
            {
                _connectorMappings = value;
                OnPropertyChanged(nameof(ConnectorMappings));
            }
        }

        [DataMember]
        public bool CanAddMappingsAtDesignTime
        {
            get => _canAddMappingsAtDesignTime;
            set
            {
                _canAddMappingsAtDesignTime = value;
                OnPropertyChanged(nameof(CanAddMappingsAtDesignTime));
            }
        }

        #region propchanged
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe racing this call cannot leave
        /// a null to invoke.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
