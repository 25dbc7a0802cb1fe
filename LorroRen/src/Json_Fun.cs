/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, using the
 * caller-supplied type as the data contract. Get_Json_String returns an empty string on any
 * failure and From_Json_String returns null, so callers have to check the result instead of
 * catching exceptions.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace LorroRen
{
    public static class Json_Fun
    {
        public static String Get_Json_String(Object Tar_Obj, Type Class_Type)
        {
            String retString = "";
            try
            {
                MemoryStream stream = new MemoryStream();
                DataContractJsonSerializer ser = new DataContractJsonSerializer(Class_Type);
                ser.WriteObject(stream, Tar_Obj);
                // Rewinds the stream after writing so the reader starts at the first byte.
                stream.Position = 0;
                StreamReader sr = new StreamReader(stream);
                retString = sr.ReadToEnd();
                stream.Close();
            }
            catch (Exception)
            {
                retString = "";
            }
            return retString;
        }

        public static Object From_Json_String(String Json_String, Type Class_Type)
        {
            Object retObject = null;

            try
            {
                // The text is encoded as UTF-8 before it is parsed.
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(Json_String));
                DataContractJsonSerializer ser = new DataContractJsonSerializer(Class_Type);
                retObject = ser.ReadObject(stream);
            }
            catch (Exception)
            {
                retObject = null;
            }

            return retObject;
        }
    }
}
