// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
namespace SocialModule.Presentation.Services
{
    public interface Trackable
    {
        void SetEventName(string name);
        void SetString(string key, string value);
        void SetLong(string key, long value);
        void SetFloat(string key, float value);
    }
}
