namespace Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Hort1Response", Namespace="http://schemas.datacontract.org/2004/07/WCFPentip.PrivenoPentipWS.Model")]
    [System.SerializableAttribute()]
    public partial class Hort1Response : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CRASHHORTURNField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CRASHURNField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FailedDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] FailedDataElementField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FailureReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime TicketCreationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TicketNumberField;
        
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
        public string CRASHHORTURN {
            get {
                return this.CRASHHORTURNField;
            }
            set {
                if ((object.ReferenceEquals(this.CRASHHORTURNField, value) != true)) {
                    this.CRASHHORTURNField = value;
                    this.RaisePropertyChanged("CRASHHORTURN");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CRASHURN {
            get {
                return this.CRASHURNField;
            }
            set {
                if ((object.ReferenceEquals(this.CRASHURNField, value) != true)) {
                    this.CRASHURNField = value;
                    this.RaisePropertyChanged("CRASHURN");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FailedData {
            get {
                return this.FailedDataField;
            }
            set {
                if ((object.ReferenceEquals(this.FailedDataField, value) != true)) {
                    this.FailedDataField = value;
                    this.RaisePropertyChanged("FailedData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] FailedDataElement {
            get {
                return this.FailedDataElementField;
            }
            set {
                if ((object.ReferenceEquals(this.FailedDataElementField, value) != true)) {
                    this.FailedDataElementField = value;
                    this.RaisePropertyChanged("FailedDataElement");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FailureReason {
            get {
                return this.FailureReasonField;
            }
            set {
                if ((object.ReferenceEquals(this.FailureReasonField, value) != true)) {
                    this.FailureReasonField = value;
                    this.RaisePropertyChanged("FailureReason");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime TicketCreation {
            get {
                return this.TicketCreationField;
            }
            set {
                if ((this.TicketCreationField.Equals(value) != true)) {
                    this.TicketCreationField = value;
                    this.RaisePropertyChanged("TicketCreation");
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VDRSCreation", Namespace="http://schemas.datacontract.org/2004/07/WCFPentip.PrivenoPentipWS.Model")]
    [System.SerializableAttribute()]
    public partial class VDRSCreation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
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
        private string OffenderBuildNumField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderCountryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderCountyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> OffenderDOBField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderDriverNumberForeignField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderDriverNumberForeignCountryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderDriverNumberUkField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderEthnicRsnNotStatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderForename1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderForename2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderForename3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderGenderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> OffenderInterationGroupRefField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderLocalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderMobileField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderNiNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderNotesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderOccupationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderOccupationSubClassField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderOfficerEthnicityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderPNCIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderPassPortCountryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderPassportNumField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderPostcodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderPremisesNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderSelfEthnicityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderStreetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderSubPremisesNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderSurnameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderTelephoneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderTitleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderTownField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OffenderVisaField;
        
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
        public string OffenderBuildNum {
            get {
                return this.OffenderBuildNumField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderBuildNumField, value) != true)) {
                    this.OffenderBuildNumField = value;
                    this.RaisePropertyChanged("OffenderBuildNum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderCountry {
            get {
                return this.OffenderCountryField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderCountryField, value) != true)) {
                    this.OffenderCountryField = value;
                    this.RaisePropertyChanged("OffenderCountry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderCounty {
            get {
                return this.OffenderCountyField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderCountyField, value) != true)) {
                    this.OffenderCountyField = value;
                    this.RaisePropertyChanged("OffenderCounty");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> OffenderDOB {
            get {
                return this.OffenderDOBField;
            }
            set {
                if ((this.OffenderDOBField.Equals(value) != true)) {
                    this.OffenderDOBField = value;
                    this.RaisePropertyChanged("OffenderDOB");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderDriverNumberForeign {
            get {
                return this.OffenderDriverNumberForeignField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderDriverNumberForeignField, value) != true)) {
                    this.OffenderDriverNumberForeignField = value;
                    this.RaisePropertyChanged("OffenderDriverNumberForeign");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderDriverNumberForeignCountry {
            get {
                return this.OffenderDriverNumberForeignCountryField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderDriverNumberForeignCountryField, value) != true)) {
                    this.OffenderDriverNumberForeignCountryField = value;
                    this.RaisePropertyChanged("OffenderDriverNumberForeignCountry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderDriverNumberUk {
            get {
                return this.OffenderDriverNumberUkField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderDriverNumberUkField, value) != true)) {
                    this.OffenderDriverNumberUkField = value;
                    this.RaisePropertyChanged("OffenderDriverNumberUk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderEmail {
            get {
                return this.OffenderEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderEmailField, value) != true)) {
                    this.OffenderEmailField = value;
                    this.RaisePropertyChanged("OffenderEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderEthnicRsnNotStated {
            get {
                return this.OffenderEthnicRsnNotStatedField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderEthnicRsnNotStatedField, value) != true)) {
                    this.OffenderEthnicRsnNotStatedField = value;
                    this.RaisePropertyChanged("OffenderEthnicRsnNotStated");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderForename1 {
            get {
                return this.OffenderForename1Field;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderForename1Field, value) != true)) {
                    this.OffenderForename1Field = value;
                    this.RaisePropertyChanged("OffenderForename1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderForename2 {
            get {
                return this.OffenderForename2Field;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderForename2Field, value) != true)) {
                    this.OffenderForename2Field = value;
                    this.RaisePropertyChanged("OffenderForename2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderForename3 {
            get {
                return this.OffenderForename3Field;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderForename3Field, value) != true)) {
                    this.OffenderForename3Field = value;
                    this.RaisePropertyChanged("OffenderForename3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderGender {
            get {
                return this.OffenderGenderField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderGenderField, value) != true)) {
                    this.OffenderGenderField = value;
                    this.RaisePropertyChanged("OffenderGender");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> OffenderInterationGroupRef {
            get {
                return this.OffenderInterationGroupRefField;
            }
            set {
                if ((this.OffenderInterationGroupRefField.Equals(value) != true)) {
                    this.OffenderInterationGroupRefField = value;
                    this.RaisePropertyChanged("OffenderInterationGroupRef");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderLocality {
            get {
                return this.OffenderLocalityField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderLocalityField, value) != true)) {
                    this.OffenderLocalityField = value;
                    this.RaisePropertyChanged("OffenderLocality");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderMobile {
            get {
                return this.OffenderMobileField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderMobileField, value) != true)) {
                    this.OffenderMobileField = value;
                    this.RaisePropertyChanged("OffenderMobile");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderNiNumber {
            get {
                return this.OffenderNiNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderNiNumberField, value) != true)) {
                    this.OffenderNiNumberField = value;
                    this.RaisePropertyChanged("OffenderNiNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderNotes {
            get {
                return this.OffenderNotesField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderNotesField, value) != true)) {
                    this.OffenderNotesField = value;
                    this.RaisePropertyChanged("OffenderNotes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderOccupation {
            get {
                return this.OffenderOccupationField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderOccupationField, value) != true)) {
                    this.OffenderOccupationField = value;
                    this.RaisePropertyChanged("OffenderOccupation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderOccupationSubClass {
            get {
                return this.OffenderOccupationSubClassField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderOccupationSubClassField, value) != true)) {
                    this.OffenderOccupationSubClassField = value;
                    this.RaisePropertyChanged("OffenderOccupationSubClass");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderOfficerEthnicity {
            get {
                return this.OffenderOfficerEthnicityField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderOfficerEthnicityField, value) != true)) {
                    this.OffenderOfficerEthnicityField = value;
                    this.RaisePropertyChanged("OffenderOfficerEthnicity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderPNCID {
            get {
                return this.OffenderPNCIDField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderPNCIDField, value) != true)) {
                    this.OffenderPNCIDField = value;
                    this.RaisePropertyChanged("OffenderPNCID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderPassPortCountry {
            get {
                return this.OffenderPassPortCountryField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderPassPortCountryField, value) != true)) {
                    this.OffenderPassPortCountryField = value;
                    this.RaisePropertyChanged("OffenderPassPortCountry");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderPassportNum {
            get {
                return this.OffenderPassportNumField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderPassportNumField, value) != true)) {
                    this.OffenderPassportNumField = value;
                    this.RaisePropertyChanged("OffenderPassportNum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderPostcode {
            get {
                return this.OffenderPostcodeField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderPostcodeField, value) != true)) {
                    this.OffenderPostcodeField = value;
                    this.RaisePropertyChanged("OffenderPostcode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderPremisesName {
            get {
                return this.OffenderPremisesNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderPremisesNameField, value) != true)) {
                    this.OffenderPremisesNameField = value;
                    this.RaisePropertyChanged("OffenderPremisesName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderSelfEthnicity {
            get {
                return this.OffenderSelfEthnicityField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderSelfEthnicityField, value) != true)) {
                    this.OffenderSelfEthnicityField = value;
                    this.RaisePropertyChanged("OffenderSelfEthnicity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderStreet {
            get {
                return this.OffenderStreetField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderStreetField, value) != true)) {
                    this.OffenderStreetField = value;
                    this.RaisePropertyChanged("OffenderStreet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderSubPremisesName {
            get {
                return this.OffenderSubPremisesNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderSubPremisesNameField, value) != true)) {
                    this.OffenderSubPremisesNameField = value;
                    this.RaisePropertyChanged("OffenderSubPremisesName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderSurname {
            get {
                return this.OffenderSurnameField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderSurnameField, value) != true)) {
                    this.OffenderSurnameField = value;
                    this.RaisePropertyChanged("OffenderSurname");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderTelephone {
            get {
                return this.OffenderTelephoneField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderTelephoneField, value) != true)) {
                    this.OffenderTelephoneField = value;
                    this.RaisePropertyChanged("OffenderTelephone");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderTitle {
            get {
                return this.OffenderTitleField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderTitleField, value) != true)) {
                    this.OffenderTitleField = value;
                    this.RaisePropertyChanged("OffenderTitle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderTown {
            get {
                return this.OffenderTownField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderTownField, value) != true)) {
                    this.OffenderTownField = value;
                    this.RaisePropertyChanged("OffenderTown");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OffenderVisa {
            get {
                return this.OffenderVisaField;
            }
            set {
                if ((object.ReferenceEquals(this.OffenderVisaField, value) != true)) {
                    this.OffenderVisaField = value;
                    this.RaisePropertyChanged("OffenderVisa");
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
