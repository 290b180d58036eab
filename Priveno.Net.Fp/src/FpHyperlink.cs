/*
 * Holds a link's URL and title as data-contract members and converts between the object and a
 * string form. HyperlinkString serializes the current instance, StringToHyperlink deserializes a
 * string back, and IsHyperlinkStringValid tests a string by attempting that deserialization.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Priveno.Net.Fp
{
    [DataContract]
    public class FpHyperlink : FpBase, IFpHyperlink
    {
        private string _url;
        private string _title;

        public FpHyperlink()
        {
            
        }
        public FpHyperlink(string url, string title)
        {
            _url = url;
            _title = title;
        }

        [DataMember]
        public string Url
        {
            get => _url;
            set => _url = value;
        }

        [DataMember]
        public string Title
        {
            get => _title;
            set => _title = value;
        }
        
        [IgnoreDataMember]
        public string HyperlinkString => this.SerializeToString();

        /// <summary>
        /// A string counts as valid when it is non-empty and deserializing it throws nothing; any
        /// exception yields false instead of propagating, and the parsed result is discarded.
        /// </summary>
        public static bool IsHyperlinkStringValid(string hyperlinkString)
        {
            try
            {
                if (!string.IsNullOrEmpty(hyperlinkString))
                {
                   StringToHyperlink(hyperlinkString);
                   return true;
                }
                return false;
            }
            catch (Exception)
            {
                //Not json or not valid hyperlink
                return false;
            }
        }
        public static FpHyperlink StringToHyperlink(string hyperlinkString)
        {
            return FpExtensions.Deserialize<FpHyperlink>(hyperlinkString);
        }
    }
}
