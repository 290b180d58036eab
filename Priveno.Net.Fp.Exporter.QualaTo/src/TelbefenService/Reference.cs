namespace Priveno.Net.Fp.Exporter.QualaTo.TelbefenService {
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Job", Namespace="http://schemas.datacontract.org/2004/07/QuvoWCFService.Model")]
    public class Job : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Location> addressessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool directVisualField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool docIsCompletedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool docIsPublisedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int docTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string documentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string documentPathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fileNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isConfirmedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int jobIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Location> locationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime logDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> logSignedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> lossIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string methodOfIdentificationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nominalIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string notesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Observation> observationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Operative> operativesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operativesNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool pdfIsCompletedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool pdfIsPublishedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool subjectSightedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subjectsClothingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subjectsNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string templatesPathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<Vehicle> vehiclesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string witnessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string wordDocumentField;

        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Location> Addressess {
            get {
                return this.addressessField;
            }
            set {
                if ((object.ReferenceEquals(this.addressessField, value) != true)) {
                    this.addressessField = value;
                    this.RaisePropertyChanged("Addressess");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DirectVisual {
            get {
                return this.directVisualField;
            }
            set {
                if ((this.directVisualField.Equals(value) != true)) {
                    this.directVisualField = value;
                    this.RaisePropertyChanged("DirectVisual");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DocIsCompleted {
            get {
                return this.docIsCompletedField;
            }
            set {
                if ((this.docIsCompletedField.Equals(value) != true)) {
                    this.docIsCompletedField = value;
                    this.RaisePropertyChanged("DocIsCompleted");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DocIsPublised {
            get {
                return this.docIsPublisedField;
            }
            set {
                if ((this.docIsPublisedField.Equals(value) != true)) {
                    this.docIsPublisedField = value;
                    this.RaisePropertyChanged("DocIsPublised");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DocType {
            get {
                return this.docTypeField;
            }
            set {
                if ((this.docTypeField.Equals(value) != true)) {
                    this.docTypeField = value;
                    this.RaisePropertyChanged("DocType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Document {
            get {
                return this.documentField;
            }
            set {
                if ((object.ReferenceEquals(this.documentField, value) != true)) {
                    this.documentField = value;
                    this.RaisePropertyChanged("Document");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DocumentPath {
            get {
                return this.documentPathField;
            }
            set {
                if ((object.ReferenceEquals(this.documentPathField, value) != true)) {
                    this.documentPathField = value;
                    this.RaisePropertyChanged("DocumentPath");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.fileNameField, value) != true)) {
                    this.fileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConfirmed {
            get {
                return this.isConfirmedField;
            }
            set {
                if ((this.isConfirmedField.Equals(value) != true)) {
                    this.isConfirmedField = value;
                    this.RaisePropertyChanged("IsConfirmed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int JobID {
            get {
                return this.jobIDField;
            }
            set {
                if ((this.jobIDField.Equals(value) != true)) {
                    this.jobIDField = value;
                    this.RaisePropertyChanged("JobID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Location> Locations {
            get {
                return this.locationsField;
            }
            set {
                if ((object.ReferenceEquals(this.locationsField, value) != true)) {
                    this.locationsField = value;
                    this.RaisePropertyChanged("Locations");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LogDate {
            get {
                return this.logDateField;
            }
            set {
                if ((this.logDateField.Equals(value) != true)) {
                    this.logDateField = value;
                    this.RaisePropertyChanged("LogDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> LogSigned {
            get {
                return this.logSignedField;
            }
            set {
                if ((this.logSignedField.Equals(value) != true)) {
                    this.logSignedField = value;
                    this.RaisePropertyChanged("LogSigned");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> LossID {
            get {
                return this.lossIDField;
            }
            set {
                if ((this.lossIDField.Equals(value) != true)) {
                    this.lossIDField = value;
                    this.RaisePropertyChanged("LossID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MethodOfIdentification {
            get {
                return this.methodOfIdentificationField;
            }
            set {
                if ((object.ReferenceEquals(this.methodOfIdentificationField, value) != true)) {
                    this.methodOfIdentificationField = value;
                    this.RaisePropertyChanged("MethodOfIdentification");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> NominalID {
            get {
                return this.nominalIDField;
            }
            set {
                if ((this.nominalIDField.Equals(value) != true)) {
                    this.nominalIDField = value;
                    this.RaisePropertyChanged("NominalID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                if ((object.ReferenceEquals(this.notesField, value) != true)) {
                    this.notesField = value;
                    this.RaisePropertyChanged("Notes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Observation> Observations {
            get {
                return this.observationsField;
            }
            set {
                if ((object.ReferenceEquals(this.observationsField, value) != true)) {
                    this.observationsField = value;
                    this.RaisePropertyChanged("Observations");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Operative> Operatives {
            get {
                return this.operativesField;
            }
            set {
                if ((object.ReferenceEquals(this.operativesField, value) != true)) {
                    this.operativesField = value;
                    this.RaisePropertyChanged("Operatives");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OperativesName {
            get {
                return this.operativesNameField;
            }
            set {
                if ((object.ReferenceEquals(this.operativesNameField, value) != true)) {
                    this.operativesNameField = value;
                    this.RaisePropertyChanged("OperativesName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PdfIsCompleted {
            get {
                return this.pdfIsCompletedField;
            }
            set {
                if ((this.pdfIsCompletedField.Equals(value) != true)) {
                    this.pdfIsCompletedField = value;
                    this.RaisePropertyChanged("PdfIsCompleted");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PdfIsPublished {
            get {
                return this.pdfIsPublishedField;
            }
            set {
                if ((this.pdfIsPublishedField.Equals(value) != true)) {
                    this.pdfIsPublishedField = value;
                    this.RaisePropertyChanged("PdfIsPublished");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SubjectSighted {
            get {
                return this.subjectSightedField;
            }
            set {
                if ((this.subjectSightedField.Equals(value) != true)) {
                    this.subjectSightedField = value;
                    this.RaisePropertyChanged("SubjectSighted");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubjectsClothing {
            get {
                return this.subjectsClothingField;
            }
            set {
                if ((object.ReferenceEquals(this.subjectsClothingField, value) != true)) {
                    this.subjectsClothingField = value;
                    this.RaisePropertyChanged("SubjectsClothing");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubjectsName {
            get {
                return this.subjectsNameField;
            }
            set {
                if ((object.ReferenceEquals(this.subjectsNameField, value) != true)) {
                    this.subjectsNameField = value;
                    this.RaisePropertyChanged("SubjectsName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TemplatesPath {
            get {
                return this.templatesPathField;
            }
            set {
                if ((object.ReferenceEquals(this.templatesPathField, value) != true)) {
                    this.templatesPathField = value;
                    this.RaisePropertyChanged("TemplatesPath");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Vehicle> Vehicles {
            get {
                return this.vehiclesField;
            }
            set {
                if ((object.ReferenceEquals(this.vehiclesField, value) != true)) {
                    this.vehiclesField = value;
                    this.RaisePropertyChanged("Vehicles");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Witness {
            get {
                return this.witnessField;
            }
            set {
                if ((object.ReferenceEquals(this.witnessField, value) != true)) {
                    this.witnessField = value;
                    this.RaisePropertyChanged("Witness");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WordDocument {
            get {
                return this.wordDocumentField;
            }
            set {
                if ((object.ReferenceEquals(this.wordDocumentField, value) != true)) {
                    this.wordDocumentField = value;
                    this.RaisePropertyChanged("WordDocument");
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

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Location", Namespace="http://schemas.datacontract.org/2004/07/QuvoWCFService.Model")]
    public class Location : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string address1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string address2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string cityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string countyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string descriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool homeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int locationIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string locationNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string postcodeField;

        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address1 {
            get {
                return this.address1Field;
            }
            set {
                if ((object.ReferenceEquals(this.address1Field, value) != true)) {
                    this.address1Field = value;
                    this.RaisePropertyChanged("Address1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address2 {
            get {
                return this.address2Field;
            }
            set {
                if ((object.ReferenceEquals(this.address2Field, value) != true)) {
                    this.address2Field = value;
                    this.RaisePropertyChanged("Address2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City {
            get {
                return this.cityField;
            }
            set {
                if ((object.ReferenceEquals(this.cityField, value) != true)) {
                    this.cityField = value;
                    this.RaisePropertyChanged("City");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string County {
            get {
                return this.countyField;
            }
            set {
                if ((object.ReferenceEquals(this.countyField, value) != true)) {
                    this.countyField = value;
                    this.RaisePropertyChanged("County");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.descriptionField, value) != true)) {
                    this.descriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Home {
            get {
                return this.homeField;
            }
            set {
                if ((this.homeField.Equals(value) != true)) {
                    this.homeField = value;
                    this.RaisePropertyChanged("Home");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LocationID {
            get {
                return this.locationIDField;
            }
            set {
                if ((this.locationIDField.Equals(value) != true)) {
                    this.locationIDField = value;
                    this.RaisePropertyChanged("LocationID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LocationName {
            get {
                return this.locationNameField;
            }
            set {
                if ((object.ReferenceEquals(this.locationNameField, value) != true)) {
                    this.locationNameField = value;
                    this.RaisePropertyChanged("LocationName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Postcode {
            get {
                return this.postcodeField;
            }
            set {
                if ((object.ReferenceEquals(this.postcodeField, value) != true)) {
                    this.postcodeField = value;
                    this.RaisePropertyChanged("Postcode");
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

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Observation", Namespace="http://schemas.datacontract.org/2004/07/QuvoWCFService.Model")]
    public class Observation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string detailsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int jobIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int jobItemIDField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operativeInitialsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime timeField;

        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Details {
            get {
                return this.detailsField;
            }
            set {
                if ((object.ReferenceEquals(this.detailsField, value) != true)) {
                    this.detailsField = value;
                    this.RaisePropertyChanged("Details");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int JobID {
            get {
                return this.jobIDField;
            }
            set {
                if ((this.jobIDField.Equals(value) != true)) {
                    this.jobIDField = value;
                    this.RaisePropertyChanged("JobID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int JobItemID {
            get {
                return this.jobItemIDField;
            }
            set {
                if ((this.jobItemIDField.Equals(value) != true)) {
                    this.jobItemIDField = value;
                    this.RaisePropertyChanged("JobItemID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OperativeInitials {
            get {
                return this.operativeInitialsField;
            }
            set {
                if ((object.ReferenceEquals(this.operativeInitialsField, value) != true)) {
                    this.operativeInitialsField = value;
                    this.RaisePropertyChanged("OperativeInitials");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time {
            get {
                return this.timeField;
            }
            set {
                if ((this.timeField.Equals(value) != true)) {
                    this.timeField = value;
                    this.RaisePropertyChanged("Time");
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

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Operative", Namespace="http://schemas.datacontract.org/2004/07/QuvoWCFService.Model")]
    public class Operative : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int operativeIDField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operativeNameField;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OperativeID {
            get {
                return this.operativeIDField;
            }
            set {
                if ((this.operativeIDField.Equals(value) != true)) {
                    this.operativeIDField = value;
                    this.RaisePropertyChanged("OperativeID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OperativeName {
            get {
                return this.operativeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.operativeNameField, value) != true)) {
                    this.operativeNameField = value;
                    this.RaisePropertyChanged("OperativeName");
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

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Vehicle", Namespace="http://schemas.datacontract.org/2004/07/QuvoWCFService.Model")]
    public class Vehicle : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool claimantField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string colourField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool insuredField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string makeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string modelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string notesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ownerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string transmissionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string vRNField;

        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Claimant {
            get {
                return this.claimantField;
            }
            set {
                if ((this.claimantField.Equals(value) != true)) {
                    this.claimantField = value;
                    this.RaisePropertyChanged("Claimant");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Colour {
            get {
                return this.colourField;
            }
            set {
                if ((object.ReferenceEquals(this.colourField, value) != true)) {
                    this.colourField = value;
                    this.RaisePropertyChanged("Colour");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Insured {
            get {
                return this.insuredField;
            }
            set {
                if ((this.insuredField.Equals(value) != true)) {
                    this.insuredField = value;
                    this.RaisePropertyChanged("Insured");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Make {
            get {
                return this.makeField;
            }
            set {
                if ((object.ReferenceEquals(this.makeField, value) != true)) {
                    this.makeField = value;
                    this.RaisePropertyChanged("Make");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Model {
            get {
                return this.modelField;
            }
            set {
                if ((object.ReferenceEquals(this.modelField, value) != true)) {
                    this.modelField = value;
                    this.RaisePropertyChanged("Model");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                if ((object.ReferenceEquals(this.notesField, value) != true)) {
                    this.notesField = value;
                    this.RaisePropertyChanged("Notes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Owner {
            get {
                return this.ownerField;
            }
            set {
                if ((this.ownerField.Equals(value) != true)) {
                    this.ownerField = value;
                    this.RaisePropertyChanged("Owner");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Transmission {
            get {
                return this.transmissionField;
            }
            set {
                if ((object.ReferenceEquals(this.transmissionField, value) != true)) {
                    this.transmissionField = value;
                    this.RaisePropertyChanged("Transmission");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VRN {
            get {
                return this.vRNField;
            }
            set {
                if ((object.ReferenceEquals(this.vRNField, value) != true)) {
                    this.vRNField = value;
                    this.RaisePropertyChanged("VRN");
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
