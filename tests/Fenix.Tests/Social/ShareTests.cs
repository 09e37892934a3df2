/*
 * Signs a new player up, taps the invite button on the games screen, and collects every log
 * message that starts with "[Share] ", since those messages are what the shared text looks like.
 * The first test checks that one invite produces one message: a title line, then a short link
 * whose link parameter holds a numeric invitationId. The second test takes that link, delivers it
 * through DynamicLinks before a second player signs up, and checks that the inviter then appears
 * in the second player's friends list.
 */
using System;
using System.Collections.Generic;
using Firebase.DynamicLinks;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Social
{
    public class ShareTests
    {
        /// <summary>
        /// Signs up and taps the games screen's invite button; returns what reached the share stand-in.
        /// </summary>
        public static List<string> ShareApp(string email)
        {
            var shared = new List<string>();
            Application.LogCallback capture = (message, trace, type) =>
            {
                // Substring(8) drops the eight-character "[Share] " prefix, so "[Share] abc" is
                // stored as "abc".
                if (message.StartsWith("[Share] "))
                    shared.Add(message.Substring(8));
            };
            Application.logMessageReceived += capture;
            var game = Game.Start();
            game.SignUp(email);
            game.Do("tap tabs6.button");
            game.Do("tap socialContent.invitesButton");
            // The callback is removed before Quit, so log messages written while the game shuts
            // down, or by later tests, never reach the list.
            Application.logMessageReceived -= capture;
            game.Quit();
            return shared;
        }

        [Test]
        public void InvitingFriendsSharesTheTitleAndTheShortLinkWithThePlayersId()
        {
            var shared = ShareApp(Game.NewEmail());

            Assert.AreEqual(1, shared.Count);
            StringAssert.IsMatch("^TID_invite_tc2\nhttps://links\\.example/\\?.*&link=http://www\\.game\\.example/\\?invitationId=\\d+$", shared[0]);
        }

        [Test]
        public void AnInvitationLinkReceivedBeforeSigningInMakesTheInviterAFriend()
        {
            var inviter = Game.NewEmail();
            // Removing the title and its newline leaves only the short link URL, which Uri parses.
            var link = ShareApp(inviter)[0].Substring("TID_invite_tc2\n".Length);

            var game = Game.Start();
            // The link is received before SignUp, so this covers an invitation that arrives while
            // nobody is signed in.
            DynamicLinks.Receive(new Uri(link));
            game.SignUp(Game.NewEmail());
            FriendsTests.Hidden("DockWidgetNew(Clone)", "tabs1.button").SetActive(true);
            game.Do("tap tabs1.button");
            // The placeholder list has no rows (its tile prefab is an editor asset): the local filter shows the friends.
            var friends = game.Do("type inputField " + inviter.Split('@')[0]);
            game.Quit();

            // The row is expected to show "@" followed by the part of the inviter's e-mail before
            // the "@".
            StringAssert.Contains("friendContainer/friendWidgetPrefab(Clone)/displayName: @" + inviter.Split('@')[0], friends);
        }
    }
}
