// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using UnityEngine;

namespace ItemRequests.Presentation.Services
{
    public interface ItemRequestSpriteService
    {
        Sprite GetSprite(string id);
    }
}
