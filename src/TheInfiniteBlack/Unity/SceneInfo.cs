/*
 * Serializable, inspector-edited description of a loadable scene: an alias, a path and a build
 * index. The path can be set from code, while the build index has only a getter over a serialized
 * private field. ToString gives the alias or a placeholder and flags a missing path; for example,
 * alias "Main" with an empty path gives "Main [NO SCENE PATH]".
 */
using UnityEngine;
using System;
using TheInfiniteBlack.Unity;
using System.Text;
using AdvancedInspector;

namespace TheInfiniteBlack.Unity
{
    /// <summary>
    /// Stores information about a scene that can be loaded.
    /// </summary>
    [Serializable, AdvancedInspector]
    public class SceneInfo
    {
        [Inspect(0)]
        public string sceneAlias;

        [SerializeField]
        private int _sceneBuildIndex;

        [SerializeField]
        private string _scenePath;

        [Inspect(1)]
        public string scenePath {
            get { return _scenePath; }
            set { _scenePath = value; }
        }

        [ReadOnly, Inspect(2)]
        public int sceneBuildIndex {
            get { return _sceneBuildIndex; }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            if (string.IsNullOrEmpty(sceneAlias))
            {
                builder.Append("[NO ALIAS SPECIFIED]");
            }
            else
            {
                builder.Append(sceneAlias);
            }

            if (string.IsNullOrEmpty(scenePath))
            {
                builder.Append(" [NO SCENE PATH]");
            }

            return builder.ToString();
        }
    }
}
