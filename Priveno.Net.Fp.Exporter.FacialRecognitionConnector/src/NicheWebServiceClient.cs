namespace Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro
{
    using System.Runtime.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PersonDTO", Namespace = "http://schemas.datacontract.org/2004/07/WCFPentip.PrivenoPentipWS.Model")]
    [System.SerializableAttribute()]
    public class PersonDTO : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AfisIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FirstNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LargeImageField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LargeImageMineTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LastNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PersonIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PicIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ThumbPrintField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ThumbPrintMineTypeField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AfisId
        {
            get
            {
                return this.AfisIdField;
            }
            set
            {
                if ((object.ReferenceEquals(this.AfisIdField, value) != true))
                {
                    this.AfisIdField = value;
                    this.RaisePropertyChanged("AfisId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return this.FirstNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.FirstNameField, value) != true))
                {
                    this.FirstNameField = value;
                    this.RaisePropertyChanged("FirstName");
                }
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LargeImage
        {
            get
            {
                return this.LargeImageField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LargeImageField, value) != true))
                {
                    this.LargeImageField = value;
                    this.RaisePropertyChanged("LargeImage");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LargeImageMineType
        {
            get
            {
                return this.LargeImageMineTypeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LargeImageMineTypeField, value) != true))
                {
                    this.LargeImageMineTypeField = value;
                    this.RaisePropertyChanged("LargeImageMineType");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LastNameField, value) != true))
                {
                    this.LastNameField = value;
                    this.RaisePropertyChanged("LastName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PersonId
        {
            get
            {
                return this.PersonIdField;
            }
            set
            {
                if ((this.PersonIdField.Equals(value) != true))
                {
                    this.PersonIdField = value;
                    this.RaisePropertyChanged("PersonId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PicId
        {
            get
            {
                return this.PicIdField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PicIdField, value) != true))
                {
                    this.PicIdField = value;
                    this.RaisePropertyChanged("PicId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ThumbPrint
        {
            get
            {
                return this.ThumbPrintField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ThumbPrintField, value) != true))
                {
                    this.ThumbPrintField = value;
                    this.RaisePropertyChanged("ThumbPrint");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ThumbPrintMineType
        {
            get
            {
                return this.ThumbPrintMineTypeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ThumbPrintMineTypeField, value) != true))
                {
                    this.ThumbPrintMineTypeField = value;
                    this.RaisePropertyChanged("ThumbPrintMineType");
                }
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "NichePerson", Namespace = "http://schemas.datacontract.org/2004/07/WCFPentip.PrivenoPentipWS.Model")]
    [System.SerializableAttribute()]
    public class NichePerson : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AgeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime DateofBirthField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ForenameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ImageMineTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LargeImageField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LargeImageMineTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MaidianNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MartialStatusField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MiddlenameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OccupationField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PersonIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] PersonSignatureField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PlaceofBirthField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SmallImageField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SmallImageMineTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SurnameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ThumbPrintField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ThumbPrintMineTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Age
        {
            get
            {
                return this.AgeField;
            }
            set
            {
                if ((this.AgeField.Equals(value) != true))
                {
                    this.AgeField = value;
                    this.RaisePropertyChanged("Age");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime DateofBirth
        {
            get
            {
                return this.DateofBirthField;
            }
            set
            {
                if ((this.DateofBirthField.Equals(value) != true))
                {
                    this.DateofBirthField = value;
                    this.RaisePropertyChanged("DateofBirth");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Forename
        {
            get
            {
                return this.ForenameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ForenameField, value) != true))
                {
                    this.ForenameField = value;
                    this.RaisePropertyChanged("Forename");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ImageMineType
        {
            get
            {
                return this.ImageMineTypeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ImageMineTypeField, value) != true))
                {
                    this.ImageMineTypeField = value;
                    this.RaisePropertyChanged("ImageMineType");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LargeImage
        {
            get
            {
                return this.LargeImageField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LargeImageField, value) != true))
                {
                    this.LargeImageField = value;
                    this.RaisePropertyChanged("LargeImage");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LargeImageMineType
        {
            get
            {
                return this.LargeImageMineTypeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.LargeImageMineTypeField, value) != true))
                {
                    this.LargeImageMineTypeField = value;
                    this.RaisePropertyChanged("LargeImageMineType");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaidianName
        {
            get
            {
                return this.MaidianNameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.MaidianNameField, value) != true))
                {
                    this.MaidianNameField = value;
                    this.RaisePropertyChanged("MaidianName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MartialStatus
        {
            get
            {
                return this.MartialStatusField;
            }
            set
            {
                if ((object.ReferenceEquals(this.MartialStatusField, value) != true))
                {
                    this.MartialStatusField = value;
                    this.RaisePropertyChanged("MartialStatus");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Middlename
        {
            get
            {
                return this.MiddlenameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.MiddlenameField, value) != true))
                {
                    this.MiddlenameField = value;
                    this.RaisePropertyChanged("Middlename");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Occupation
        {
            get
            {
                return this.OccupationField;
            }
            set
            {
                if ((object.ReferenceEquals(this.OccupationField, value) != true))
                {
                    this.OccupationField = value;
                    this.RaisePropertyChanged("Occupation");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PersonId
        {
            get
            {
                return this.PersonIdField;
            }
            set
            {
                if ((this.PersonIdField.Equals(value) != true))
                {
                    this.PersonIdField = value;
                    this.RaisePropertyChanged("PersonId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] PersonSignature
        {
            get
            {
                return this.PersonSignatureField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PersonSignatureField, value) != true))
                {
                    this.PersonSignatureField = value;
                    this.RaisePropertyChanged("PersonSignature");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlaceofBirth
        {
            get
            {
                return this.PlaceofBirthField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PlaceofBirthField, value) != true))
                {
                    this.PlaceofBirthField = value;
                    this.RaisePropertyChanged("PlaceofBirth");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SmallImage
        {
            get
            {
                return this.SmallImageField;
            }
            set
            {
                if ((object.ReferenceEquals(this.SmallImageField, value) != true))
                {
                    this.SmallImageField = value;
                    this.RaisePropertyChanged("SmallImage");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SmallImageMineType
        {
            get
            {
                return this.SmallImageMineTypeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.SmallImageMineTypeField, value) != true))
                {
                    this.SmallImageMineTypeField = value;
                    this.RaisePropertyChanged("SmallImageMineType");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Surname
        {
            get
            {
                return this.SurnameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.SurnameField, value) != true))
                {
                    this.SurnameField = value;
                    this.RaisePropertyChanged("Surname");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ThumbPrint
        {
            get
            {
                return this.ThumbPrintField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ThumbPrintField, value) != true))
                {
                    this.ThumbPrintField = value;
                    this.RaisePropertyChanged("ThumbPrint");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ThumbPrintMineType
        {
            get
            {
                return this.ThumbPrintMineTypeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ThumbPrintMineTypeField, value) != true))
                {
                    this.ThumbPrintMineTypeField = value;
                    this.RaisePropertyChanged("ThumbPrintMineType");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Title
        {
            get
            {
                return this.TitleField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TitleField, value) != true))
                {
                    this.TitleField = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
