/*
 * Host services for a search connector: role checks, media bytes, resolving another connector by
 * file name, logging, and serialization with compress and encrypt flags.
 */
namespace Priveno.Net.Fp
{
    public interface IFpSearchResources
    {
        bool IsInRole(string roleNames);
        FpRemoteTask<byte[]> GetMediaBytes(string mediaId, string size);
        IFpSearchConnector ResolveConnector(string connectorFileName);
        void WriteLog(string sysKey, string userId, string deviceId, EntryType entryType, string message, string codePos, decimal containerId, string flagName, string flagValue);
        string SerializeObject(object objectToSerialize, bool compress, bool encrypt);
        object DeserializeToObject(string serialized, bool decompress, bool decrypt);

    }
}
