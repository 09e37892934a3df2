/*
 * Maps one game's server JSON into domain objects. After Json.NET fills the fields,
 * OnDeserializedMethod pulls out an optional GAME_ENDED event. The public methods then derive a
 * GameState, the current Step from the first spin, a GameSummary, the GameAdvanced outcome after
 * an answer, or a GameInMyTurn. MyPlayerNumber decides which of PlayerOne and PlayerTwo is "me",
 * and every score and character list is read through that choice. Categories, end reasons and
 * dates arrive as strings and are converted with EnumEx and DateTimeEx.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Infrastructure.Response;
using Functional.Maybe;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EnumEx = Garvotor.Fenix.Shared.Core.EnumEx;
using DateTimeEx = Garvotor.Fenix.Shared.Infrastructure.DateTimeEx;
using Question = Garvotor.Fenix.Shared.Core.Domain.Question;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class GameResponse
    {
        [JsonProperty("id")]
        public long Id;
        [JsonProperty("language")]
        public string Language;
        [JsonProperty("type")]
        public string Type;
        [JsonProperty("opponent")]
        public OpponentResponse Opponent;
        [JsonProperty("spins_data")]
        public SpinCollectionResponse Spins;
        [JsonProperty("my_turn")]
        public bool MyTurn;
        /// <summary>
        /// When the key is missing, DefaultValue together with Populate sets this to true, so a
        /// game counts as playable unless the server says otherwise.
        /// </summary>
        [DefaultValue(true)]
        [JsonProperty("enough_lives_to_play", DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool EnoughLivesToPlay;
        [JsonProperty("game_status")]
        public string GameStatus;
        [JsonProperty("sub_status")]
        public string GameSubStatus;
        [JsonProperty("round_number")]
        public int RoundNumber;
        [JsonProperty("my_player_number")]
        public int MyPlayerNumber;
        [JsonProperty("player_one")]
        public PlayerResponse PlayerOne;
        [JsonProperty("player_two")]
        public PlayerResponse PlayerTwo;
        /// <summary>
        /// A JSON null is skipped, which leaves false.
        /// </summary>
        [JsonProperty("win", NullValueHandling = NullValueHandling.Ignore)]
        public bool Win;
        [JsonProperty("created")]
        public string Created;
        [JsonProperty("ended_date")]
        public string EndedDate;
        [JsonProperty("ended_reason")]
        public string EndedReason;
        [JsonProperty("expiration_date")]
        public string ExpirationDate;
        [JsonProperty("is_random")]
        public bool IsRandom;
        /// <summary>
        /// Raw event objects; only entries whose type is GAME_ENDED are read.
        /// </summary>
        [JsonProperty("events")]
        public List<JObject> events;
        /// <summary>
        /// Filled after deserialization rather than from a JSON key. It is Nothing when events is
        /// null or holds no GAME_ENDED entry.
        /// </summary>
        public Maybe<GameEndedEvent> GameEndedEvent;

        /// <summary>
        /// The score is the number of crowns won; for example, crowns ["HISTORY","SCIENCE"] give 2.
        /// </summary>
        private int MyScore
        {
            get { return Myself.Crowns.Count; }
        }

        private int OpponentScore
        {
            get { return OpponentPlayer.Crowns.Count; }
        }

        /// <summary>
        /// MyPlayerNumber 1 selects PlayerOne and any other value selects PlayerTwo; OpponentPlayer
        /// picks the other player.
        /// </summary>
        private PlayerResponse Myself
        {
            get { return MyPlayerNumber == 1 ? PlayerOne : PlayerTwo; }
        }

        private PlayerResponse OpponentPlayer
        {
            get { return MyPlayerNumber == 1 ? PlayerTwo : PlayerOne; }
        }
        private static Func<JObject, bool> IsGameEndedEvent()
        {
            return gameEvent => gameEvent.GetValue("type").Value<string>() == "GAME_ENDED";
        }

        /// <summary>
        /// Runs once Json.NET has populated the fields, so events is already set. If several
        /// GAME_ENDED events exist, the first one is used.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            GameEndedEvent = events.ToMaybe()
                .SelectMany(e => e.Where(IsGameEndedEvent()).FirstMaybe())
                .Select(evt => new GameEndedEvent(GetIntOrDefault(evt, "crowns_reward")));
        }

        /// <summary>
        /// A missing key yields 0 instead of throwing.
        /// </summary>
        private int GetIntOrDefault(JObject obj, string parameter)
        {
            const int defaultValue = 0;
            JToken token = obj.GetValue(parameter);
            return token != null ? token.Value<int>() : defaultValue;
        }

        /// <summary>
        /// Any type other than "NORMAL" counts as a duel. A NORMAL game also counts as one when its
        /// only spin has type "DUEL".
        /// </summary>
        public bool IsADuel
        {
            get { return Type != "NORMAL" || (Spins != null && Spins.Spins.Count == 1 && Spins.Spins[0].Type == "DUEL"); }
        }

        public static GameResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<GameResponse>(json);
        }

        /// <summary>
        /// The checks run in this order. A win is reported first, then a third crown on player
        /// one's first turn, then a lost turn (!MyTurn). Only while it is still my turn does
        /// stepType choose between a won character and a plain advance. For example, Win false,
        /// MyTurn false and RoundNumber 2 give MyselfGuessedUnsuccessfully.
        /// </summary>
        public GameAdvanced GetGameAdvanced(Category category, string stepType)
        {
            GameState gameState = GetGameState();

            if (Win)
            {
                return GameAdvanced.MyselfWonGame(GetGameSummary(), category, GetDurationTime(Created, EndedDate));
            }

            if (WonThirdCharacterInFirstTurn)
            {
                return GameAdvanced.MyselfWonThirdCharacterInFirstTurn(gameState, category);
            }

            if (!MyTurn)
            {
                return GameAdvanced.MyselfGuessedUnsuccessfully();
            }

            if (stepType == "CROWN")
            {
                return GameAdvanced.MyselfWonCharacter(gameState, GetStep(), category);
            }

            return GameAdvanced.MyselfAdvances(gameState, GetStep());
        }

        /// <summary>
        /// Throws NotInMyTurnException when there is no spin to play. With lives disabled the game
        /// is always playable; otherwise EnoughLivesToPlay decides.
        /// </summary>
        public GameInMyTurn GetGameInMyTurn(bool isLivesEnabled)
        {
            if (IsNotInMyTurn())
            {
                throw new NotInMyTurnException();
            }

            bool canPlay = !isLivesEnabled || HasEnoughLivesToPlay();

            return canPlay ? GameInMyTurn.Playable(GetGameState(), GetStep()) : GameInMyTurn.NotEnoughLives(GetGameState(), GetStep());
        }

        /// <summary>
        /// A null spin collection, a null list and an empty list all mean there is nothing for me
        /// to play.
        /// </summary>
        private bool IsNotInMyTurn()
        {
            bool isNotMyTurn = Spins == null || Spins.Spins == null || Spins.Spins.Count <= 0;
            return isNotMyTurn;
        }

        public GameState GetGameState()
        {
            OpponentDetails opponentDetails = DeserializeOpponentDetails(Opponent);
            List<Category> myCharacters = GetCharactersFrom(Myself);
            List<Category> opponentCharacters = GetCharactersFrom(OpponentPlayer);
            int myCharges = Myself.Charges;
            GameState gameState = new GameState(Id, opponentDetails, myCharacters, opponentCharacters, myCharges, RoundNumber);
            return gameState;
        }

        /// <summary>
        /// Reads only the first spin. A NORMAL spin uses its first question group. A CROWN spin
        /// builds one group per entry, keyed by the category of its default question, so two
        /// entries with the same category make ToDictionary throw ArgumentException. Any other spin
        /// type returns null.
        /// </summary>
        public Domain.Step GetStep()
        {
            SpinResponse spin = Spins.Spins[0];

            if (spin.Type == "NORMAL")
            {
                StepQuestionsResponse stepQuestionsResponse = spin.Questions[0];
                QuestionGroup questionGroup = CreateQuestionGroupFrom(stepQuestionsResponse, spin.SecondChanceAvailable);
                return Domain.Step.Normal(questionGroup);
            }

            if (spin.Type == "CROWN")
            {
                Dictionary<Category, QuestionGroup> questions = spin.Questions
                    .Select(stepQuestionsResponse => CreateQuestionGroupFrom(stepQuestionsResponse, spin.SecondChanceAvailable))
                    .ToDictionary(questionGroup => questionGroup.DefaultQuestion.Category);
                return Domain.Step.Crown(questions);
            }

            return null;
        }

        private QuestionGroup CreateQuestionGroupFrom(StepQuestionsResponse stepQuestionsResponse, bool isSecondChanceAvailable)
        {
            QuestionResponse question = stepQuestionsResponse.Question;
            // Image questions are replaced by the backup question, so BackUpQuestion must be
            // present whenever MediaType is "IMAGE".
            if (question.MediaType == "IMAGE")
            {
                question = stepQuestionsResponse.BackUpQuestion;
            }
            
            Question defaultQuestion = CreateQuestionFrom(question);
            Question powerUpQuestion = CreateQuestionFrom(stepQuestionsResponse.PowerUpQuestion);
            // The second-chance question is converted only when the spin allows a second chance;
            // otherwise it is Nothing even if the JSON held one.
            Maybe<Question> secondChanceQuestion = isSecondChanceAvailable 
                ? CreateQuestionFrom(stepQuestionsResponse.SecondChanceQuestion).ToMaybe() 
                : Maybe<Question>.Nothing;
            return new QuestionGroup(defaultQuestion, powerUpQuestion, secondChanceQuestion);
        }

        private static Question CreateQuestionFrom(QuestionResponse questionResponse)
        {
            // The category string goes through EnumEx.ToEnum and the integer correct answer
            // through ToAnswerOrdinal before the domain Question is built.
            Category category = EnumEx.ToEnum<Category>(questionResponse.Category);
            AnswerOrdinal answerOrdinal = Shared.Core.AnswerMethods.ToAnswerOrdinal(questionResponse.CorrectAnswer);
            return new Question(questionResponse.Id, questionResponse.Text, questionResponse.Answers, answerOrdinal, category);
        }

        /// <summary>
        /// The score counts crowns for each side. A null ended_reason or ended_date becomes
        /// Nothing, and xpReward takes the GAME_ENDED crowns reward, or 0 when there is no such
        /// event.
        /// </summary>
        public GameSummary GetGameSummary()
        {
            OpponentDetails opponentDetails = DeserializeOpponentDetails(Opponent);
            GameScore gameScore = new GameScore(MyScore, OpponentScore);

            GameOutcome gameOutcome = new GameOutcome(Win, EndedReason.ToMaybe().Select(GetEndReason), GetGameEnded(EndedDate));
            RoundSummary roundSummary = new RoundSummary(RoundNumber, MyTurn);
            int xpReward = GameEndedEvent.Select(e => e.crownsReward).OrElseDefault();

            return new GameSummary(Id, opponentDetails, gameScore, gameOutcome, roundSummary, DateTimeEx.ToDateTime(Created), DateTimeEx.ToDateTime(ExpirationDate),
                                   xpReward, Language, IsPendingMyApproval(), IsPendingApprovalOfFriendOpponent(roundSummary), IsRandom);
        }

        /// <summary>
        /// Means the game waits for the friend's approval: it is pending, it is not random, and it
        /// is not my turn.
        /// </summary>
        private bool IsPendingApprovalOfFriendOpponent(RoundSummary roundSummary)
        {
            return IsPendingApproval() && !IsRandom && !roundSummary.MyTurn;
        }

        /// <summary>
        /// Means the game waits for my approval: it is pending, player two has not yet played a
        /// first turn, it is not random, and it is my turn.
        /// </summary>
        private bool IsPendingMyApproval()
        {
            return IsPendingApproval() && IsWaitingFirstPlayOfPlayerTwo() && !IsRandom && MyTurn;
        }

        private bool IsPendingApproval()
        {
            return GameStatus == "PENDING_APPROVAL";
        }

        private bool IsWaitingFirstPlayOfPlayerTwo()
        {
            return GameSubStatus == "P2_WAITING_FIRST_TURN";
        }

        private bool HasEnoughLivesToPlay()
        {
            return EnoughLivesToPlay;
        }

        private bool WonThirdCharacterInFirstTurn => !MyTurn && RoundNumber == 1 && MyPlayerNumber == 1 && PlayerOne.Crowns.Count == 3;

        /// <summary>
        /// Subtracts the creation date from the end date; both strings go through
        /// DateTimeEx.ToDateTime.
        /// </summary>
        private static TimeSpan GetDurationTime(string creation, string endedDate)
        {
            return DateTimeEx.ToDateTime(endedDate) - DateTimeEx.ToDateTime(creation);
        }

        private static List<Category> GetCharactersFrom(PlayerResponse player)
        {
            return player.Crowns.Select(EnumEx.ToEnum<Category>).ToList();
        }

        /// <summary>
        /// A null opponent gives null, and an opponent without a profile gives OpponentDetails with
        /// a null profile.
        /// </summary>
        private static OpponentDetails DeserializeOpponentDetails(OpponentResponse opponent)
        {
            return opponent == null ? null : opponent.GetUserProfile().SelectOrElse(profile => new OpponentDetails(profile), () => new OpponentDetails(null));
        }

        private static EndReason GetEndReason(string value)
        {
            return EnumEx.ToEnum<EndReason>(value);
        }

        private static Maybe<DateTime> GetGameEnded(string dateTime)
        {
            return dateTime.ToMaybe().Select(DateTimeEx.ToDateTime);
        }
    }
}
