// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
namespace UsersRanking
{
    public class UserRankingModule
    {
    }
}
