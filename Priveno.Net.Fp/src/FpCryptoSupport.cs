using System;
using System.Data;

namespace Priveno.Net.Fp
{
    public abstract class FpCryptoSupport
    {

        private IFpCryptoCompProvider _cryptoComp;
        /// <summary>
        /// Must be assigned before any protected method runs, since each one dereferences it.
        /// </summary>
        public IFpCryptoCompProvider CryptoComp
        {
            get
            {
                return _cryptoComp;
            }
            set
            {
                _cryptoComp = value;
            }
        }
        #region "Protected methods and functions"

        /// <summary>
        /// Rejects null or empty input, then encrypts with the provider and encodes the result with
        /// FpLib.ByteToBase64.
        /// </summary>
        protected string EncryptBytes(byte[] bytData, bool blnForStorage, bool blnCompress)
        {
            if (bytData == null)
            {
                throw new Exception("EncryptBytes() exception [array of data for encryption cannot be nothing]");
            }

            if (bytData.Length == 0)
            {
                throw new Exception("EncryptBytes() exception [array of data for encryption cannot be empty ]");
            }

            return FpLib.ByteToBase64(_cryptoComp.EncryptBytes(bytData, GenerateKey(blnForStorage)));
        }

        /// <summary>
        /// Reverses EncryptBytes: decodes with FpLib.Base64ToByte and decrypts with a key generated
        /// from the same flag.
        /// </summary>
        protected byte[] DecryptBytes(string strData, bool blnForStorage, bool blnCompress)
        {
            if (strData == null)
            {
                throw new Exception("DecryptBytes() exception [array of data cannot be nothing]");
            }

            if (strData.Length == 0)
            {
                throw new Exception("DecryptBytes() exception [array of data cannot be empty ]");
            }

            byte[] bytData;

            bytData = FpLib.Base64ToByte(strData);

            return _cryptoComp.DecryptBytes(bytData, GenerateKey(blnForStorage));
        }

        /// <summary>
        /// The provider fills the new DataSet in place, and compress is passed on as its decompress
        /// flag.
        /// </summary>
        protected DataSet DecryptDs(string data, bool forStorage, bool compress)
        {
            DataSet ds = new DataSet();

            //Validation...
            if (data == null)
            {
                throw new Exception("DecryptDS() exception [string of data cannot be nothing]");
            }

            if (data.Length == 0)
            {
                throw new Exception("DecryptDS() exception [string of data cannot be an empty string]");
            }

            _cryptoComp.DecryptDsFromString(ds, data, compress, GenerateKey(forStorage));
            return ds;
        }

        /// <summary>
        /// Only null is rejected; an empty DataSet still goes to the provider.
        /// </summary>
        protected string EncryptDs(DataSet ds, bool forStorage, bool compress)
        {
            if (ds == null)
            {
                throw new Exception("EncryptDS() exception [ds cannot be nothing]");
            }

            return _cryptoComp.EncryptDsToString(ds, compress, GenerateKey(forStorage));
        }
        #endregion

        #region "Private methods and functions"
        /// <summary>
        /// Storage keys come from the provider and do not depend on the time. Otherwise a 32-byte
        /// zero array gets the century at index 0, the year within the century at 2, month at 12,
        /// day at 13 and hour at 24; every other byte stays zero.
        /// </summary>
        private byte[] GenerateKey(bool blnForStorage)
        {

            //This is used as the default encryption key...
            //Current time will be overlayed onto this key if encrypted comms are used...
            byte[] key = new byte[32];

            if (blnForStorage)
            {
                //This is used to read/write from a file...we want no dependency on server time...
                key = _cryptoComp.MakeObfuscationKey();
            }
            else
            {
                //Overlay the current time...
                DateTime d;
                long myYear;
                long myCentury;
                int myHour;

                d = DateTime.UtcNow;
                // Convert.ToInt32 rounds d.Year / 100 to the nearest whole number rather than
                // truncating; early in a century this gives the century prefix and leaves myYear
                // as the last two digits.
                myCentury = Convert.ToInt32(d.Year / 100d);
                myYear = d.Year - (Convert.ToInt32(myCentury * 100));

                myHour = d.Hour;
                // During minute 59 the hour byte is set to 10. A key made then matches one made a
                // minute earlier or later only if that hour is 10.
                if (d.Minute == 59)
                {
                    myHour = 10;
                }

                key[0] = (byte)myCentury;
                key[2] = (byte)myYear;
                key[12] = (byte)d.Month;
                key[13] = (byte)d.Day;
                key[24] = (byte)myHour;
            }

            return key;
        }
        #endregion
    }
}
