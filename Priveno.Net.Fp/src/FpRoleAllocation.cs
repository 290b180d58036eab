/*
 * Describes one role's permission set: a validated role name and five flags for browse, create,
 * read, update and delete. Every setter stores its value and raises PropertyChanged. The role name
 * also passes through FpLib.ValidateString with a minimum of 1 and ROLE_NAME_MAX_LENGTH as
 * maximum, and whatever that call returns is what gets kept. CompareTo orders instances by role
 * name, ignoring case.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// FpRoleAllocation: Role based allocation of permissions
	/// </summary>
	[Serializable]
	[DataContract]
	public sealed class FpRoleAllocation : FpBase, IFpRoleAllocation
		, IComparable
		, INotifyPropertyChanged
	{
		#region Fields

		private string _roleName;
		private bool   _canBrowse;
		private bool   _canCreate;
		private bool   _canRead;
		private bool   _canUpdate;
		private bool   _canDelete;

		#endregion

		public const int ROLE_NAME_MAX_LENGTH = 100;

		#region Constructors

		/// <summary>
		/// Initialise a new instance
		/// </summary>
		public FpRoleAllocation()
		{
			// Goes through the setter, so the placeholder name gets the same ValidateString call
			// as any other name. The flags start false, so a new role grants nothing.
			RoleName = "[Default]";
			CanBrowse = false;
			CanCreate = false;
			CanRead = false;
			CanUpdate = false;
			CanDelete = false;
		}

		/// <summary>
		/// Initialise a new instance
		/// </summary>
		/// <param name="roleName">Role Name</param>
		/// <param name="canBrowse">Can Browse</param>
		/// <param name="canCreate">Can Create</param>
		/// <param name="canRead">Can Read</param>
		/// <param name="canUpdate">Can Update</param>
		/// <param name="canDelete">Can Delete</param>
		public FpRoleAllocation(string roleName, bool canBrowse, bool canCreate, bool canRead, bool canUpdate, bool canDelete)
		{
			// The name gets the same ValidateString call as any later assignment.
			RoleName = roleName;
			CanBrowse = canBrowse;
			CanCreate = canCreate;
			CanRead = canRead;
			CanUpdate = canUpdate;
			CanDelete = canDelete;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Role Name
		/// </summary>
		[DataMember]
		public string RoleName
		{
			get
			{
				return _roleName;
			}
			set
			{
				_roleName = FpLib.ValidateString(value, 1, ROLE_NAME_MAX_LENGTH, false, "RoleName");
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Exposes the limit as an instance property; having no DataMember, it is not part of the
		/// data contract.
		/// </summary>
		public int RoleNameMaxLength { get { return ROLE_NAME_MAX_LENGTH; } }

		[DataMember]
		public bool CanBrowse
		{
			get { return _canBrowse; }
			set { _canBrowse = value; OnPropertyChanged(); }
		}

		[DataMember]
		public bool CanCreate
		{
			get { return _canCreate; }
			set { _canCreate = value; OnPropertyChanged(); }
		}

		[DataMember]
		public bool CanRead
		{
			get { return _canRead; }
			set { _canRead = value; OnPropertyChanged(); }
		}

		[DataMember]
		public bool CanUpdate
		{
			get { return _canUpdate; }
			set { _canUpdate = value; OnPropertyChanged(); }
		}

		[DataMember]
		public bool CanDelete
		{
			get { return _canDelete; }
			set { _canDelete = value; OnPropertyChanged(); }
		}

		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		public int CompareTo(object obj)
		{
			// A non-null instance sorts after null. Any object that is not an FpRoleAllocation
			// throws ArgumentException below.
			if(obj == null) return 1;

			FpRoleAllocation otherRoleAllocation = obj as FpRoleAllocation;
			if(otherRoleAllocation != null)
			{
				// Uses an ordinal, case-insensitive comparison, and Math.Sign reduces the result
				// to -1, 0 or 1. For example, "admin" against "Admin" gives 0, and "Admin" against
				// "Editor" gives -1.
				return Math.Sign(String.Compare(this.RoleName, otherRoleAllocation.RoleName,
					StringComparison.OrdinalIgnoreCase));
			}
			else
				throw new ArgumentException();
		}

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// If nothing to call, return
			if(PropertyChanged == null)
				return;

			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
