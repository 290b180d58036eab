/*
 * Holds one item of a preset list: a definition name, preset texts and code, a numeric value, a
 * sort position, an optional thumbnail and colour, a prompt and a list of nested flag items. Each
 * setter stores its value and then raises PropertyChanged with the property's name. The string
 * setters first pass the value through FpLib.ValidateString with a minimum of 0 and the matching
 * length constant, except DefName, which checks the value itself. Items order by SortOrder through
 * CompareTo, and only the [DataMember] properties take part in data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    [Serializable]
	[DataContract]
    public sealed class FpListItem : FpBase, IFpListItem, IFpExportListItem, IComparable, INotifyPropertyChanged
    {
		#region Fields

		public const int DEF_NAME_MAX_LENGTH = 100; //TextBox - as 50 for US text by at least 50% - 100 is max required
        public const int PRESET_TEXT_MAX_LENGTH = 5000;
        public const int PRESET_SHORT_TEXT_MAX_LENGTH = 50;
        public const int PRESET_CODE_MAX_LENGTH = 50;
        // consistant with Form.cs & FxDashboard WPF Base64String conversion PresetThumbnailMaxLength
        public const int PRESET_THUMBNAIL_MAX_LENGTH = 25000;
        public const int PRESET_COLOUR_HEX_MAX_LENGTH = 9;

        /// <summary>
        /// A default-constructed item reports these bracketed placeholders until they are set;
        /// _presetCode starts empty, and the thumbnail, prompt, colour and flags start null.
        /// </summary>
        private string _defName = "[DefName]";
        private string _presetText = "[PresetText]";
        private string _presetShortText = "[PresetShortText]";
        private string _presetCode = "";
        private double _presetValue;
        private int _sortOrder;
        private string _presetThumbnailBase64;
        private string _prompt;
        private string _presetColourHex;
        private List<IFpListItem> _flags;

		#endregion

		#region Events
	
		public event PropertyChangedEventHandler PropertyChanged;
	
		/// <summary>
		/// Raises PropertyChanged only when a handler is attached; with none, a setter just stores
		/// its value.
		/// </summary>
		private void OnPropertyChanged(string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	
		#endregion

		#region Constructors

		public FpListItem()
        {
            // must have default constructor as emumerations need it when instantiated
        }

        /// <summary>
        /// Assigns through the setters rather than the fields, so the same checks run here. An
        /// empty or over-long defName throws ArgumentException before any later argument is stored.
        /// </summary>
        public FpListItem(string defName, string presetText, string presetShortText, string presetCode, double presetValue, int sortOrder)
        {
            DefName = defName;
            PresetText = presetText;
            PresetShortText = presetShortText;
            PresetCode = presetCode;
            PresetValue = presetValue;
            SortOrder = sortOrder;
        }

        #endregion

        #region Properties

        [DataMember]
        public string DefName
        {
            get { return _defName; }
            set
            {
                // Null, empty and over-long names are all rejected. The throw comes before the
                // assignment, so the previous name (initially "[DefName]") is kept; for example, a
                // 101-character name throws and a 100-character one is stored.
                if (string.IsNullOrEmpty(value) || value.Length > DEF_NAME_MAX_LENGTH)
                {
                    throw new ArgumentException();
                }
                _defName = value;
                OnPropertyChanged("DefName");
            }
        }

        /// <summary>
        /// Exposes the constant through the instance. It has no [DataMember], so it is not
        /// serialized; the other ...MaxLength properties follow the same pattern.
        /// </summary>
        public int DefNameMaxLength
        {
            get
            {
                return DEF_NAME_MAX_LENGTH;
            }
        }

        [DataMember]
        public string PresetText
        {
            get { return _presetText; }
            set
            {
                // Stores the result of FpLib.ValidateString, not the raw value, with bounds of 0
                // and PRESET_TEXT_MAX_LENGTH; the short-text and code setters use the same call
                // shape.
                _presetText = FpLib.ValidateString(value, 0, PRESET_TEXT_MAX_LENGTH, false, "PresetText");
    			OnPropertyChanged("PresetText");
            }
        }

        public int PresetTextMaxLength
        {
            get
            {
                return PRESET_TEXT_MAX_LENGTH;
            }
        }

        [DataMember]
        public string PresetShortText
        {
            get { return _presetShortText; }
            set
            {
                _presetShortText = FpLib.ValidateString(value, 0, PRESET_SHORT_TEXT_MAX_LENGTH, false, "PresetShortText");
    			OnPropertyChanged("PresetShortText");
	        }
        }

        public int PresetShortTextMaxLength
        {
            get
            {
                return PRESET_SHORT_TEXT_MAX_LENGTH;
            }
        }

        [DataMember]
        public string PresetCode
        {
            get { return _presetCode; }
            set
            {
                _presetCode = FpLib.ValidateString(value, 0, PRESET_CODE_MAX_LENGTH, false, "PresetCode");
    			OnPropertyChanged("PresetCode");
	        }
        }

        public int PresetCodeMaxLength
        {
            get
            {
                return PRESET_CODE_MAX_LENGTH;
            }
        }

        [DataMember]
        public double PresetValue
        {
            get { return _presetValue; }
            set
            {
                _presetValue = value;
    			OnPropertyChanged("PresetValue");
	        }
        }

        [DataMember]
        public string PresetThumbnailBase64
        {
            get { return _presetThumbnailBase64; }
            set
            {
                // Passes true as the fourth argument where the text setters pass false;
                // PresetColourHex does the same.
                _presetThumbnailBase64 = FpLib.ValidateString(value, 0, PRESET_THUMBNAIL_MAX_LENGTH, true, "PresetThumbnailBase64");
    			OnPropertyChanged("PresetThumbnailBase64");
	        }
        }

        public int PresetThumbnailBase64MaxLength
        {
            get
            {
                return PRESET_THUMBNAIL_MAX_LENGTH;
            }
        }

        [DataMember]
        public string PresetColourHex
        {
            get { return _presetColourHex; }
            set
            {
                _presetColourHex = value;
                _presetColourHex = FpLib.ValidateString(value, 0, PRESET_COLOUR_HEX_MAX_LENGTH, true, "PresetColourHex");
    			OnPropertyChanged("PresetColourHex");
	        }
        }

        public int PresetColourHexMaxLength
        {
            get
            {
                return PRESET_COLOUR_HEX_MAX_LENGTH;
            }
        }

        [DataMember]
        public int SortOrder
        {
            get { return _sortOrder; }
            set
            {
                _sortOrder = value;
    			OnPropertyChanged("SortOrder");
	        }
        }

        [DataMember]
        public string Prompt
        {
            get { return _prompt; }
            // Prompt is stored as given, without validation.
            set { _prompt = value;
                OnPropertyChanged("Prompt");
            }
        }

        [DataMember]
        public List<IFpListItem> Flags
        {
            get { return _flags; }
            // The list is kept by reference, so adding or removing items in it raises no
            // PropertyChanged; only assigning a new list does.
            set { _flags = value;
                OnPropertyChanged("Flags");
            }
        }
        #endregion

        /// <summary>
        /// Orders by SortOrder alone: SortOrder 3 against 5 returns -1, and two items with equal
        /// SortOrder compare as 0 whatever their names. A null argument returns 1, which puts nulls
        /// first in an ascending sort; an object that is not an FpListItem throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            FpListItem fp = obj as FpListItem;
            if (fp != null)
            {
                if (SortOrder < fp.SortOrder)
                    return -1;
                if (SortOrder > fp.SortOrder)
                    return 1;
                return 0;
            }
            else
                throw new ArgumentException("Object is not a FpFieldTypeDef");
        }
    }
}
