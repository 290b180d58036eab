/*
 * Describes one export connector assigned to a form definition: its identifiers, target sub-form
 * path, export and connector names, a title, a run interval in minutes, an active flag, and its
 * settings, field mappings and connector registration. Every setter stores the value and raises
 * PropertyChanged with the property's name. Only Title is passed through FpLib.ValidateString,
 * with TITLE_MAX_LENGTH as the upper bound. The Settings and Mappings lists start empty, and
 * members marked IsRequired = false may be absent from serialized data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// The KnownType entries let the data contract serializer resolve the concrete classes behind
    /// the interface-typed Settings, Mappings and ExportConnectorRegistration members.
    /// </summary>
    [DataContract]
    [Serializable]
    [KnownType(typeof(FpSetting))]
    [KnownType(typeof(FpMapping))]
    [KnownType(typeof(FpExportConnectorRegistration))]
    public sealed class FpExportConnectorAssignment : FpBase, IFpExportConnectorAssignment, INotifyPropertyChanged
    {
        public const int TITLE_MAX_LENGTH = 50;

        private decimal _assignmentId;
        private decimal _formDefId;
        private string _subFormPath;
        private string _exportName;
        private string _connectorName;
        private string _title;
        private int _timeIntervalMins;
        private bool _active;
        /// <summary>
        /// Both lists start empty, so a new instance can be added to without a null check; the
        /// setters still accept any list, null included.
        /// </summary>
        private List<IFpSetting> _settings = new List<IFpSetting>();
        private List<IFpMapping> _mappings = new List<IFpMapping>();
        private IFpExportConnectorRegistration _exportConnectorRegistration;

        /// <summary>
        /// Event fired on property change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /***********************************************/
        public FpExportConnectorAssignment() : base()
        {
        }

        /// <summary>
        /// The six values go through their setters, so Title gets its length check. SubFormPath,
        /// ExportName and ExportConnectorRegistration stay null and the lists stay empty. No
        /// handler can be attached during construction, so these change events go unheard.
        /// </summary>
        public FpExportConnectorAssignment(decimal assignmentId, decimal formDefId, string connectorName, string title, int timeIntervalMins, bool active)
            : base()
        {
            AssignmentId = assignmentId;
            FormDefId = formDefId;
            ConnectorName = connectorName;
            Title = title;
            TimeIntervalMins = timeIntervalMins;
            Active = active;
        }


        /***********************************************/
        [DataMember]
        public decimal AssignmentId
        {
            get => _assignmentId;
            set
            {
                _assignmentId = value;
                OnPropertyChanged(nameof(AssignmentId));
            }
        }

        [DataMember]
        public decimal FormDefId
        {
            get => _formDefId;
            set
            {
                _formDefId = value;
                OnPropertyChanged(nameof(FormDefId));
            }
        }

        [DataMember]
        public string SubFormPath
        {
            get => _subFormPath;
            set
            {
                _subFormPath = value;
                OnPropertyChanged(nameof(SubFormPath));
            }
        }

        [DataMember]
        public string ExportName
        {
            get => _exportName;
            set
            {
                _exportName = value;
                OnPropertyChanged(nameof(ExportName));
            }
        }

        [DataMember]
        public string ConnectorName
        {
            get => _connectorName;
            set
            {
                _connectorName = value;
                OnPropertyChanged(nameof(ConnectorName));
            }
        }

        [DataMember]
        public string Title
        {
            get => _title;
            set
            {
                _title = FpLib.ValidateString(value, 0, TITLE_MAX_LENGTH, false, nameof(Title));
                OnPropertyChanged(nameof(Title));
            }
        }

        [DataMember]
        public int TimeIntervalMins
        {
            get => _timeIntervalMins;
            set
            {
                // There is no range check, so zero or negative minutes are stored as given.
                _timeIntervalMins = value;
                OnPropertyChanged(nameof(TimeIntervalMins));
            }
        }

        [DataMember]
        public bool Active
        {
            get => _active;
            set
            {
                _active = value;
                OnPropertyChanged(nameof(Active));
            }
        }

        /// <summary>
        /// With IsRequired = false, data that lacks Settings, Mappings or
        /// ExportConnectorRegistration still deserializes; the member then keeps whatever the
        /// object already holds instead of failing the read.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<IFpSetting> Settings
        {
            get => _settings;
            set
            {
                _settings = value;
                OnPropertyChanged(nameof(Settings));
            }
        }

        [DataMember(IsRequired = false)]
        public List<IFpMapping> Mappings
        {
            get => _mappings;
            set
            {
                _mappings = value;
                OnPropertyChanged(nameof(Mappings));
            }
        }

        [DataMember(IsRequired = false)]
        public IFpExportConnectorRegistration ExportConnectorRegistration
        {
            get => _exportConnectorRegistration;
            set
            {
                _exportConnectorRegistration = value;
                OnPropertyChanged(nameof(ExportConnectorRegistration));
            }
        }

        #region propchanged
        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the check and
        /// the call cannot leave a null to invoke.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
