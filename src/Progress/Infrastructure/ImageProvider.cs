/*
 * Supplies small and big textures by level number, and reports whether a given stage number
 * exists.
 */
using UnityEngine;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public interface ImageProvider
    {
        Texture GetSmallTexture(int levelNumber);
        Texture GetBigTexture(int levelNumber);
        bool HasStage(int stageNumber);
    }
}
