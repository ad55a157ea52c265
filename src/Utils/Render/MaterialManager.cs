using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Render
{
    /// <summary>
    /// Keeps the materials it makes, and hands out weak references to them.
    /// </summary>
    public static class MaterialManager
    {
        private static readonly List<Material> _materials = new List<Material>();

        public static WeakReference<Material> CreateMaterial(Func<Material> createMaterial)
        {
            Material material = createMaterial();
            lock (_materials)
            {
                _materials.Add(material);
            }
            return new WeakReference<Material>(material);
        }
    }
}
