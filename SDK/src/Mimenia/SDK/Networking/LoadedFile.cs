using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Networking
{
    /// <summary>
    /// A file from the content server (a banner): its image and its text parameters.
    /// </summary>
    public class LoadedFile
    {
        private readonly Dictionary<FileParam, string> values;

        public Texture2D asTexture { get; private set; }

        public LoadedFile(Texture2D _texture, Dictionary<FileParam, string> _values)
        {
            asTexture = _texture;
            values = _values ?? new Dictionary<FileParam, string>();
        }

        /// <summary>
        /// "" for a parameter the file does not have.
        /// </summary>
        public string GetValue(FileParam _param)
        {
            string value;
            return values.TryGetValue(_param, out value) ? value : string.Empty;
        }
    }
}
