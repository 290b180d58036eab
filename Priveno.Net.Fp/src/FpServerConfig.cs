/*
 * Holds server-wide configuration as five serializable lists: search and export connector
 * assignments, their settings, and application settings. A static template catalogue is built once
 * on first use and shared by every instance, and it defines the application settings the server
 * needs. AddRequiredAppSettings adds a setting for each template whose name is missing from
 * AppSettings. ClearData empties all five lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Priveno.Net.Fp;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Server Parameters and Default Settings
	/// </summary>
	[DataContract]
	[Serializable]
	[KnownType(typeof(FpSetting))]
	[KnownType(typeof(FpExportConnectorAssignment))]
	[KnownType(typeof(FpSearchConnectorAssignment))]
	public sealed class FpServerConfig : FpBase, IFpServerConfig
	{

		#region PRIVATE VARS
		/// <summary>
		/// Each list property exposes its backing field directly, so callers change the stored list
		/// itself, and the setter can replace it, including with null.
		/// </summary>
		[DataMember]
		public List<IFpSearchConnectorAssignment> ConnectorAssignmentSearches
		{
			get { return _connectorAssignmentSearches; }
			set { _connectorAssignmentSearches = value; }
		}
		private List<IFpSearchConnectorAssignment> _connectorAssignmentSearches = new List<IFpSearchConnectorAssignment>();

		/// <summary>
		/// Collection of export connector assignment.
		/// </summary>
		[DataMember]
		public List<IFpExportConnectorAssignment> ConnectorAssignmentExports
		{
			get { return _connectorAssignmentExports; }
			set { _connectorAssignmentExports = value; }
		}
		private List<IFpExportConnectorAssignment> _connectorAssignmentExports = new List<IFpExportConnectorAssignment>();

		/// <summary>
		/// Collection of search settings.
		/// </summary>
		[DataMember]
		public List<IFpSetting> ConnectorAssignmentSearchSettings
		{
			get { return _connectorAssignmentSearchSettings; }
			set { _connectorAssignmentSearchSettings = value; }
		}
		private List<IFpSetting> _connectorAssignmentSearchSettings = new List<IFpSetting>();

		/// <summary>
		/// Collection of export settings.
		/// </summary>
		[DataMember]
		public List<IFpSetting> ConnectorAssignmentExportSettings
		{
			get { return _connectorAssignmentExportSettings; }
			set { _connectorAssignmentExportSettings = value; }
		}
		private List<IFpSetting> _connectorAssignmentExportSettings = new List<IFpSetting>();

		/// <summary>
		/// Collection of application settings.
		/// </summary>
		[DataMember]
		public List<IFpSetting> AppSettings
		{
			get { return _appSettings; }
			set { _appSettings = value; }
		}
		private List<IFpSetting> _appSettings = new List<IFpSetting>();
		#endregion

		#region PUBLIC VARS AND METHODS

		/// <summary>
		/// Application settings templates
		/// </summary>
		private static List<IFpSettingTemplate> _settingTemplates = null;

		[IgnoreDataMember]
		public static List<IFpSettingTemplate> SettingTemplates
		{
			get
			{
				// The catalogue is created on the first read and cached in the static field, so
				// later reads return the same list object and every instance sees any change made
				// to it.
				if (_settingTemplates == null)
				{
					// Thirteen templates are added in ordinal name order; only SMTPEnableSSL
					// passes a list of allowed values (Yes and No), and the rest pass null.
					var list = new List<IFpSettingTemplate>();
					list.Add(new FpSettingTemplate(SettingType.Numeric,	"MaxExportAttempts", 3, "17", "Maximum number of progressively delayed export attempts",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "OutputFolder", 100, "", "Root folder for exported files",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "SMTPAddressOfSender", 50, "", "When exporting, email address of sender",null));
					list.Add(new FpSettingTemplate(SettingType.List, 	"SMTPEnableSSL", 10, "No", "Whether to use SSL when sending email", new string[] {"Yes", "No"}));
					list.Add(new FpSettingTemplate(SettingType.Password,		"SMTPPassword", 50, "", "Password for sending email by SMTP",null));
					list.Add(new FpSettingTemplate(SettingType.Numeric,	"SMTPPort", 5, "0", "SMTP port to use (0 = not specified)",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "SMTPReplyToAddress", 50, "", "Reply-To address when sending email via SMTP",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "SMTPReplyToName",	50, "", "Reply-To name when sending email via SMTP",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "SMTPSenderName", 50, "", "Sender name when sending email via SMTP",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "SMTPServerAddress", 50, "", "Server address when sending email via SMTP",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "SMTPUserName", 50, "", "SMTP server user name",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "TempFolder", 100, "", "Root folder for export temporary files",null));
					list.Add(new FpSettingTemplate(SettingType.Text,	    "TemplateFolder", 100, "", "Root folder for export document templates",null));
					
					_settingTemplates = list;
				}
				return _settingTemplates;
			}
		}

		// Clear all data
		public void ClearData()
		{
			// The lists are cleared in place, so anyone holding a reference to one of them sees it
			// emptied.
			this.ConnectorAssignmentSearches.Clear();
			this.ConnectorAssignmentExports.Clear();
			this.ConnectorAssignmentSearchSettings.Clear();
			this.ConnectorAssignmentExportSettings.Clear();
			this.AppSettings.Clear();
		}

		// Adds the known templates to the settings
		public int AddRequiredAppSettings()
		{
			// The setter accepts null, so a null list is replaced here to let the loop below add
			// to it.
			if (this.AppSettings == null)
			{
				this.AppSettings = new List<IFpSetting>();
			}

			int cnt = 0;
			foreach (IFpSettingTemplate st in SettingTemplates)
			{
				// Names are compared with case-sensitive equality, so an existing setting named
				// "smtpport" would not stop a new SMTPPort from being added.
				if (this.AppSettings.Count(a => a.SettingName == st.SettingName) == 0)
				{
					IFpSetting s = new FpSetting(st);
					this.AppSettings.Add(s);
					// Only additions are counted: if AppSettings already holds MaxExportAttempts
					// and SMTPPort, eleven settings are added and 11 is returned, and an immediate
					// second call returns 0.
					cnt++;
				}
			}
			// This sorts the same list that AppSettings returns, using the element type's default
			// comparison, so the appended settings end up in order with the existing ones.
			this._appSettings.Sort();
			return cnt;
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Field initializers already give each new instance five empty lists, so the constructor
		/// has nothing to set.
		/// </summary>
		public FpServerConfig()
		{
		}
		#endregion
	}
}
