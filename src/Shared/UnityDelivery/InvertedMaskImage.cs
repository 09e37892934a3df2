using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    /// <summary>
    /// Image whose rendering material uses a NotEqual stencil test, so it draws only where an
    /// enclosing mask has not written the stencil, inverting the usual mask.
    /// </summary>
    public class InvertedMaskImage : Image
    {
        public override Material materialForRendering
        {
            get
            {
                // Overrides the stencil comparison on a copy of the material the base class returns
                // for rendering, which other images may share.
                var material = new Material(base.materialForRendering);
                material.SetInt("_StencilComp", (int)CompareFunction.NotEqual);
                return material;
            }
        }
    }
}
