/*
 * Describes how one field of a form is printed. It holds ids tying it to a print definition, field
 * and form, and its place in the print order. It also holds a fixed image, pre- and post-texts and
 * the PrintIfEmpty, PrintIfYesOrPop and PrintIfNo texts, along with a carriage-return count, a
 * form-feed flag, font size and style flags, and two next-step ids. Each setter stores its value
 * and raises PropertyChanged with the property's name. Strings are checked by FpLib.ValidateString
 * and the counts by FpLib.ValidateInt against the class constants. CompareTo orders definitions by
 * PrintOrderId, and the [DataMember] properties form the serialized contract.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	[DataContract]
	public sealed class FpPrintDef : FpBase, IFpPrintDef, IFpPrintItem, IComparable, INotifyPropertyChanged
    {
        #region Fields

        private int _printDefId;
        private int _fieldDefId;
        /// <summary>
        /// FormDefId is a decimal while the constructor takes an int, which converts implicitly
        /// without loss.
        /// </summary>
        private decimal _formDefId;
        private int _printOrderId;
        /// <summary>
        /// A default-constructed instance starts with one carriage return and font size 10; the
        /// ids, next-step ids and bool flags start at 0 or false.
        /// </summary>
        private int _printCrCount = 1;
        private int _fontSize = 10;
        private int _nextIfYesOrPop;
        private int _nextIfNoOrEmpty;
        private bool _printFormFeed;
        private bool _isBold;
        private bool _isItalic;
        private bool _isUnderlined;
        private bool _isChecksumShown;
        private bool _isImageShown;
        private bool _isInvisible;
        /// <summary>
        /// Text fields start as empty strings rather than null, so each text getter of a fresh
        /// instance returns an empty string; _printFormProperty keeps the default value of its
        /// type.
        /// </summary>
        private string _printFixedImage = "";
        private string _printPreText = "";
        private string _printIfEmpty = "";
        private string _printIfYesOrPop = "";
        private string _printIfNo = "";
        private string _printPostText = "";
        private FormProperty _printFormProperty;

        /// <summary>
        /// These are the bounds passed to the validators: the fixed image allows 100 characters,
        /// each printed text 5000, and both counts are capped at 100. Each constant is also exposed
        /// by a matching instance property.
        /// </summary>
        public const int PRINT_FIXED_IMAGE_MAX_LENGTH = 100;
        public const int PRINT_PRE_TEXT_MAX_LENGTH = 5000;
        public const int PRINT_IF_EMPTY_MAX_LENGTH = 5000;
        public const int PRINT_IF_YES_OR_POP_MAX_LENGTH = 5000;
        public const int PRINT_IF_NO_MAX_LENGTH = 5000;
        public const int PRINT_POST_TEXT_MAX_LENGTH = 5000;
        public const int PRINT_CR_COUNT_MAX = 100;
        public const int FONT_SIZE_MAX = 100;
        
        #endregion

        #region Events

        /// <summary>
        /// Raised by OnPropertyChanged after each setter has stored its value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors

        public FpPrintDef()
        {
            // must have default constructor as emumerations need it when instantiated
        }

        /// <summary>
        /// Assigns through every setter in the listed order, so the string and int checks also run
        /// during construction. If a validator throws, construction stops there and the later
        /// properties are never set.
        /// </summary>
        public FpPrintDef(int printDefId, int formDefId, int fieldDefId, int printOrderId, string printFixedImage, string printPreText,
            string printIfEmpty, string printIfYesOrPop, string printIfNo, string printPostText, int printCrCount, bool printFormFeed,
            int fontSize, bool isBold, bool isItalic, bool isUnderlined, bool isChecksumShown, bool isImageShown, int nextIfYesOrPop,
            int nextIfNoOrEmpty, bool isInvisible, FormProperty printFormProperty)
        {

            PrintDefId = printDefId;
            FormDefId = formDefId;
            FieldDefId = fieldDefId;
            PrintOrderId = printOrderId;
            PrintFixedImage = printFixedImage;
            PrintPreText = printPreText;
            PrintIfEmpty = printIfEmpty;
            PrintIfYesOrPop = printIfYesOrPop;
            PrintIfNo = printIfNo;
            PrintPostText = printPostText;
            PrintCrCount = printCrCount;
            PrintFormFeed = printFormFeed;
            FontSize = fontSize;
            IsBold = isBold;
            IsItalic = isItalic;
            IsUnderlined = isUnderlined;
            IsChecksumShown = isChecksumShown;
            IsImageShown = isImageShown;
            NextIfYesOrPop = nextIfYesOrPop;
            NextIfNoOrEmpty = nextIfNoOrEmpty;
            IsInvisible = isInvisible;
            PrintFormProperty = printFormProperty;
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// The id properties are stored as given, with no range check, so 0 and negative ids are
        /// accepted.
        /// </summary>
        [DataMember]
        public int PrintDefId
        {
            get { return _printDefId; }
            set
            {
                _printDefId = value;
                OnPropertyChanged("PrintDefId");
            }
        }

        [DataMember]
        public int FieldDefId
        {
            get { return _fieldDefId; }
            set
            {
                _fieldDefId = value;
                OnPropertyChanged("FieldDefId");
            }
        }

        [DataMember]
        public decimal FormDefId
        {
            get { return _formDefId; }
            set
            {
                _formDefId = value;
                OnPropertyChanged("FormDefId");
            }
        }

        [DataMember]
        public int PrintOrderId
        {
            get { return _printOrderId; }
            set
            {
                _printOrderId = value;
                OnPropertyChanged("PrintOrderId");
            }
        }

        [DataMember]
        public string PrintFixedImage
        {
            get { return _printFixedImage; }
            set
            {
                // Stores the result of FpLib.ValidateString, not the raw value, with bounds of 0
                // and PRINT_FIXED_IMAGE_MAX_LENGTH. The four text setters that follow use the same
                // pattern with their own 5000 limit.
                _printFixedImage = FpLib.ValidateString(value, 0, PRINT_FIXED_IMAGE_MAX_LENGTH, false, "PrintFixedImage");
                OnPropertyChanged("PrintFixedImage");
            }
        }

        public int PrintFixedImageMaxLength
        { get { return PRINT_FIXED_IMAGE_MAX_LENGTH; } }

        [DataMember]
        public string PrintPreText
        {
            get { return _printPreText; }
            set
            {
                _printPreText = FpLib.ValidateString(value, 0, PRINT_PRE_TEXT_MAX_LENGTH, false, "PrintPreText");
                OnPropertyChanged("PrintPreText");
            }
        }

        public int PrintPreTextMaxLength
        { get { return PRINT_PRE_TEXT_MAX_LENGTH; } }

        [DataMember]
        public string PrintIfEmpty
        {
            get { return _printIfEmpty; }
            set
            {
                _printIfEmpty = FpLib.ValidateString(value, 0, PRINT_IF_EMPTY_MAX_LENGTH, false, "PrintIfEmpty");
                OnPropertyChanged("PrintIfEmpty");
            }
        }

        public int PrintIfEmptyMaxLength
        { get { return PRINT_IF_EMPTY_MAX_LENGTH; } }

        [DataMember]
        public string PrintIfYesOrPop
        {
            get { return _printIfYesOrPop; }
            set
            {
                _printIfYesOrPop = FpLib.ValidateString(value, 0, PRINT_IF_YES_OR_POP_MAX_LENGTH, false, "PrintIfYes");
                OnPropertyChanged("PrintIfYesOrPop");
            }
        }

        public int PrintIfYesOrPopMaxLength
        { get { return PRINT_IF_YES_OR_POP_MAX_LENGTH; } }

        [DataMember]
        public string PrintIfNo
        {
            get { return _printIfNo; }
            set
            {
                _printIfNo = FpLib.ValidateString(value, 0, PRINT_IF_NO_MAX_LENGTH, false, "PrintIfNo");
                OnPropertyChanged("PrintIfNo");
            }
        }

        public int PrintIfNoMaxLength
        { get { return PRINT_IF_NO_MAX_LENGTH; } }

        [DataMember]
        public string PrintPostText
        {
            get { return _printPostText; }
            set
            {
                _printPostText = FpLib.ValidateString(value, 0, PRINT_POST_TEXT_MAX_LENGTH, false, "PrintPostText");
                OnPropertyChanged("PrintPostText");
            }
        }

        public int PrintPostTextMaxLength
        { get { return PRINT_POST_TEXT_MAX_LENGTH; } }

        [DataMember]
        public int PrintCrCount
        {
            get { return _printCrCount; }
            set
            {
                // 0 lies within the bounds passed here, so a count of zero goes to ValidateInt
                // with the range 0 to PRINT_CR_COUNT_MAX. FontSize uses 1 as its lower bound
                // instead.
                _printCrCount = FpLib.ValidateInt(value, 0, PRINT_CR_COUNT_MAX, "PrintCrCount");
                OnPropertyChanged("PrintCrCount");
            }
        }

        public int PrintCrCountMax
        { get { return PRINT_CR_COUNT_MAX; } }

        [DataMember]
        public bool PrintFormFeed
        {
            get { return _printFormFeed; }
            set
            {
                _printFormFeed = value;
                OnPropertyChanged("PrintFormFeed");
            }
        }
 
        [DataMember]
        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                // The lower bound is 1 rather than 0, so the validator gets a range of 1 to
                // FONT_SIZE_MAX.
                _fontSize = FpLib.ValidateInt(value, 1, FONT_SIZE_MAX, "FontSize");
                OnPropertyChanged("FontSize");
            }
        }

        public int FontSizeMax
        { get { return FONT_SIZE_MAX; } }

        [DataMember]
        public bool IsBold
        {
            get { return _isBold; }
            set
            {
                _isBold = value;
                OnPropertyChanged("IsBold");
            }
        }

        [DataMember]
        public bool IsItalic
        {
            get { return _isItalic; }
            set
            {
                _isItalic = value;
                OnPropertyChanged("IsItalic");
            }
        }

        [DataMember]
        public bool IsUnderlined
        {
            get { return _isUnderlined; }
            set
            {
                _isUnderlined = value;
                OnPropertyChanged("IsUnderlined");
            }
        }

        [DataMember]
        public bool IsChecksumShown
        {
            get { return _isChecksumShown; }
            set
            {
                _isChecksumShown = value;
                OnPropertyChanged("IsChecksumShown");
            }
        }

        [DataMember]
        public bool IsImageShown
        {
            get { return _isImageShown; }
            set
            {
                _isImageShown = value;
                OnPropertyChanged("IsImageShown");
            }
        }

        [DataMember]
        public int NextIfYesOrPop
        {
            // NextIfYesOrPop and NextIfNoOrEmpty are plain stored ints; nothing in this type
            // checks what they refer to.
            get { return _nextIfYesOrPop; }
            set
            {
                _nextIfYesOrPop = value;
                OnPropertyChanged("NextIfYesOrPop");
            }
        }

        [DataMember]
        public int NextIfNoOrEmpty
        {
            get { return _nextIfNoOrEmpty; }
            set
            {
                _nextIfNoOrEmpty = value;
                OnPropertyChanged("NextIfNoOrEmpty");
            }
        }

        [DataMember]
        public bool IsInvisible
        {
            get { return _isInvisible; }
            set
            {
                _isInvisible = value;
                OnPropertyChanged("IsInvisible");
            }
        }
        
        /// <summary>
        /// Stored as given, without validation; the constructor assigns it last.
        /// </summary>
        [DataMember]
        public FormProperty PrintFormProperty
        {
            get { return _printFormProperty; }
            set
            {
                _printFormProperty = value;
                OnPropertyChanged("PrintFormProperty");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Accepts any IFpPrintDef, not only FpPrintDef, and maps the PrintOrderId difference to
        /// -1, 0 or 1. For example, PrintOrderId 2 against 7 gives a diff of -5 and returns -1. A
        /// null argument returns 1, so nulls sort first; an argument that is not an IFpPrintDef
        /// throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            IFpPrintDef printRow = obj as IFpPrintDef;
            if (printRow != null)
            {
                int diff = PrintOrderId - printRow.PrintOrderId;
                if (diff < 0) return -1;
                if (diff == 0) return 0;
                return 1;
            }
            else throw new ArgumentException();
        }

        #endregion

        /// <summary>
        /// Invokes the handlers only when at least one is attached. The names passed match the
        /// property names, which is what PropertyChanged listeners such as data bindings compare
        /// against.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
