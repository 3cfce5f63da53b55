// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes), an asset that can't be had
// here: plain "key<TAB>value" lines in a small file, so that values outlast a run. No obfuscation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        // The host's side: the file the values are kept in.
        public static string path = Path.Combine(AppContext.BaseDirectory, "prefs.txt");

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        private static Dictionary<string, int> Read() => !File.Exists(path) ? new Dictionary<string, int>() :
            File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
    }
}
