using System.IO;

namespace Cyrivan.ArchiveNs
{
    // 可序列化
    public interface ISerializable
    {
        // 把数据内容写到文件里
        void Serialize(BinaryWriter w);

        // 从文件里读数据
        void Deserialize(BinaryReader r);
    }
}
