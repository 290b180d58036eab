/*
 * Read-only link with a URL and title; HyperlinkString is left out of serialization.
 */
namespace Priveno.Net.Fp
{
    using System.Runtime.Serialization;

    public interface IFpHyperlink
    {
        [DataMember]
        string Url { get; }

        [DataMember]
        string Title { get; }

        [IgnoreDataMember]
        string HyperlinkString { get; }
    }
}
