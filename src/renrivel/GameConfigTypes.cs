// Protobuf contracts for the entries of GameConfigAll.
using System;
using System.ComponentModel;
using ProtoBuf;

namespace renrivel
{
    /// <summary>
    /// The Name given to ProtoContract and ProtoMember is the protobuf name. The wire format uses
    /// only the member numbers, so changing a number breaks data already written, while renaming a
    /// property does not.
    /// </summary>
    [ProtoContract(Name = @"GameConfigLevelInfo")]
    [Serializable]
    public class GameConfigLevelInfo : IExtensible
    {
        /// <summary>
        /// TwosComplement stores the int as a plain varint. Level 3 is written as key byte 0x08
        /// (field 1, wire type 0) followed by 0x03, while a negative value takes ten bytes.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"level", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int level { get; set; }

        /// <summary>
        /// Field 2 has key byte 0x10, so randomGroup 5 is written as 0x10 0x05.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"randomGroup", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int randomGroup { get; set; }

        /// <summary>
        /// Holds fields that the data carries but this class has no member for, so they are written
        /// back on serialization.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Creates the extension object only when createIfMissing is true.
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [ProtoContract(Name = @"GameConfigRandomGroup")]
    [Serializable]
    public class GameConfigRandomGroup : IExtensible
    {
        /// <summary>
        /// With DefaultValue(0), protobuf-net omits a zero when writing, and a missing field reads
        /// back as 0.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"typeId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int typeId { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"levelId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int levelId { get; set; }

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [ProtoContract(Name = @"GameConfigConstant")]
    [Serializable]
    public class GameConfigConstant : IExtensible
    {
        /// <summary>
        /// All four constants are optional ints numbered 1 to 4; a file without one of them gives
        /// 0.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Comment_Level", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int Comment_Level { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"RELIVE_DELAY", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int RELIVE_DELAY { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"INTER_MIN_TIME", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int INTER_MIN_TIME { get; set; }

        [ProtoMember(4, IsRequired = false, Name = @"INTER_INTERVALS", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int INTER_INTERVALS { get; set; }

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [ProtoContract(Name = @"GameConfigFlowerInfo")]
    [Serializable]
    public class GameConfigFlowerInfo : IExtensible
    {
        /// <summary>
        /// count and weight follow the same rules: field 1 has key 0x08 and field 2 has key 0x10.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"count", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int count { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"weight", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(0)]
        public int weight { get; set; }

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
