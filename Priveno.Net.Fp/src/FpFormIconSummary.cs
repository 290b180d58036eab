/*
 * Carries a form id and its icon as a Base64 string as a data contract, and raises PropertyChanged
 * after each setter stores its value.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Priveno.Net.Fp {
	[DataContract]
	public class FpFormIconSummary : FpBase, IFpFormIconSummary, INotifyPropertyChanged {
		private decimal _formId;
		private string _iconBase64;

		public event PropertyChangedEventHandler PropertyChanged;

		[DataMember]
		public decimal FormId 
		{
			get { return _formId; }
			set { _formId = value; OnPropertyChanged("FormId"); }
		}
		
		[DataMember]
		public string IconBase64
		{
			get { return _iconBase64; }
			set { _iconBase64 = value; OnPropertyChanged("IconBase64"); }
		}

		/// <summary>
		/// The local copy keeps the handler from turning null between the check and the call.
		/// </summary>
		void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
