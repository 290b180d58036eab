/*
 * Carries one search connector's assignment to a form definition: its ids, connector name, display
 * title, active flag, setting and mapping lists, and the connector's registration. Each property
 * is a DataMember. The setters store the value and raise PropertyChanged with the property's name,
 * with no validation or equality check, so assigning the same value still notifies subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	[Serializable]
	[DataContract]
	public class FpSearchConnectorAssignment : FpBase, IFpSearchConnectorAssignment, INotifyPropertyChanged
	{
		public FpSearchConnectorAssignment()
		{ }

		#region Fields

		private decimal                     _assignmentId;
		private decimal                     _formDefId;
		private string                      _connectorName;
		private string                      _searchName;
		private string                      _title;
		private bool                        _active;
		/// <summary>
		/// Both lists start empty under the default constructor, so Settings and Mappings can be
		/// filled with Add right away. Changes made through Add raise no PropertyChanged.
		/// </summary>
		private List<IFpSetting>            _settings = new List<IFpSetting>();
		private List<IFpMapping>            _mappings = new List<IFpMapping>();
		private IFpSearchConnectorRegistration _searchConnectorRegistration;

		#endregion

		#region Properties

		[DataMember]
		public decimal AssignmentId
		{
			get { return _assignmentId; }
			set { _assignmentId = value; OnPropertyChanged(); }
		}

		[DataMember]
		public decimal FormDefId
		{
			get { return _formDefId; }
			set { _formDefId = value; OnPropertyChanged(); }
		}

		[DataMember]
		public string ConnectorName
		{
			get { return _connectorName; }
			set { _connectorName = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// Though marked obsolete, it still carries DataMember, so it is written and read along
		/// with the other members.
		/// </summary>
		[DataMember]
		[Obsolete("The FormDefId is now used to identify which search connectors are applied to this search")]
		public string SearchName
		{
			get { return _searchName; }
			set { _searchName = value; OnPropertyChanged(); }
		}

		[DataMember]
		public string Title
		{
			get { return _title; }
			set { _title = value; OnPropertyChanged(); }
		}

		[DataMember]
		public bool Active
		{
			get { return _active; }
			set { _active = value; OnPropertyChanged(); }
		}

		[DataMember]
		public List<IFpSetting> Settings
		{
			get { return _settings; }
			set { _settings = value; OnPropertyChanged(); }
		}

		[DataMember]
		public List<IFpMapping> Mappings
		{
			get { return _mappings; }
			set { _mappings = value; OnPropertyChanged(); }
		}

		/// <summary>
		/// Starts null and is filled only when a caller assigns it.
		/// </summary>
		[DataMember]
		public IFpSearchConnectorRegistration SearchConnectorRegistration
		{
			get { return _searchConnectorRegistration; }
			set { _searchConnectorRegistration = value; OnPropertyChanged(); }
		}

		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns at once when nobody is subscribed. CallerMemberName supplies the name of the
		/// property whose setter made the call.
		/// </summary>
		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// If nothing to call, return
			if(PropertyChanged == null)
				return;

			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
