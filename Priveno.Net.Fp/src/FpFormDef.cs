/*
 * Holds a serializable form definition: ids, names and display text, canvas width, access and
 * retention settings, four title field slots, and lists of field, print, role, section and
 * connector definitions. Every property setter stores the new value and then raises
 * PropertyChanged with the property's name. Several setters first pass the value through FpLib
 * validation using this class's limits. List setters store the reference passed in. Instances
 * order by form name, and GetTitle and SetTitle reach the four title slots by index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp {
	/// <summary>
	/// The KnownType list lets the data contract serializer resolve the concrete classes held in
	/// the interface-typed list properties, so a new concrete element type must be added here
	/// before it can be serialized.
	/// </summary>
	[Serializable]
	[DataContract]
	[KnownType(typeof(FpFieldDef))]
	[KnownType(typeof(FpPrintDef))]
	[KnownType(typeof(FpRoleAllocation))]
	[KnownType(typeof(FpSectionDef))]
	[KnownType(typeof(FpExportConnectorAssignment))]
	[KnownType(typeof(FpSearchConnectorAssignment))]
	public sealed class FpFormDef : FpBase, IFpFormDef, IFpExportFormDef, IComparable, INotifyPropertyChanged {
		/// <summary>
		/// Most of these limits are passed to FpLib validation by the matching setters and are
		/// exposed again through the read-only MaxLength, Min and Max properties.
		/// </summary>
		public const int ALT_FORM_NAME_MAX_LENGTH = 100;
		public const int CANVAS_WIDTH_PX_MAX = 5000;
		public const int CANVAS_WIDTH_PX_MIN = 10;
		public const int DEFAULT_TITLE_MAX_LENGTH = 100;
		public const int EPAD_TYPE_MAX_LENGTH = 10;
		public const int FORM_CATEGORY_NAME_MAX_LENGTH = 100;
		public const int FORM_INITS_MAX_LENGTH = 10;
		public const int FORM_NAME_MAX_LENGTH = 100;
		public const int FORM_DESCRIPTION_MAX_LENGTH = 2000;
		public const int PROTECTIVE_MARKING_MAX_LENGTH = 200;
		public const int SEARCH_NAME_MAX_LENGTH = 100;

		private List<IFpFieldDef> _fieldDefs;
		private List<IFpPrintDef> _printDefs;
		private List<IFpRoleAllocation> _roleAllocations;
		private List<IFpSectionDef> _sections;
		private List<IFpExportConnectorAssignment> _connectorAssignmentExports;
		private List<IFpSearchConnectorAssignment> _connectorAssignmentSearches;
		/// <summary>
		/// Starts with three flag bits combined, and keeps that set until SupportedPlatforms is
		/// assigned.
		/// </summary>
		private PlatformsSupported _supportedPlatforms = (PlatformsSupported)(0x4 | 0x2 | 0x1);
		private SyncType _syncType;
		private FormType _formType = FormType.Normal;
		private int _accessLevel;
		/// <summary>
		/// The default of 960 lies inside the 10 to 5000 range that the CanvasWidthPx setter
		/// checks, but this initializer does not go through the setter.
		/// </summary>
		private int _canvasWidthPx = 960;
		private decimal _formDefId;
		private decimal _mustCloneFromId;
		private int _retentionPeriodDays;
		private int _titleFieldDefId1;
		private int _titleFieldDefId2;
		private int _titleFieldDefId3;
		private int _titleFieldDefId4;
		private int _formCategoryId;
		private string _altFormName = "[AltFormName]";
		private string _defaultTitle = "[DefaultTitle]";
		private string _epadType = "";
		private string _formInits = "[]";
		private string _formName = "[FormName]";
		private string _protectiveMarking = "";
		private string _searchName = "";
		private string _formDescription = "";
		private string _iconBase64 = "";
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Creates empty field, print, role, section and export connector lists. The search
		/// connector list stays null until ConnectorAssignmentSearches is first read, and that
		/// getter creates it.
		/// </summary>
		public FpFormDef() {
			_fieldDefs = new List<IFpFieldDef>();
			_printDefs = new List<IFpPrintDef>();
			_roleAllocations = new List<IFpRoleAllocation>();
			_sections = new List<IFpSectionDef>();
			_connectorAssignmentExports = new List<IFpExportConnectorAssignment>();
		}

		/// <summary>
		/// Each argument goes through its property setter, so strings and canvas width get the same
		/// FpLib validation as later edits. TitleFieldDefId4, MustCloneFromId, FormDescription,
		/// IconBase64 and ConnectorAssignmentSearches have no parameter and keep their field
		/// initializers. A null list argument leaves that list null, except the export connector
		/// list, whose getter replaces null with an empty list.
		/// </summary>
		public FpFormDef(decimal formDefId, int formCategoryId, string formName, string altFormName, string searchName, string formInits, string protectiveMarking, string epadType, string defaultTitle, int titleFieldDefId1, int titleFieldDefId2, int titleFieldDefId3, int canvasWidthPx, int accessLevel, int retentionPeriodDays, SyncType syncType, FormType formType, PlatformsSupported supportedPlatforms, List<IFpFieldDef> fieldDefs, List<IFpPrintDef> printDefs, List<IFpRoleAllocation> roleAllocations, List<IFpSectionDef> sections, List<IFpExportConnectorAssignment> connectorAssignmentExports) {
			this.FormDefId = formDefId;
			this.FormCategoryId = formCategoryId;
			this.FormName = formName;
			this.AltFormName = altFormName;
			this.SearchName = searchName;
			this.FormInits = formInits;
			this.ProtectiveMarking = protectiveMarking;
			this.EpadType = epadType;
			this.DefaultTitle = defaultTitle;
			this.TitleFieldDefId1 = titleFieldDefId1;
			this.TitleFieldDefId2 = titleFieldDefId2;
			this.TitleFieldDefId3 = titleFieldDefId3;
			this.CanvasWidthPx = canvasWidthPx;
			this.AccessLevel = accessLevel;
			this.RetentionPeriodDays = retentionPeriodDays;
			this.SyncType = syncType;
			this.FormType = formType;
			this.SupportedPlatforms = supportedPlatforms;
			this.FieldDefs = fieldDefs;
			this.PrintDefs = printDefs;
			this.RoleAllocations = roleAllocations;
			this.Sections = sections;
			this.ConnectorAssignmentExports = connectorAssignmentExports;
		}

		[DataMember] public List<IFpSectionDef> Sections
		{
			get { return _sections; }
			set { _sections = value; OnPropertyChanged("Sections"); }
		}

		[DataMember] public List<IFpFieldDef> FieldDefs
		{
			get { return _fieldDefs; }
			set { _fieldDefs = value; OnPropertyChanged("FieldDefs"); }
		}

		[DataMember] public List<IFpPrintDef> PrintDefs
		{
			get { return _printDefs; }
			set { _printDefs = value; OnPropertyChanged("PrintDefs"); }
		}

		[DataMember] public List<IFpRoleAllocation> RoleAllocations
		{
			get { return _roleAllocations; }
			set { _roleAllocations = value; OnPropertyChanged("RoleAllocations"); }
		}

		[DataMember] public List<IFpExportConnectorAssignment> ConnectorAssignmentExports
		{
			// Data contract deserialization runs no constructor or field initializer, so this
			// field can be null after deserialization. The first read then creates an empty list,
			// and no PropertyChanged is raised for it.
			get { 
				if (_connectorAssignmentExports == null) {
					_connectorAssignmentExports = new List<IFpExportConnectorAssignment>();
				}
				return _connectorAssignmentExports; 
			}
			set { _connectorAssignmentExports = value; OnPropertyChanged("ConnectorAssignmentExports"); }
		}
		[DataMember]  public List<IFpSearchConnectorAssignment> ConnectorAssignmentSearches
		{
			get
			{
				// Neither constructor allocates this list; it is created lazily here in the same
				// way.
				if (_connectorAssignmentSearches == null) {
					_connectorAssignmentSearches = new List<IFpSearchConnectorAssignment>();
				}
				return _connectorAssignmentSearches; 
			}
			set { _connectorAssignmentSearches = value; OnPropertyChanged("ConnectorAssignmentSearches"); }
		}

		[DataMember] public PlatformsSupported SupportedPlatforms
		{
			get { return _supportedPlatforms; }
			set { _supportedPlatforms = value; OnPropertyChanged("SupportedPlatforms"); }
		}

		[DataMember] public SyncType SyncType
		{
			get { return _syncType; }
			set { _syncType = value; OnPropertyChanged("SyncType"); }
		}

		[DataMember] public FormType FormType
		{
			get { return _formType;	}
			set { _formType = value; OnPropertyChanged("FormType"); }
		}

		[DataMember] public decimal FormDefId 
		{
			// Math.Truncate drops the fraction toward zero, so a stored 42.9 reads back as 42 and
			// -3.5 as -3. Serialization reads this getter, so the truncated value is the one
			// written out.
			get { return Math.Truncate(_formDefId); }
			set { _formDefId = value; OnPropertyChanged("FormDefId"); }
		}

		[DataMember] public decimal MustCloneFromId
		{
			get { return Math.Truncate(_mustCloneFromId); }
			set { _mustCloneFromId = value; OnPropertyChanged("MustCloneFromId"); }
		}

		[DataMember]
		public int TitleFieldDefId1
		{
			get { return _titleFieldDefId1; }
			set { _titleFieldDefId1 = value; OnPropertyChanged("TitleFieldDefId1"); }
		}

		[DataMember]
		public int TitleFieldDefId2
		{
			get { return _titleFieldDefId2; }
			set { _titleFieldDefId2 = value; OnPropertyChanged("TitleFieldDefId2"); }
		}

		[DataMember]
		public int TitleFieldDefId3
		{
			get { return _titleFieldDefId3; }
			set { _titleFieldDefId3 = value; OnPropertyChanged("TitleFieldDefId3"); }
		}

		[DataMember]
		public int TitleFieldDefId4
		{
			get { return _titleFieldDefId4; }
			set { _titleFieldDefId4 = value; OnPropertyChanged("TitleFieldDefId4"); }
		}

		[DataMember] public int RetentionPeriodDays
		{
			get { return _retentionPeriodDays; }
			set { _retentionPeriodDays = value; OnPropertyChanged("RetentionPeriodDays"); }
		}

		[DataMember] public int CanvasWidthPx
		{
			get { return _canvasWidthPx; }
			// FpLib.ValidateInt gets the 10 to 5000 bounds and the property name, and its return
			// value is what gets stored. PropertyChanged is raised only after that call returns.
			set { _canvasWidthPx = FpLib.ValidateInt(value, CANVAS_WIDTH_PX_MIN, CANVAS_WIDTH_PX_MAX, "CanvasWidthPx"); OnPropertyChanged("CanvasWidthPx"); }
		}
		/// <summary>
		/// Not serialized; it exposes the constant through the instance.
		/// </summary>
		[IgnoreDataMember] public int CanvasWidthPxMax {
			get {return CANVAS_WIDTH_PX_MAX; }
		}
		[IgnoreDataMember] public int CanvasWidthPxMin {
			get { return CANVAS_WIDTH_PX_MIN; }
		}

		[DataMember]
		public int AccessLevel
		{
			get { return _accessLevel; }
			set { _accessLevel = value; OnPropertyChanged("AccessLevel"); }
		}

		[DataMember]
		public string FormName
		{
			get { return _formName; }
			// Stores FpLib.ValidateString's result for a length range of 0 to 100, with false as
			// the fourth argument. The other validated string setters follow the same pattern with
			// their own limits.
			set { _formName = FpLib.ValidateString(value, 0, FORM_NAME_MAX_LENGTH, false, "FormName"); OnPropertyChanged("FormName"); }
		}
		[IgnoreDataMember] public int FormNameMaxLength {
			get { return FORM_NAME_MAX_LENGTH; }
		}

		[DataMember]
		public string FormDescription
		{
			get { return _formDescription; }
			set { _formDescription = FpLib.ValidateString(value, 0, FORM_DESCRIPTION_MAX_LENGTH, false, "FormDescription"); OnPropertyChanged("FormDescription"); }
		}
		[IgnoreDataMember] public int FormDescriptionMaxLength {
			get { return FORM_DESCRIPTION_MAX_LENGTH; }
		}

		[DataMember]
		public string SearchName
		{
			get { return _searchName; }
			// SearchName is the only setter here that passes true as ValidateString's fourth
			// argument.
			set { _searchName = FpLib.ValidateString(value, 0, SEARCH_NAME_MAX_LENGTH, true, "SearchName"); OnPropertyChanged("SearchName"); }
		}
		[IgnoreDataMember] public int SearchNameMaxLength {
			get { return SEARCH_NAME_MAX_LENGTH; }
		}

		[DataMember]
		public string AltFormName
		{
			get { return _altFormName; }
			set { _altFormName = FpLib.ValidateString(value, 0, ALT_FORM_NAME_MAX_LENGTH, false, "AltFormName"); OnPropertyChanged("AltFormName"); }
		}
		[IgnoreDataMember] public int AltFormNameMaxLength {
			get { return ALT_FORM_NAME_MAX_LENGTH; }
		}

		[DataMember]
		public string FormInits
		{
			get { return _formInits; }
			set { _formInits = FpLib.ValidateString(value, 0, FORM_INITS_MAX_LENGTH, false, "FormInits"); OnPropertyChanged("FormInits"); }
		}
		[IgnoreDataMember] public int FormInitsMaxLength {
			get { return FORM_INITS_MAX_LENGTH; }
		}

		[DataMember]
		public string DefaultTitle
		{
			get { return _defaultTitle; }
			set { _defaultTitle = FpLib.ValidateString(value, 0, DEFAULT_TITLE_MAX_LENGTH, false, "DefaultTitle"); OnPropertyChanged("DefaultTitle"); }
		}
		[IgnoreDataMember] public int DefaultTitleMaxLength {
			get { return DEFAULT_TITLE_MAX_LENGTH; }
		}

		[DataMember]
		public string ProtectiveMarking
		{
			get { return _protectiveMarking; }
			set { _protectiveMarking = FpLib.ValidateString(value, 0, PROTECTIVE_MARKING_MAX_LENGTH, false, "ProtectiveMarking"); OnPropertyChanged("ProtectiveMarking"); }
		}
		[IgnoreDataMember] public int ProtectiveMarkingMaxLength {
			get { return PROTECTIVE_MARKING_MAX_LENGTH; }
		}

		[DataMember]
		public string EpadType
		{
			get { return _epadType; }
			set { _epadType = FpLib.ValidateString(value, 0, EPAD_TYPE_MAX_LENGTH, false, "EpadType"); OnPropertyChanged("EpadType"); }
		}
		[IgnoreDataMember] public int EpadTypeMaxLength {
			get { return EPAD_TYPE_MAX_LENGTH; }
		}

		[DataMember]
		public int FormCategoryId
		{
			get { return _formCategoryId; }
			set { _formCategoryId = value; OnPropertyChanged("FormCategoryId"); }
		}

		[DataMember]
		public string IconBase64
		{
			get { return _iconBase64; }
			// Unlike every other string property in this class, IconBase64 is stored without a
			// length or content check.
			set { _iconBase64 = value; OnPropertyChanged("IconBase64"); }
		}

		/// <summary>
		/// A null argument makes this instance sort after it, and an object that does not implement
		/// IFpFormDef throws ArgumentException. Names compare ordinally ignoring case, and
		/// Math.Sign folds the result to -1, 0 or 1. So "alpha" against "Beta" gives -1, and "abc"
		/// against "ABC" gives 0.
		/// </summary>
		public int CompareTo(object obj) {
			if (obj == null) return 1;
			IFpFormDef item = obj as IFpFormDef;
			if (item != null) {
				return Math.Sign(String.Compare(this.FormName, item.FormName, StringComparison.OrdinalIgnoreCase));
			} else {
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Indexes 1 to 4 go through the matching property setters, so PropertyChanged fires. Any
		/// other index is ignored without an error.
		/// </summary>
		public void SetTitle(int index, int fieldDefId) {
			if (index == 1) TitleFieldDefId1 = fieldDefId;
			if (index == 2) TitleFieldDefId2 = fieldDefId;
			if (index == 3) TitleFieldDefId3 = fieldDefId;
			if (index == 4) TitleFieldDefId4 = fieldDefId;
		}

		/// <summary>
		/// An index outside 1 to 4 returns 0, the same value an unset slot holds, so a 0 result
		/// cannot tell the two cases apart.
		/// </summary>
		public int GetTitle(int index) {
			if (index == 1) return TitleFieldDefId1;
			if (index == 2) return TitleFieldDefId2;
			if (index == 3) return TitleFieldDefId3;
			if (index == 4) return TitleFieldDefId4;
			return 0;
		}
		
		/// <summary>
		/// Copying the delegate to a local means a handler removed between the null check and the
		/// call cannot cause a NullReferenceException. This runs on every set, even when the value
		/// is unchanged.
		/// </summary>
		void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		[IgnoreDataMember]
		public List<IFpExportFieldDef> ExportFieldDefs {
			get {
				// Builds a new list on each read, so adding to it leaves FieldDefs untouched.
				// ToList forces the cast at once and throws InvalidCastException if any element
				// does not implement IFpExportFieldDef. A null FieldDefs makes Cast throw
				// ArgumentNullException.
				return this.FieldDefs.Cast<IFpExportFieldDef>().ToList();
			}
		}
	}
}
