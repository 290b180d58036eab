/*
 * Describes a section by numeric id, name and display order. The name is checked through
 * FpLib.ValidateString against a minimum of 0 and SECTION_NAME_MAX_LENGTH. Setters raise
 * PropertyChanged after storing, and CompareTo orders sections by SectionId alone, not by
 * SectionOrderId.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	[Serializable]
	[DataContract]
	public sealed class FpSectionDef : FpBase, IFpSectionDef
		, IComparable
		, INotifyPropertyChanged
	{
		#region Fields

		private int    _sectionId;
		private string _sectionName;
		private int    _sectionOrderId;

		#endregion

		public const int SECTION_NAME_MAX_LENGTH = 200;

		#region Constructors

		/// <summary>
		/// Initialise a new instance
		/// </summary>
		public FpSectionDef()
		{
			SectionId = 0;
			// An empty name is accepted here, since the minimum length passed to ValidateString is
			// 0 rather than the 1 used for role names.
			SectionName = "";
		}

		/// <summary>
		/// Initialise a new instance
		/// </summary>
		/// <param name="sectionId">Section Id</param>
		/// <param name="sectionName">Section Name</param>
		public FpSectionDef(int sectionId, string sectionName)
		{
			SectionId = sectionId;
			SectionName = sectionName;
		}

		#endregion

		#region Properties

		[DataMember]
		public int SectionId
		{
			get { return _sectionId; }
			set { _sectionId = value; OnPropertyChanged(); }
		}

		[DataMember]
		public string SectionName
		{
			get
			{
				return _sectionName;
			}
			set
			{
				_sectionName = FpLib.ValidateString(value, 0, SECTION_NAME_MAX_LENGTH, false, "SectionName");
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// IgnoreDataMember keeps this read-only limit out of the serialized form.
		/// </summary>
		[IgnoreDataMember] public int SectionNameMaxLength { get { return SECTION_NAME_MAX_LENGTH; } }

		[DataMember]
		public int SectionOrderId
		{
			get { return _sectionOrderId; }
			set { _sectionOrderId = value; OnPropertyChanged(); }
		}

		#endregion

		#region IComparable Members
		public int CompareTo(object obj)
		{
			if(obj == null) return 1;

			// Accepts any IFpSectionDef, not only this class. Null sorts first, and any other type
			// throws ArgumentException.
			IFpSectionDef otherFpSectionDef = obj as IFpSectionDef;
			if(otherFpSectionDef != null)
			{
				// The sign of the difference gives the result. For example, ids 3 and 7 give -4
				// and so -1, while equal ids give 0.
				int difference = this.SectionId - otherFpSectionDef.SectionId;
				if(difference < 0) return -1;
				if(difference == 0) return 0;
				// else (difference > 0)
				return 1;
			}
			else
				throw new ArgumentException();
		}
		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// If nothing to call, return
			if(PropertyChanged == null)
				return;

			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
