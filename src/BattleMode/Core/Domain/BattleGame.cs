/*
 * Immutable snapshot of one battle: its state, both teams' progress, finish time, modes, rewards
 * and chances per player. Helpers answer state questions, compute the time left and build a
 * per-player view through BattleProgress.Create.
 */
using System;
using System.Collections.Generic;

namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public class BattleGame {
        public BattleGame(long id, BattleState state, TeamStatus teamStatus, TeamProgress teamProgressA,
            TeamProgress teamProgressB, DateTime finishTime, BattleScoreMode battleScoreMode,
            BattleMatchMode battleMatchMode, List<BattleReward> rewards, int chancesByPlayer) {
            Id = id;
            State = state;
            TeamStatus = teamStatus;
            TeamProgressA = teamProgressA;
            TeamProgressB = teamProgressB;
            FinishTime = finishTime;
            BattleScoreMode = battleScoreMode;
            BattleMatchMode = battleMatchMode;
            Rewards = rewards;
            ChancesByPlayer = chancesByPlayer;
        }

        public long Id { get; private set; }
        public BattleState State { get; private set; }
        public TeamStatus TeamStatus { get; private set; }
        public TeamProgress TeamProgressA { get; private set; }
        public TeamProgress TeamProgressB { get; private set; }
        public BattleScoreMode BattleScoreMode { get; private set; }
        public BattleMatchMode BattleMatchMode { get; private set; }
        public List<BattleReward> Rewards { get; private set; }
        public DateTime FinishTime { get; private set; }
        public int ChancesByPlayer { get; private set; }

        /// <summary>
        /// DateTime subtraction ignores Kind, so FinishTime has to hold UTC for this to be right.
        /// The cast truncates toward zero: 90.7 seconds gives 90 and -0.5 gives 0. After the finish
        /// time the result is negative.
        /// </summary>
        public int SecondsLeft() {
            var secondsLeft = FinishTime - DateTime.UtcNow;
            return (int) secondsLeft.TotalSeconds;
        }

        public bool IsFinished() {
            return State == BattleState.FINISHED;
        }

        public bool IsExpired() {
            return State == BattleState.EXPIRED;
        }

        public BattleProgress GetProgress(long playerId) {
            return BattleProgress.Create(TeamProgressA, TeamProgressB, playerId, TeamStatus);
        }

        public bool IsActive() {
            return State == BattleState.ACTIVE;
        }

        /// <summary>
        /// Only team B is checked, so a battle has an opponent as soon as team B lists at least one
        /// player.
        /// </summary>
        public bool HasOpponent() {
            return TeamProgressB.PlayersProgress.Count > 0;
        }
    }
}
