/*
 * Saves an object to an XML file and reads it back with XmlSerializer. Load needs the same type
 * that Save wrote, and its caller casts the result.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace Garletix.Common
{
    /// <summary>
    /// 序列化管理,使用xml保存和读取
    /// </summary>
    public class SerializationHelper
    {
        public SerializationHelper() { }
        public static object Load(System.Type type, string filename)
        {
            FileStream fs = null;
            try
            {
                // FileShare.ReadWrite lets other handles keep reading and writing the file while
                // it is being deserialized.
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlSerializer xs = new XmlSerializer(type);
                return xs.Deserialize(fs);
            }
            finally
            {
                // Closes the stream even when opening or deserializing throws.
                if (fs != null) fs.Close();
            }
        }
        public static void Save(object obj, string filename)
        {
            FileStream fs = null;
            try
            {
                // FileMode.Create overwrites an existing file, so its old contents are lost.
                fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                // Uses the object's runtime type, so the matching type must be passed to Load to
                // read it back.
                XmlSerializer xs = new XmlSerializer(obj.GetType());
                xs.Serialize(fs, obj);
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

    }
}
