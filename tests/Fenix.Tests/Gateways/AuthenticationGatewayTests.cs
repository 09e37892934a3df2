/*
 * Checks the authentication gateway against the server through the shared Client: the session kept
 * across sign-in, wrong passwords, duplicate e-mails and recovery from a rejected session.
 */
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Test.Contract;
using Garvotor.HTTP;
using Functional.Maybe;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests.Gateways
{
    public class AuthenticationGatewayTests
    {
        [Test]
        public void SignUpThenSignInKeepsTheServerSession()
        {
            var email = Client.SignUp();
            var id = Client.UserId;
            // Clears the local player data, so the id and e-mail checked below can only come back
            // from the LogIn response.
            InfrastructureFactory.PlayerDetails().Reset();

            Client.LogIn(email);

            Assert.AreEqual(id, Client.UserId);
            Assert.AreEqual(email, InfrastructureFactory.PlayerDetails().GetEmail());
            StringAssert.StartsWith("session=", PlayerPrefs.GetString("session"));
            // The stored session holds a single name=value pair; no ';' means nothing after the
            // first pair was kept.
            Assert.IsFalse(PlayerPrefs.GetString("session").Contains(";"));
        }

        [Test]
        public void SignInWithAWrongPasswordGivesInvalidPassword()
        {
            var email = Client.SignUp();
            var name = InfrastructureFactory.PlayerDetails().GetProfile().Value.CleanUsername;
            // Gives the account the password "right-one", keeping its current name, with country
            // "AR"; the login below sends a different one.
            var saved = Client.Wait(Client.SaveUserAccountSettings().Execute(name, "right-one".ToMaybe(), "AR"));
            Assert.IsTrue(saved.IsSuccess);

            var error = Client.Error(Client.Actions.Login().Execute(email, "wrong-one"));

            Assert.AreEqual(LoginErrorReason.InvalidPassword, ((LoginError) error).Result);
        }

        [Test]
        public void SignUpWithAnEmailAlreadyTakenFails()
        {
            var email = Client.SignUp();
            Exception published = null;
            // The error reaches the test through the ApiErrors subject rather than as a returned
            // value, and the using block unsubscribes once the wait ends.
            using (Client.ApiErrors.Subscribe(e => published = e))
                Client.Run(Client.Actions.RegisterEmailUser().Execute(email).WaitForError());

            Assert.AreEqual(409, ((HttpError) published).ResponseCode);
        }

        [Test]
        public void AnInvalidSessionLogsInAgainAndRetries()
        {
            Client.SignUp();
            // Overwrites the stored session with one the server does not know, so the next request
            // must sign in again and store a new session.
            InfrastructureFactory.SessionStore().SaveSession("session=expired");

            Client.Wait(Client.Actions.SynchronizeInventory().Execute());

            Assert.AreNotEqual("session=expired", PlayerPrefs.GetString("session"));
        }
    }
}
