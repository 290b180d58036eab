/*
 * Holds reference data as one serializable object: lookup user group names, application setting
 * templates, export connector registrations with their setting templates, and server info. Each
 * exposed property is a DataMember whose setter stores the new value and then raises
 * PropertyChanged with that property's name. A bound view therefore refreshes whenever a whole
 * collection or the server info is replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	[DataContract]
	public class FpRefData : FpBase, IFpRefData, INotifyPropertyChanged
	{
		/// <summary>
		/// The lists start empty when the object is built with new, so callers can add to them at
		/// once. Adding to a list raises no PropertyChanged; only replacing it does.
		/// </summary>
		private IList<string> _userGroups = new List<string>();
		private IList<IFpSettingTemplate> _applicationSettings = new List<IFpSettingTemplate>();
		private IList<IFpExportConnectorRegistration> _exportConnectors = new List<IFpExportConnectorRegistration>();
		private IList<IFpSettingTemplate> _exportConnectorSettings = new List<IFpSettingTemplate>();
		private IList<IFpExportConnectorRegistration> _searchConnectors = new List<IFpExportConnectorRegistration>();
		private IList<IFpSettingTemplate> _searchConnectorSettings = new List<IFpSettingTemplate>();
		/// <summary>
		/// Stays null until ServerInfo is assigned.
		/// </summary>
		private FpServerInfo _serverInfo;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Lookup UserGroups Collection
		/// </summary>
		[DataMember]
		public IList<string> UserGroups
		{
			get { return _userGroups; }
            set { _userGroups = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// Application Settings Template Collection
		/// </summary>
		[DataMember]
		public IList<IFpSettingTemplate> ApplicationSettings
		{
			get { return _applicationSettings; }
            set { _applicationSettings = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// Export Connector Registrations Collection
		/// </summary>
		[DataMember]
		public IList<IFpExportConnectorRegistration> ExportConnectors
		{
			get { return _exportConnectors; }
            set { _exportConnectors = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// Export Connector Setting Templates Collection
		/// </summary>
		[DataMember]
		public IList<IFpSettingTemplate> ExportConnectorSettings
		{
			get { return _exportConnectorSettings; }
            set { _exportConnectorSettings = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// Server Info
		/// </summary>
		[DataMember]
		public FpServerInfo ServerInfo
		{
			get { return _serverInfo; }
			set { _serverInfo = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// Copies the delegate to a local first, so the null check and the call see the same
		/// subscribers even if a handler unsubscribes in between. CallerMemberName fills in the
		/// calling setter's property name.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if(handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
