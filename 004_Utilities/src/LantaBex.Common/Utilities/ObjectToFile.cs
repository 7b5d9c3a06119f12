/*
 * Saves an object as indented JSON text and reads it back with Newtonsoft.Json.
 */
using System.IO;
using Newtonsoft.Json;

namespace LantaBex.Common.Utilities
{
    public static class ObjectToFile
    {
        public static T ReadFromJsonFile<T>(string filePath) where T : new()
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath));
        }

        public static void WriteToJsonFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
        {
            string contentsToWriteToFile = JsonConvert.SerializeObject(objectToWrite, Formatting.Indented);
            // With append set, the new JSON goes after the file's existing text with no separator;
            // otherwise the file is replaced or created.
            if (append) File.AppendAllText(filePath, contentsToWriteToFile);
            else File.WriteAllText(filePath, contentsToWriteToFile);
        }
    }
}
