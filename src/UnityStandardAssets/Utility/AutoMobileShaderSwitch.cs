/*
 * Stores a serialized list of pairs, each naming an original shader and a replacement shader for
 * it.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class AutoMobileShaderSwitch : MonoBehaviour
    {
        [SerializeField] private ReplacementList m_ReplacementList;

		private void OnEnable()
        {
		}

        [Serializable]
        public class ReplacementDefinition
        {
            public Shader original;
            public Shader replacement;
        }


        [Serializable]
        public class ReplacementList
        {
           /// <summary>
           /// Starts as an empty array, so items is not null when nothing is assigned.
           /// </summary>
           public ReplacementDefinition[] items = new ReplacementDefinition[0];
        }
    }
}
