/*
 * protobuf-net contract for the whole game configuration: tag 1 holds level infos, 2 random
 * groups, 3 optional constants and 4 flower infos. The list properties are getter-only over
 * readonly lists created with the object, so deserialization adds to them rather than replacing
 * them. constants is a settable reference that stays null when absent. Unknown fields are kept in
 * extensionObject through IExtensible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace renrivel
{
    [global::ProtoBuf.ProtoContract(Name = @"GameConfigAll")]
    [System.Serializable]
    public class GameConfigAll : global::ProtoBuf.IExtensible
    {
        private GameConfigConstant _constants;

        /// <summary>
        /// The tag numbers identify the fields in serialized data, so changing them makes existing
        /// data read into the wrong members.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"levelInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<GameConfigLevelInfo> levelInfos
        {
            get { return _levelInfos; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"randomGroups", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<GameConfigRandomGroup> randomGroups
        {
            get { return _randomGroups; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"constants",
             DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GameConfigConstant constants
        {
            get { return _constants; }
            set { _constants = value; }
        }

        private readonly List<GameConfigLevelInfo> _levelInfos = new List<GameConfigLevelInfo>();
        private readonly List<GameConfigRandomGroup> _randomGroups = new List<GameConfigRandomGroup>();
        private readonly List<GameConfigFlowerInfo> _flowerInfos = new List<GameConfigFlowerInfo>();

        [global::ProtoBuf.ProtoMember(4, Name = @"flowerInfos", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<GameConfigFlowerInfo> flowerInfos
        {
            get { return _flowerInfos; }
        }

        /// <summary>
        /// Explicit IExtensible implementation: Extensible.GetExtensionObject creates the extension
        /// store on demand when createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        private global::ProtoBuf.IExtension extensionObject;
    }
}
