/*
 * Models the game-configuration payload, which arrives as JSON and is written and read back with
 * protobuf. ResponseData wraps a status code and message around ResponseGames, which holds a
 * version number and a list of ResponseGameInfo, each owning its sections. ResponseGameInfo adds
 * lookups over its sections, a localized name, and parsing of its type string into the GameType
 * enum. The JSON names and ProtoMember tags form the wire format, and the tag numbers must stay
 * fixed because they identify fields in protobuf bytes already written.
 */
using ProtoBuf;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;


namespace Pelvavik
{
    //=========================
    //    GameData
    //=========================
    [System.Serializable,ProtoContract]
    public class ResponseData:ICloneable
    {

        /// <summary>
        /// Status from the server; PatchManager accepts the payload only when it equals 200.
        /// </summary>
        [JsonProperty("code"), ProtoMember(1, Name = "code")]
        public int               Code;

        [JsonProperty("msg"), ProtoMember(2, Name = "msg")]
        public string            Msg;

        [JsonProperty("data"), ProtoMember(3, Name = "data")]
        public ResponseGames       Games;

        /// <summary>
        /// Code starts at -1, so a JSON body with no code field deserializes to a non-200 status.
        /// Games starts empty rather than null.
        /// </summary>
        public ResponseData()
        {
            Code = -1;
            Games =new ResponseGames();
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same Games object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    //=========================
    //    Level
    //=========================
    [System.Serializable, ProtoContract]
    public class ResponseGames:ICloneable
    {
        /// <summary>
        /// PatchManager treats an empty list as no update.
        /// </summary>
        [JsonProperty("games")]
        [ProtoMember(1, Name = "games")]
         public List<ResponseGameInfo> games;

          /// <summary>
          /// Copied into ConfigVersion.GameConfigVersion after a save and sent as the local version
          /// on the next game-config request.
          /// </summary>
          [JsonProperty("version"), ProtoMember(2, Name = "version")]
        public int Version;
       

        public ResponseGames()
        {
            Version = 0;
            games = new List<ResponseGameInfo>();
        }

        public string GetJsonString()
        {
            return JsonHelper.SerializeObject(this);
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    // 关卡组数据
    [System.Serializable, ProtoContract]
    public class ResponseGameInfo
    {

        [JsonProperty("type"), ProtoMember(1, Name = "type")]
        public string GameType;

        [JsonProperty("name"), ProtoMember(2, Name = "name")]
        public string Name;
          /// <summary>
          /// Localized names keyed by the language string; read by GetName.
          /// </summary>
          [JsonProperty("names"), ProtoMember(3, Name = "names")]
         public Dictionary<string, string> Names;
        [JsonProperty("sections"), ProtoMember(4, Name = "sections")]
        public List<ResponseSection> Sections;


        public ResponseGameInfo()
        {
            Sections = new List<ResponseSection>();
        }

        /// <summary>
        /// Parses GameType by enum member name, case-sensitively. Enum.Parse throws if the string
        /// is null or names no member, so call IsValidGameType first when the value may be unknown.
        /// </summary>
        [JsonIgnore,ProtoIgnore]
        public GameType EGameType
        {
            get
            {

                return (GameType)Enum.Parse(typeof(GameType), GameType);
            }
        }

        /// <summary>
        /// Returns false without logging when the type does not parse. It logs an error when the
        /// type parses but GlobalGameController rejects it.
        /// </summary>
        public bool IsValidGameType()
        {
            try
            {
                GameType egameType = (GameType) Enum.Parse(typeof(GameType), GameType);
              
                if(GlobalGameController.IsValid(egameType))
                {
                    return true;
                }
                else
                {
            
                    LogUtil.LogError(string.Format("the gameType [{0}] is not client config",GameType));
                    return false;
                }
               
                
            }
            catch (System.Exception e)
            {

                return false;
            }
        }

        /// <summary>
        /// Looks up Names using the string form of the current language type as key, and passes
        /// Name as TryGet's third argument.
        /// </summary>
        public string GetName()
        {
            return DictionaryExtension.TryGet(Names,
                MonoSingleton<LanguagesManager>.Instance.GetLanguageType(MonoSingleton<LanguagesManager>.Instance
                    .LanguageType)
                .ToString(), Name);
        }

        /// <summary>
        /// List.Find returns null when no section has this Id.
        /// </summary>
        public ResponseSection GetSection(int sectionId)
        {
           return Sections.Find(s => s.Id == sectionId);
        }

        /// <summary>
        /// IndexOf returns -1 for a section not in this list, so such a section is never the guide
        /// level.
        /// </summary>
        public bool IsGuideLevel(ResponseSection  section,int levelId)
        {
            return Sections.IndexOf(section) == 0 && levelId == 0;
        }

        public bool IsFirstSection(ResponseSection section)
        {
            return Sections.IndexOf(section) == 0;
        }

        public int IndexOfSection(ResponseSection section)
        {
            return Sections.IndexOf(section);
        }

        /// <summary>
        /// Splits sections by IsExtend; the true and false calls together cover every section
        /// exactly once.
        /// </summary>
        public List<ResponseSection> GetSections(bool isExtend)
        {
            return Sections.FindAll(s => s.IsExtend() == isExtend);
        }

        public override string ToString()
        {
            return string.Format("Type={0},Name={1}",GameType,Name);
        }

    }
}
