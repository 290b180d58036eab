using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// A Property stores a name/value pair.
	/// </summary>
	[DataContract]
	[Serializable]  
	public sealed class FpProperty : FpBase, IFpProperty, IComparable  
	{
		/// <summary>
		/// Both limits are enforced by the setters through FpLib.ValidateString and exposed per
		/// instance by the MaxLength getters.
		/// </summary>
		public const int PROPERTY_NAME_MAX_LENGTH = 100;
		public const int PROPERTY_VALUE_MAX_LENGTH = 50000;
		private string _propertyName = string.Empty;
		private string _propertyValue = string.Empty;

		public FpProperty() {}
		public FpProperty(
			string propertyName)
		{
			this.PropertyName = propertyName;
			// The value starts empty rather than null, and still passes through the setter's
			// check.
			this.PropertyValue = string.Empty;
		}
		public FpProperty(
			string propertyName, 
			string propertyValue)
		{
			this.PropertyName = propertyName;
			this.PropertyValue = propertyValue;
		}

		#region PUBLIC METHODS
		/// <summary>
		/// PropertyName
		/// </summary>
		[DataMember]
		public string PropertyName
		{
			get { return _propertyName; }
			set { _propertyName = 
					FpLib.ValidateString(value, 0, FpProperty.PROPERTY_NAME_MAX_LENGTH, false, "PropertyName"); 
			}
		}
		/// <summary>
		/// max-length of PropertyName
		/// </summary>
		[IgnoreDataMember]
		public int PropertyNameMaxLength
		{
			get { return FpProperty.PROPERTY_NAME_MAX_LENGTH; }
		}


		/// <summary>
		/// PropertyValue
		/// </summary>
		[DataMember]
		public string PropertyValue
		{
			get { return _propertyValue; }
			set { _propertyValue = 
					FpLib.ValidateString(value, 0, FpProperty.PROPERTY_VALUE_MAX_LENGTH, false, "PropertyValue"); 
			}
		}
		/// <summary>
		/// max-length of PropertyValue
		/// </summary>
		[IgnoreDataMember]
		public int PropertyValueMaxLength
		{
			get { return FpProperty.PROPERTY_VALUE_MAX_LENGTH; }
		}
		#endregion

		#region IComparable interface methods
		/// <summary>
		/// Implementing compare for the IComparable interface.
		/// Note that this implementation is not comparing everything, just the key values.
		/// </summary>
		/// <param name="obj"></param>
		public int CompareTo(object obj) 
		{
			// Any instance sorts after null, as IComparable expects.
			if (obj == null) return 1;

			IFpProperty compareObj = obj as IFpProperty;
			if (compareObj != null) 
			{
				// Only names are compared, ignoring case ordinally, so "Color" and "COLOR" compare
				// equal whatever their values. Math.Sign limits the result to -1, 0 or 1.
				return Math.Sign(string.Compare(this.PropertyName, compareObj.PropertyName, StringComparison.OrdinalIgnoreCase));
			} 
			else 
			{
				// Objects that are not IFpProperty cannot be ordered against a property.
				throw new ArgumentException();
			}
		}
		#endregion
	}
}
