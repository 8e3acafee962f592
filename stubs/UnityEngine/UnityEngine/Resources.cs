/*
 * Stand-in for Unity's Resources: loads Resources/{path}.csv as a TextAsset and Resources/{path}.png
 * as a Sprite from beside the program; null when there is no such file. An asset is loaded once.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string extension = typeof(T) == typeof(TextAsset) ? ".csv" : typeof(T) == typeof(Sprite) ? ".png" : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
            if (extension == null || !File.Exists(file))
            {
                return null;
            }
            if (!loaded.TryGetValue(file, out Object asset))
            {
                string name = Path.GetFileName(path);
                asset = extension == ".csv" ? new TextAsset(name, File.ReadAllText(file)) : new Sprite(name);
                loaded[file] = asset;
            }
            return (T)asset;
        }
    }
}
