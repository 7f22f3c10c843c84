using System;

namespace KWServer.Requests
{
    /// <summary>
    /// A server object with an ID and a version; a higher version is newer.
    /// </summary>
    [Serializable]
    public class ServerObjectDocument : ServerObjectBase
    {
        public string objectID;
        public long version;

        protected override void AddMappings()
        {
            AddMapping<string>("objectID", () => objectID);
            AddMapping<long>("version", () => version);
        }

        public override bool IsNewer(ServerObjectBase other)
        {
            ServerObjectDocument document = other as ServerObjectDocument;
            return document != null && document.version < version;
        }
    }
}
