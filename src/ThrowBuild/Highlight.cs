/*
 * Turns an emissive glow on or off across every material of the listed renderers. Awake gathers
 * the materials once, so ToggleHighlight works on that cached list and must not run before Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    public class Highlight : NetworkBehaviour
    {
        [SerializeField]
        private Color color = Color.white;
        [SerializeField]
        private List<Renderer> renderers;

        private List<Material> materials;

        void Awake()
        {
            materials = new List<Material>();

            foreach (Renderer renderer in renderers)
            {
                // Renderer.materials returns per-renderer instances, so changing them leaves the
                // shared material assets untouched.
                materials.AddRange(new List<Material>(renderer.materials));
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        public void ToggleHighlight(bool val)
        {
            // 获取渲染器动态材质调用，并开启材质球的EnableKeyword发光效果
            if (val)
            {
                foreach (Material material in materials)
                {
                    material.EnableKeyword("_EMISSION");
                    // The color is set every time the glow is enabled. Disabling only drops the
                    // keyword and leaves the color as it was.
                    material.SetColor("_EmissionColor", color);
                }
            }
            else
            {
                foreach (Material material in materials)
                {
                    material.DisableKeyword("_EMISSION");
                }
            }
        }
    }
}
