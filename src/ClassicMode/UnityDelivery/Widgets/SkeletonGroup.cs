/*
 * Applies one time scale, one material or a setup-pose reset to every SkeletonGraphic in the
 * serialized list at once, so a set of Spine graphics can be driven as a unit.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    public class SkeletonGroup : MonoBehaviour
    {
        [SerializeField] private SkeletonGraphic[] graphics;

        public void SetTimescale(float timeScale)
        {
            graphics.ToList().ForEach(graphic => graphic.timeScale = timeScale);
        }

        public void SetMaterial(Material mat)
        {
            graphics.ToList().ForEach(graphic => graphic.material = mat);
        }

        public void Reset()
        {
            graphics.ToList().ForEach(graphic => graphic.Skeleton.SetToSetupPose());
        }
    }
}
