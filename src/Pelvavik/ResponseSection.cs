using ProtoBuf;
using Newtonsoft.Json;

namespace Pelvavik
{
    /// <summary>
    /// One section of a game: Count levels kept in the level file named by the last part of Url.
    /// Sections marked extend are listed apart from the normal ones on the section screen.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class ResponseSection
    {
        [JsonProperty("id"), ProtoMember(1, Name = "id")]
        public int Id;

        [JsonProperty("name"), ProtoMember(2, Name = "name")]
        public string Name;

        [JsonProperty("count"), ProtoMember(3, Name = "count")]
        public int Count;

        [JsonProperty("url"), ProtoMember(4, Name = "url")]
        public string Url;

        [JsonProperty("difficulty"), ProtoMember(5, Name = "difficulty")]
        public string difficulty;

        [JsonProperty("needUnlock"), ProtoMember(6, Name = "needUnlock")]
        public bool NeedUnlock;

        [JsonProperty("unlockCoins"), ProtoMember(7, Name = "unlockCoins")]
        public int UnlockCoins;

        [JsonProperty("extend"), ProtoMember(8, Name = "extend")]
        public bool Extend;

        /// <summary>
        /// The name used in analytics; the configured name is the English one.
        /// </summary>
        public string GetEnName()
        {
            return Name;
        }

        public bool IsExtend()
        {
            return Extend;
        }
    }
}
