using System.Collections.Generic;
using UnityEngine;
using Common.Cryptography;

namespace Common
{
    public class UtilityFile
    {
        /// <summary>
        /// Reads a tab-separated table from a TextAsset under Resources, decrypting it with key
        /// (plain text is read as is). The first line is the header and is left out, as are blank
        /// lines. Returns null when there is no such asset.
        /// </summary>
        public static List<List<string>> DecodeByTextAsset(string path, string key)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.Log("DecodeByTextAsset: no TextAsset at " + path);
                return null;
            }
            string text = CypherHelper.Decrypt(asset.text, key);

            List<List<string>> rows = new List<List<string>>();
            string[] lines = text.Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim() == string.Empty)
                    continue;
                rows.Add(new List<string>(line.Split('\t')));
            }
            return rows;
        }
    }
}
