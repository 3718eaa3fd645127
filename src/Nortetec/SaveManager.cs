/*
 * Stores and reads named save files in Application.persistentDataPath through a shared
 * SaveSerializer, and can copy a save over from another app's data folder.
 */
using System.IO;
using UnityEngine;

namespace Nortetec
{
    public class SaveManager
    {
        private static ISerializer serializer = new SaveSerializer();

        public static void DeleteSaves(string name)
        {
            File.Delete(Application.persistentDataPath + "/" + name);
        }

        public static void Import(string bundleSrc, string bundleDst, string filename)
        {
            // The other app's folder is found by replacing bundleDst with bundleSrc in this app's
            // persistent path; every occurrence of bundleDst is replaced.
            var persistentPath = Application.persistentDataPath.Replace(bundleDst, bundleSrc);
            var src = persistentPath + "/" + filename;
            if (File.Exists(src))
            {
                // A copy is always kept under the .imported suffix, and File.Copy without
                // overwrite throws if that file already exists; the real save name is only filled
                // when no local save exists, so local data wins.
                File.Copy(src, Application.persistentDataPath + "/" + filename + ".imported");
                if (!ExistSaveData(filename))
                {
                    File.Copy(src, Application.persistentDataPath + "/" + filename);
                }
            }
        }

        public static bool ExistSaveData(string name)
        {
            bool exist = File.Exists(Application.persistentDataPath + "/" + name);
            return exist;
        }

        public static void Save<T>(string name, T data)
        {
            // File.Create replaces any existing file with the same name.
            using (var f = File.Create(Application.persistentDataPath + "/" + name))
            {
                serializer.Serialize<T>(f, data);
            }
        }

        public static void Load<T>(string name, out T data) where T : class
        {
            // data stays null when no file with that name exists.
            data = null;
            if (ExistSaveData(name))
            {
                string path = Application.persistentDataPath + "/" + name;
                using (var f = File.Open(path, FileMode.Open))
                {
                    data = serializer.DeSerialize<T>(f);
                }
            }
        }
    }
}
