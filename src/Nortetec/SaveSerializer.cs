using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Nortetec
{
    public class SaveSerializer : ISerializer
    {
        public void Serialize<T>(Stream stream, T data)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(stream, data);
        }

        public T DeSerialize<T>(Stream stream)
        {
            BinaryFormatter bf = new BinaryFormatter();
            return ((T) (bf.Deserialize(stream)));
        }
    }
}
