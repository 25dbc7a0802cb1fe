using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

namespace RgbMotherboard
{
    static class Json_Fun
    {
        /// <summary>
        /// 將物件類別資料轉換成 Json 字串
        /// </summary>
        /// <param name="Tar_Obj">要轉換 Json 字串的目標類別物件</param>
        /// <param name="Class_Type">目標類別型態</param>
        /// <returns>成功→回傳 Json 字串，發生錯誤→回傳''</returns>
        public static string Get_Json_String(object Tar_Obj, Type Class_Type)
        {
            // Any exception yields an empty string, which object_to_jsonfile treats as failure.
            string Result = "";
            try
            {
                MemoryStream JsonMem = new MemoryStream();
                //建立 JSON 物件
                DataContractJsonSerializer Json = new DataContractJsonSerializer(Class_Type);
                //將類別物件寫入 JSON 物件之中
                Json.WriteObject(JsonMem, Tar_Obj);
                //將記憶體資料流返回起點
                JsonMem.Position = 0;
                //將記憶體中 Json 格式(utf-8 byte array)的物件資料，讀到 string 之中
                StreamReader Sr = new StreamReader(JsonMem);
                // The stream is rewound first, otherwise ReadToEnd would start at the end and
                // return nothing. The reader decodes the serializer's UTF-8 output.
                Result = Sr.ReadToEnd();
                JsonMem.Close();
            }
            catch (Exception)
            {
                Result = "";
            }
            return Result;
        }

        /// <summary>
        /// 將 Json 字串還原成可使用的物件類別資料
        /// </summary>
        /// <param name="Json_String">目標 Json 字串</param>
        /// <param name="Class_Type">目標類別型態</param>
        /// <returns>成功→回傳轉換後的物件資料，發生錯誤→回傳 Null</returns>
        public static object From_Json_String(string Json_String, Type Class_Type)
        {
            // Malformed JSON, a type mismatch, or a null Json_String (GetBytes throws) all end up
            // as null here.
            object Result = null;
            try
            {
                //小檔案情況下使用 MemoryStream 讀取物件資料
                MemoryStream JsonMem = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Json_String));
                //建立 JSON 物件，並且讀取物件資料，轉換成類別
                DataContractJsonSerializer Json = new DataContractJsonSerializer(Class_Type);
                Result = Json.ReadObject(JsonMem);
            }
            catch (Exception)
            {
                //發生例外，設定轉換成類別失敗
                Result = null;
            }
            return Result;
        }

        /// <summary>
        /// 將物件類別資料轉換後存成 Json 檔案
        /// </summary>
        /// <param name="target_obj">物件類別資料</param>
        /// <param name="class_type">物件類別</param>
        /// <param name="file_path">目標路徑</param>
        /// <returns>成功或失敗</returns>
        public static bool object_to_jsonfile(object target_obj, Type class_type, string file_path)
        {
            bool Result = true;
            //1.先將類別資料物件轉換成 Json 格式的字串
            string JsonStr = Get_Json_String(target_obj, class_type);
            // On a serialization failure the file is neither created nor truncated. Otherwise it
            // is overwritten, not appended.
            if (!String.IsNullOrWhiteSpace(JsonStr))
            {
                //2.將產生 Json 格式字串寫出成檔案
                using (StreamWriter Sw = new StreamWriter(file_path, false))
                {
                    Sw.Write(JsonStr);
                }
            }
            else
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// 將 Json 檔案讀出，並還原成物件類別資料
        /// </summary>
        /// <param name="json_file">Json 檔</param>
        /// <param name="class_type">物件類別</param>
        /// <returns>轉換後的物件類別資料</returns>
        public static object jsonfile_to_object(string json_file, Type class_type)
        {
            // Unlike parse failures, errors reading the file (for example a missing path) are not
            // caught here and reach the caller.
            String JsonStr = File.ReadAllText(json_file);
            return From_Json_String(JsonStr, class_type);
        }
    }
}
