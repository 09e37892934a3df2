/*
 * Describes a game as listed for the player, with its score, round, outcome and approval flags,
 * and derives from them which side must play. GameOutcome, GameScore, RoundSummary and
 * OpponentDetails are the parts it is built from. A game counts as finished as soon as its outcome
 * has an end reason, whatever the other fields say.
 */
using System;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages
{
    public class GameSummary
    {
        public long Id { get; private set; }
        public string Language { get; private set; }
        /// <summary>
        /// Unlike the other properties, this one can be set after construction.
        /// </summary>
        public DateTime CreationInstant { get; set; }
        public DateTime ExpirationInstant { get; private set; }
        public OpponentDetails OpponentDetails { get; private set; }
        public GameScore Score { get; private set; }
        public RoundSummary RoundSummary { get; private set; }
        public GameOutcome Outcome { get; private set; }
        public int CrownsReward { get; private set; }
        public bool IsPendingApprovalOfFriendOpponent { get; private set; }
        public bool IsPendingMyApproval { get; private set; }
        public bool IsRandomOpponent { get; private set; }

        public GameSummary(long id, OpponentDetails opponentDetails, GameScore score,
            GameOutcome gameOutcome, RoundSummary roundSummary, DateTime creationInstant,
            DateTime expirationInstant,
            int crownsReward, string language, bool isPendingMyApproval, bool isPendingApprovalOfFriendOpponent,
            bool isRandomOpponent)
        {
            Id = id;
            OpponentDetails = opponentDetails;
            CreationInstant = creationInstant;
            ExpirationInstant = expirationInstant;
            Language = language;
            Score = score;
            Outcome = gameOutcome;
            this.RoundSummary = roundSummary;
            this.CrownsReward = crownsReward;
            IsPendingMyApproval = isPendingMyApproval;
            IsPendingApprovalOfFriendOpponent = isPendingApprovalOfFriendOpponent;
            IsRandomOpponent = isRandomOpponent;
        }

        public bool IsInMyTurn()
        {
            // All three conditions must hold: a game waiting for a friend's approval, or already
            // ended, is in no one's turn even when MyTurn is true. IsPendingMyApproval plays no
            // part here.
            return this.RoundSummary.MyTurn && !IsPendingApprovalOfFriendOpponent && !Outcome.EndReason.HasValue;
        }

        public bool IsInOpponentTurn()
        {
            // Mirrors IsInMyTurn; for a finished or friend-pending game both methods return false.
            return !RoundSummary.MyTurn && !Outcome.EndReason.HasValue && !IsPendingApprovalOfFriendOpponent;
        }

        public bool IsPendingOpponentApproval()
        {
            return IsPendingApprovalOfFriendOpponent;
        }

        public bool IsFinished()
        {
            return Outcome.EndReason.HasValue;
        }
    }

    public class GameOutcome
    {
        public bool Win { get; private set; }
        /// <summary>
        /// Empty while the game is still going; its presence is what IsFinished and both turn
        /// checks test.
        /// </summary>
        public Functional.Maybe.Maybe<EndReason> EndReason { get; private set; }
        public Functional.Maybe.Maybe<DateTime> GameEnded { get; private set; }

        public GameOutcome(bool win, Functional.Maybe.Maybe<EndReason> endReason, Functional.Maybe.Maybe<DateTime> gameEnded)
        {
            Win = win;
            EndReason = endReason;
            GameEnded = gameEnded;
        }
    }

    public class GameScore
    {
        public int Mine { get; private set; }
        public int Opponent { get; private set; }

        public GameScore(int mine, int opponent)
        {
            Mine = mine;
            Opponent = opponent;
        }
    }

    public class RoundSummary
    {
        public int Round { get; private set; }
        public bool MyTurn { get; private set; }

        public RoundSummary(int round, bool myTurn)
        {
            Round = round;
            MyTurn = myTurn;
        }
    }

    public class OpponentDetails
    {
        public readonly Shared.Core.UserProfile Profile;

        /// <summary>
        /// Called with no profile, the opponent is unassigned.
        /// </summary>
        public OpponentDetails(Shared.Core.UserProfile opponentProfile = null)
        {
            Profile = opponentProfile;
        }

        public bool Assigned => Profile != null;
    }
}
