/*
 * Serializable summary of one form instance: ids, state and type, name and title, two sync states,
 * encryption key version, timestamps, flags and coordinates. Each setter stores its value as
 * given, with no validation or truncation, and then raises PropertyChanged with the property name.
 * IsSubForm is the only derived member and is worked out from ParentFormId on each read.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp {
	/// <summary>
	/// FpDateTime is listed so the serializer can resolve the concrete type behind the IFpDateTime
	/// members.
	/// </summary>
	[DataContract]
	[KnownType(typeof(FpFormSummary))]
	[KnownType(typeof(FpDateTime))]
	public class FpFormSummary : FpBase, IFpFormSummary, INotifyPropertyChanged {

		private FormState _formState;
		private FormType _formType;
		private int _formCategoryId;
		private string _formDescription;
		/// <summary>
		/// Starts as a new FpDateTime built with DateTimeKind.Utc, while _createDateTimeLocal stays
		/// null until it is assigned.
		/// </summary>
		private IFpDateTime _formStateChanged = new FpDateTime(DateTimeKind.Utc);
		private decimal _formId;
		private decimal _formDefId;
		private decimal _clonedFromId;
		private decimal _parentFormId;
		private string _shareId;
		private string _formName;
		private string _formTitle;
		private int _encryptionKeyVersion;
		/// <summary>
		/// SyncState and FormStateSyncState are separate fields, and setting one leaves the other
		/// unchanged.
		/// </summary>
		private SyncState _syncState;
		private IFpDateTime _createDateTimeLocal;
		private string _flags;
		private string _flagColourHex;
		/// <summary>
		/// Coordinates are kept as strings and never parsed in this class, so whatever text a
		/// caller supplies is passed through unchanged.
		/// </summary>
		private string _targetLatitudeWgs84;
		private string _targetLongitudeWgs84;
		private string _createLatitude;
		private string _createLongitude;
		private SyncState _formStateSyncState;
		private bool _isCreatedRemotely;

		public event PropertyChangedEventHandler PropertyChanged;

		[DataMember]
		public FormState FormState
		{
			get { return _formState; }
			set { _formState = value; OnPropertyChanged("FormState"); }
		}

		[DataMember]
		public FormType FormType
		{
			get { return _formType; }
			set { _formType = value; OnPropertyChanged("FormType"); }
		}

		[DataMember]
		public int FormCategoryId
		{
			get { return _formCategoryId; }
			set { _formCategoryId = value; OnPropertyChanged("FormCategoryId"); }
		}

		[DataMember]
		public string FormDescription
		{
			get { return _formDescription; }
			set { _formDescription = value; OnPropertyChanged("FormDescription"); }
		}			

		/// <summary>
		/// Unlike FpFormDef.FormDefId, the ids here come back exactly as stored, fraction included.
		/// </summary>
		[DataMember]
		public decimal FormId
		{
			get { return _formId; }
			set { _formId = value; OnPropertyChanged("FormId"); }
		}

		[DataMember]
		public decimal ClonedFromId
		{
			get { return _clonedFromId; }
			set { _clonedFromId = value; OnPropertyChanged("ClonedFromId"); }
		}

		[DataMember]
		public string ShareId
		{
			get { return _shareId; }
			set { _shareId = value; OnPropertyChanged("ShareId"); }
		}

		[DataMember] 
		public decimal FormDefId
		{
			get { return _formDefId; }
			set { _formDefId = value; OnPropertyChanged("FormDefId"); }
		}

		[DataMember]
		public decimal ParentFormId
		{
			get { return _parentFormId; }
			set { _parentFormId = value; OnPropertyChanged("ParentFormId"); }
		}

		/// <summary>
		/// Not serialized. It is true only when ParentFormId is positive, so 0 or -1 gives false
		/// and 17 gives true. Setting ParentFormId raises PropertyChanged for ParentFormId alone;
		/// no separate notification is raised for IsSubForm.
		/// </summary>
		[IgnoreDataMember]
		public bool IsSubForm { get {
			return (ParentFormId > (decimal) 0);
		} }
		
		[DataMember]
		public string FormName
		{
			get { return _formName; }
			set { _formName = value; OnPropertyChanged("FormName"); }
		}

		[DataMember]
		public string FormTitle
		{
			get { return _formTitle; }
			set { _formTitle = value; OnPropertyChanged("FormTitle"); }
		}

		[DataMember]
		public int EncryptionKeyVersion
		{
			get { return _encryptionKeyVersion; }
			set { _encryptionKeyVersion = value; OnPropertyChanged("EncryptionKeyVersion"); }
		}

		[DataMember]
		public SyncState SyncState
		{
			get { return _syncState; }
			set { _syncState = value; OnPropertyChanged("SyncState"); }
		}

		/// <summary>
		/// Assigning FormStateChanged swaps the object reference. Changes made inside the existing
		/// IFpDateTime raise no event from this class.
		/// </summary>
		[DataMember]
		public IFpDateTime FormStateChanged
		{
			get { return _formStateChanged; }
			set { _formStateChanged = value; OnPropertyChanged("FormStateChanged"); }
		}

		[DataMember]
		public SyncState FormStateSyncState
		{
			get { return _formStateSyncState; }
			set { _formStateSyncState = value; OnPropertyChanged("FormStateSyncState"); }
		}

		[DataMember]
		public IFpDateTime CreateDateTimeLocal
		{
			get { return _createDateTimeLocal; }
			set { _createDateTimeLocal = value; OnPropertyChanged("CreateDateTimeLocal"); }
		}

		/// <summary>
		/// Flags and FlagColourHex are stored as free text, with no format check on the colour
		/// value.
		/// </summary>
		[DataMember]
		public string Flags
		{
			get { return _flags; }
			set { _flags = value; OnPropertyChanged("Flags"); }
		}

		[DataMember]
		public string FlagColourHex
		{
			get { return _flagColourHex; }
			set { _flagColourHex = value; OnPropertyChanged("FlagColourHex"); }
		}
		
		[DataMember]
		public string TargetLatitudeWgs84
		{
			get { return _targetLatitudeWgs84; }
			set { _targetLatitudeWgs84 = value; OnPropertyChanged("TargetLatitudeWgs84"); }
		}
		
		[DataMember]
		public string TargetLongitudeWgs84
		{
			get { return _targetLongitudeWgs84; }
			set { _targetLongitudeWgs84 = value; OnPropertyChanged("TargetLongitudeWgs84"); }
		}

		[DataMember]
		public string CreateLatitude
		{
			get { return _createLatitude; }
			set { _createLatitude = value; OnPropertyChanged("CreateLatitude"); }
		}
		
		[DataMember]
		public string CreateLongitude
		{
			get { return _createLongitude; }
			set { _createLongitude = value; OnPropertyChanged("CreateLongitude"); }
		}

		/// <summary>
		/// Stays false until it is set.
		/// </summary>
		[DataMember]
		public bool IsCreatedRemotely
		{
			get { return _isCreatedRemotely; }
			set { _isCreatedRemotely = value; OnPropertyChanged("IsCreatedRemotely"); }
		}

		/// <summary>
		/// Uses the same handler-copy pattern as FpFormDef: the local copy stops a handler removed
		/// concurrently from leaving a null between the check and the call.
		/// </summary>
		void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

	}
}
