namespace Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NonEndorsableDriverNotSeenFPN", Namespace="http://schemas.datacontract.org/2004/07/WCFPentip.PrivenoPentipWS.Model")]
    [System.SerializableAttribute()]
    public partial class NonEndorsableDriverNotSeenFPN : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField = null;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DisabilityBadgeNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ForcePNCCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IssuedInLocalAuthorityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> IssuingDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IssuingForceUnitField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IssuingOfficerCollarNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceBuildNumField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceCountryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceCountyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> OffenceDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceFeatureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceLocalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffencePostcodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffencePremisesNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceStreetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceSubPremisesNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenceTownField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal PenaltyAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrimaryColourField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecondaryColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TicketNotesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TicketNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VRMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VehicleMakeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VehicleModelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal VictimSurchargeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisabilityBadgeNumber {
            get {
                return this.DisabilityBadgeNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.DisabilityBadgeNumberField, value) != true)) {
                    this.DisabilityBadgeNumberField = value;
                    this.RaisePropertyChanged("DisabilityBadgeNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ForcePNCCode {
            get {
                return this.ForcePNCCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ForcePNCCodeField, value) != true)) {
                    this.ForcePNCCodeField = value;
                    this.RaisePropertyChanged("ForcePNCCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IssuedInLocalAuthority {
            get {
                return this.IssuedInLocalAuthorityField;
            }
            set {
                if ((object.ReferenceEquals(this.IssuedInLocalAuthorityField, value) != true)) {
                    this.IssuedInLocalAuthorityField = value;
                    this.RaisePropertyChanged("IssuedInLocalAuthority");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> IssuingDateTime {
            get {
                return this.IssuingDateTimeField;
            }
            set {
                if ((this.IssuingDateTimeField.Equals(value) != true)) {
                    this.IssuingDateTimeField = value;
                    this.RaisePropertyChanged("IssuingDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IssuingForceUnit {
            get {
                return this.IssuingForceUnitField;
            }
            set {
                if ((object.ReferenceEquals(this.IssuingForceUnitField, value) != true)) {
                    this.IssuingForceUnitField = value;
                    this.RaisePropertyChanged("IssuingForceUnit");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IssuingOfficerCollarNumber {
            get {
                return this.IssuingOfficerCollarNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.IssuingOfficerCollarNumberField, value) != true)) {
                    this.IssuingOfficerCollarNumberField = value;
                    this.RaisePropertyChanged("IssuingOfficerCollarNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceBuildNum {
            get {
                return this.OffenceBuildNumField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceBuildNumField, value) != true)) {
                    this.OffenceBuildNumField = value;
                    this.RaisePropertyChanged("OffenceBuildNum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceCode {
            get {
                return this.OffenceCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceCodeField, value) != true)) {
                    this.OffenceCodeField = value;
                    this.RaisePropertyChanged("OffenceCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceCountry {
            get {
                return this.OffenceCountryField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceCountryField, value) != true)) {
                    this.OffenceCountryField = value;
                    this.RaisePropertyChanged("OffenceCountry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceCounty {
            get {
                return this.OffenceCountyField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceCountyField, value) != true)) {
                    this.OffenceCountyField = value;
                    this.RaisePropertyChanged("OffenceCounty");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> OffenceDateTime {
            get {
                return this.OffenceDateTimeField;
            }
            set {
                if ((this.OffenceDateTimeField.Equals(value) != true)) {
                    this.OffenceDateTimeField = value;
                    this.RaisePropertyChanged("OffenceDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceFeature {
            get {
                return this.OffenceFeatureField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceFeatureField, value) != true)) {
                    this.OffenceFeatureField = value;
                    this.RaisePropertyChanged("OffenceFeature");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceLocality {
            get {
                return this.OffenceLocalityField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceLocalityField, value) != true)) {
                    this.OffenceLocalityField = value;
                    this.RaisePropertyChanged("OffenceLocality");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffencePostcode {
            get {
                return this.OffencePostcodeField;
            }
            set {
                if ((object.ReferenceEquals(this.OffencePostcodeField, value) != true)) {
                    this.OffencePostcodeField = value;
                    this.RaisePropertyChanged("OffencePostcode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffencePremisesName {
            get {
                return this.OffencePremisesNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OffencePremisesNameField, value) != true)) {
                    this.OffencePremisesNameField = value;
                    this.RaisePropertyChanged("OffencePremisesName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceStreet {
            get {
                return this.OffenceStreetField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceStreetField, value) != true)) {
                    this.OffenceStreetField = value;
                    this.RaisePropertyChanged("OffenceStreet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceSubPremisesName {
            get {
                return this.OffenceSubPremisesNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceSubPremisesNameField, value) != true)) {
                    this.OffenceSubPremisesNameField = value;
                    this.RaisePropertyChanged("OffenceSubPremisesName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenceTown {
            get {
                return this.OffenceTownField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenceTownField, value) != true)) {
                    this.OffenceTownField = value;
                    this.RaisePropertyChanged("OffenceTown");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PenaltyAmount {
            get {
                return this.PenaltyAmountField;
            }
            set {
                if ((this.PenaltyAmountField.Equals(value) != true)) {
                    this.PenaltyAmountField = value;
                    this.RaisePropertyChanged("PenaltyAmount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrimaryColour {
            get {
                return this.PrimaryColourField;
            }
            set {
                if ((object.ReferenceEquals(this.PrimaryColourField, value) != true)) {
                    this.PrimaryColourField = value;
                    this.RaisePropertyChanged("PrimaryColour");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecondaryColor {
            get {
                return this.SecondaryColorField;
            }
            set {
                if ((object.ReferenceEquals(this.SecondaryColorField, value) != true)) {
                    this.SecondaryColorField = value;
                    this.RaisePropertyChanged("SecondaryColor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TicketNotes {
            get {
                return this.TicketNotesField;
            }
            set {
                if ((object.ReferenceEquals(this.TicketNotesField, value) != true)) {
                    this.TicketNotesField = value;
                    this.RaisePropertyChanged("TicketNotes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TicketNumber {
            get {
                return this.TicketNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.TicketNumberField, value) != true)) {
                    this.TicketNumberField = value;
                    this.RaisePropertyChanged("TicketNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VRM {
            get {
                return this.VRMField;
            }
            set {
                if ((object.ReferenceEquals(this.VRMField, value) != true)) {
                    this.VRMField = value;
                    this.RaisePropertyChanged("VRM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VehicleMake {
            get {
                return this.VehicleMakeField;
            }
            set {
                if ((object.ReferenceEquals(this.VehicleMakeField, value) != true)) {
                    this.VehicleMakeField = value;
                    this.RaisePropertyChanged("VehicleMake");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VehicleModel {
            get {
                return this.VehicleModelField;
            }
            set {
                if ((object.ReferenceEquals(this.VehicleModelField, value) != true)) {
                    this.VehicleModelField = value;
                    this.RaisePropertyChanged("VehicleModel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal VictimSurcharge {
            get {
                return this.VictimSurchargeField;
            }
            set {
                if ((this.VictimSurchargeField.Equals(value) != true)) {
                    this.VictimSurchargeField = value;
                    this.RaisePropertyChanged("VictimSurcharge");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
