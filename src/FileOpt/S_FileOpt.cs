using System.IO;
using UnityEngine;

namespace FileOpt
{
    /// <summary>
    /// File helpers: writes text under the project's data folder and reads Resources text assets.
    /// </summary>
    public class S_FileOpt
    {
        // Writes under dataPath/Resources when in_resources, else under dataPath; the folder is
        // made if missing.
        public static void WriteFile(string file_name, string data, bool in_resources, bool append)
        {
            string folder = in_resources ? Application.dataPath + "/Resources" : Application.dataPath;
            Directory.CreateDirectory(folder);
            string path = folder + "/" + file_name;
            if (append)
            {
                File.AppendAllText(path, data);
            }
            else
            {
                File.WriteAllText(path, data);
            }
        }

        // The Resources text asset of that name (no extension), or an empty string if none.
        public static string ReadFile(string name)
        {
            TextAsset asset = Resources.Load<TextAsset>(name);
            if (asset == null)
            {
                return string.Empty;
            }
            return asset.text;
        }
    }
}
