/*
 * Holds one category's data (id, name, description, Base64 icon, order and favourite flag) as a
 * serializable object that notifies listeners whenever a property is set. Name and description
 * writes go through FpLib.ValidateString with the length limits declared here, and the field keeps
 * whatever that call returns. The other setters store the value as given. Each setter stores the
 * value first and then raises PropertyChanged, so a handler reading the property sees the new
 * value.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Priveno.Net.Fp
{
    [Serializable]
    [DataContract]
    public sealed class FpCategory : FpBase, IFpCategory, IFpExportCategory, INotifyPropertyChanged
    {
        /// <summary>
        /// Strings start empty, so a category built with the parameterless constructor returns ""
        /// rather than null until one is set.
        /// </summary>
        private string      _categoryName         = "";
        private string      _categoryDescription  = "";
        private string      _iconBase64           = "";
        private int       _categoryId;
        private int       _categoryOrderId;
        private bool      _isFavourite;

        /// <summary>
        /// The category name max length in <see cref="System.Char"/>.
        /// </summary>
        public const int    CATEGORY_NAME_MAX_LENGTH        = 20;

        /// <summary>
        /// The category description max length in <see cref="System.Char"/>.
        /// </summary>
        public const int    CATEGORY_DESCRIPTION_MAX_LENGTH = 200;

        /// <summary>
        /// The icon identifier max length in <see cref="System.Char"/>.
        /// </summary>
        public const int    ICON_ID_MAX_LENGTH = 50;

        public event PropertyChangedEventHandler PropertyChanged;

        public FpCategory() 
        {
        }
        /// <summary>
        /// Assigns through the properties rather than the fields, so name and description get the
        /// same length checks as later writes; no handler can be attached yet, so the raised events
        /// reach nobody.
        /// </summary>
        public FpCategory(int categoryId, string categoryName, string categoryDescription, string iconBase64)
        {
            this.CategoryId = categoryId;
            this.CategoryName = categoryName;
            this.CategoryDescription =  categoryDescription;
            this.IconBase64 = iconBase64;
        }

        [DataMember]
        public int CategoryId
        {
            get => _categoryId;
            set
            {
                _categoryId = value;
                OnPropertyChanged(nameof(CategoryId));
            }
        }

        [DataMember]
        public string CategoryName
        {
            get => _categoryName;
            set
            {
                // The bounds passed are 0 to 20 characters; the false argument and the property
                // name go to FpLib.ValidateString unchanged.
                _categoryName = FpLib.ValidateString(value, 0, CATEGORY_NAME_MAX_LENGTH, false, nameof(CategoryName));
                OnPropertyChanged(nameof(CategoryName));
            }
        }

        /// <summary>
        /// Exposes the constant to callers that only hold an instance and is left out of
        /// data-contract serialization, like the description limit below.
        /// </summary>
        [IgnoreDataMember]
        public int CategoryNameMaxLength => CATEGORY_NAME_MAX_LENGTH;

        [DataMember]
        public string CategoryDescription
        {
            get => _categoryDescription;
            set
            {
                _categoryDescription = FpLib.ValidateString(value, 0, CATEGORY_DESCRIPTION_MAX_LENGTH, false, nameof(CategoryDescription));
                OnPropertyChanged(nameof(CategoryDescription));
            }
        }

        [IgnoreDataMember]
        public int CategoryDescriptionMaxLength => CATEGORY_DESCRIPTION_MAX_LENGTH;

        [DataMember]
        public string IconBase64
        {
            get => _iconBase64;
            set
            {
                _iconBase64 = value;
                OnPropertyChanged(nameof(IconBase64));
            }
        }

        [DataMember]
        public int CategoryOrderId
        {
            get => _categoryOrderId;
            set
            {
                _categoryOrderId = value;
                OnPropertyChanged(nameof(CategoryOrderId));
            }
        }

        [DataMember]
        public bool IsFavourite
        {
            get => _isFavourite;
            set
            {
                _isFavourite = value;
                OnPropertyChanged(nameof(IsFavourite));
            }
        }

        /// <summary>
        /// With no subscribers the null-conditional call invokes nothing and raises no error.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
