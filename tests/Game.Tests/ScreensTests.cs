/*
 * Drives the running game through the Play helpers to check how the Escape key walks back through
 * popups, screens and the exit question, and how server error codes turn into popups that offer a
 * reload. Each test starts its own server and calls Begin, which runs Quiet to drain what an
 * earlier game left for the main thread and then launches a fresh AppController against that
 * server. Dispose runs Quiet again, so the next test also starts from an emptied world. Reloaded
 * compares AppController.instance with a controller captured earlier, so a test must take that
 * snapshot before the action that causes the reload.
 */
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Screens and popups: the back key and the exit question, and the popups that offer to reload after
/// a server error.
/// </summary>
public class ScreensTests : System.IDisposable
{
    /// <summary>
    /// Ends the game before: what it left queued for the main thread (requests to a server that has
    /// stopped) runs here in a world without a game, and what that posts is dropped with the reset.
    /// </summary>
    private static void Quiet()
    {
        Reset();
        // Gives the queued main-thread work a dispatcher to run on during the short loop below.
        new GameObject("Loom").AddComponent<Garvavik.Threading.Internal.MainThreadDispatchHelper>();
        PlayerLoop.Run(0.1f);
        // Drops whatever those callbacks created or posted, so none of it reaches the game that
        // Begin launches next.
        Reset();
    }

    public void Dispose()
    {
        // xUnit calls Dispose after each test on its own instance, so this clears the world even
        // when a test fails partway.
        Quiet();
    }

    private static AppController Begin(GameServer.Server server, bool skipTraining = true)
    {
        Quiet();
        // skipTraining defaults to true, so most tests start past the tutorial; only the tutorial
        // test passes false.
        return Launch(server, skipTraining);
    }

    private static bool Reloaded(AppController before)
    {
        AppController now = AppController.instance;
        // Requires both a different controller and the loaderKilled state; identity alone would
        // also accept a new controller that has not yet reached that state.
        return now != null && now != before && now.loadingState == AppController.LoadingStates.loaderKilled;
    }

    private static void Escape()
    {
        Key(KeyCode.Escape);
        // One simulated second lets the game handle the key press before the caller asserts on
        // popups or screens.
        PlayerLoop.Run(1);
    }

    [Fact]
    public void BackKey_ClosesThePopupThenTheScreenThenAsksToExitAndAcceptQuits()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            // Tapping the tree opens the obstacle screen and its upgrade button adds a
            // ConfirmRequirementsPopup, giving one popup over one screen.
            Tap("tree");
            Click("upgradeButton");
            Assert.IsType<ConfirmRequirementsPopup>(Assert.Single(PopupManager.instance.openPopups));

            // The first Escape removes only the popup; the obstacle screen stays open underneath.
            Escape();
            Assert.Empty(PopupManager.instance.openPopups);
            Assert.Equal(Navigator.ScreenType.obstacle, Navigator.instance.GetLastScreenType());
            Escape();
            Assert.False(Navigator.instance.IsAnyScreenOpen());
            // With no popup and no screen left, Escape opens the exit question instead of closing
            // anything.
            Escape();
            SimpleConfirmPopup exit = Assert.IsType<SimpleConfirmPopup>(Assert.Single(PopupManager.instance.openPopups));
            Assert.Equal("Do you want to leave the game?", Text(exit.messageText));
            Click("acceptButton");
            // Accepting only sets quitRequested on the player loop, so the test process keeps
            // running and can assert it.
            Assert.True(PlayerLoop.quitRequested);
        }
    }

    [Fact]
    public void BackKey_ClosesTheLastOpenedPopupFirstThenTheScreensFromTheTopAndTheExitQuestionLikeAnyPopup()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            PopupManager popups = PopupManager.instance;
            // Two screens are stacked with menu on top, so Escape must close menu before storage.
            Navigator.instance.Push(Navigator.ScreenType.storage);
            Navigator.instance.Push(Navigator.ScreenType.menu);
            Dictionary<string, object> question = new Dictionary<string, object> { { "title", "" }, { "message", "exit_desc" } };
            popups.Add(PopupManager.PopupType.simpleConfirm, question);
            popups.Add(PopupManager.PopupType.playerProfile, new Dictionary<string, object> { { "playername", Player.instance.playerName } });
            // Opened again, the first popup comes to the top.
            popups.Add(PopupManager.PopupType.simpleConfirm, question);
            // Lets the three Add calls take effect before Escape is pressed.
            PlayerLoop.Run(1);

            Escape();
            // The re-added confirm popup is now on top and closes first, leaving the profile popup
            // even though the confirm popup was opened earlier.
            Assert.IsNotType<SimpleConfirmPopup>(Assert.Single(popups.openPopups));
            Escape();
            Assert.Empty(popups.openPopups);
            Assert.Equal(Navigator.ScreenType.menu, Navigator.instance.GetLastScreenType());
            Escape();
            Assert.Equal(Navigator.ScreenType.storage, Navigator.instance.GetLastScreenType());
            Escape();
            Assert.False(Navigator.instance.IsAnyScreenOpen());

            // Only after every screen is gone does Escape raise the exit question again.
            Escape();
            Assert.IsType<SimpleConfirmPopup>(Assert.Single(popups.openPopups));
            // Escape closes the exit question like any other popup, and closing it this way does
            // not request a quit.
            Escape();
            Assert.Empty(popups.openPopups);
            Assert.False(PlayerLoop.quitRequested);
        }
    }

    [Fact]
    public void BackKey_DoesNothingWhileTheTutorialHoldsThePlayer()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server, false);
            // The mentor popup may take a few simulated seconds to appear, so the test polls for
            // up to five before pressing Escape.
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance.openPopups.Count > 0, 5));
            Escape();
            // The mentor popup is still the only one open: Escape neither closed it nor added the
            // exit question.
            Assert.IsType<SimpleMentorPopup>(Assert.Single(PopupManager.instance.openPopups));
        }
    }

    [Fact]
    public void ServerBusy_OffersToReloadWithItsMessageAndAcceptReloadsThePlayer()
    {
        using (GameServer.Server server = StartServer())
        using (FixedAnswer busy = new FixedAnswer(HttpStatusCode.ServiceUnavailable))
        {
            AppController app = Begin(server);
            long id = Player.instance.id;
            // From here requests go to FixedAnswer, which replies with ServiceUnavailable.
            app.appConfig.serverURL = busy.url;
            // Queuing any event makes the game send a request, which now gets the busy answer.
            NetworkManager.instance.AddEvent("OnDailyRewardCollect", new Dictionary<string, string>());
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.instance.openPopups.Count > 0, 30));
            ConfirmListPopup reload = Assert.IsType<ConfirmListPopup>(Assert.Single(PopupManager.instance.openPopups));
            Assert.Equal("The server is busy. Please try again later.", Text(reload.messageText));

            // The working URL is restored before accepting, so the reload that accept starts loads
            // from the real server.
            app.appConfig.serverURL = server.BaseUrl;
            Click("acceptButton");
            Assert.True(PlayerLoop.RunUntil(() => Reloaded(app), 30));
            // The reload keeps the same account: the player id matches the one read before the
            // error.
            Assert.Equal(id, Player.instance.id);
        }
    }

    [Fact]
    public void ServerErrors_LogicalOnesAreLeftToTheCallerTheOthersOfferAReloadThatTheBackKeyCannotDismiss()
    {
        using (GameServer.Server server = StartServer())
        {
            AppController app = Begin(server);
            GameManager game = GameManager.instance;
            foreach (HttpStatusCode code in new[] { HttpStatusCode.BadRequest, HttpStatusCode.Forbidden, HttpStatusCode.NotFound,
                HttpStatusCode.NotAcceptable, HttpStatusCode.Conflict })
            {
                // These five codes count as logical errors; handling them opens no popup and
                // leaves the reaction to whoever made the request.
                Assert.True(game.IsLogicalErrors(code));
                game.HandleServerErrorCode(code);
                Assert.Empty(PopupManager.instance.openPopups);
            }

            // Each non-logical code maps to the localization key its reload popup should show.
            Dictionary<HttpStatusCode, string> messages = new Dictionary<HttpStatusCode, string>
            {
                { HttpStatusCode.Unauthorized, "response_401" }, { HttpStatusCode.MethodNotAllowed, "response_405" },
                { HttpStatusCode.Gone, "response_410" }, { HttpStatusCode.PreconditionFailed, "response_412" },
                { HttpStatusCode.InternalServerError, "response_500" }, { HttpStatusCode.ServiceUnavailable, "response_503" },
                { HttpStatusCode.RequestTimeout, "no_internet_connection_message" }
            };
            foreach (KeyValuePair<HttpStatusCode, string> message in messages)
            {
                Assert.False(game.IsLogicalErrors(message.Key));
                game.HandleServerErrorCode(message.Key);
                // Exactly one popup is open after each code and its text matches that code's key,
                // so each call leaves only its own popup open.
                ConfirmListPopup popup = Assert.IsType<ConfirmListPopup>(Assert.Single(PopupManager.instance.openPopups));
                Assert.Equal(Localization.instance.GetString(message.Value), Text(popup.messageText));
                // The shown text differs from the raw key, so the key really was translated rather
                // than displayed as is.
                Assert.NotEqual(message.Value, Text(popup.messageText));
            }
            // With true as the second argument, BadRequest, which alone opened nothing above,
            // yields a popup titled with the no-internet title.
            game.HandleServerErrorCode(HttpStatusCode.BadRequest, true);
            Assert.Equal(Localization.instance.GetString("no_internet_connection_title"),
                Text(((ConfirmListPopup)PopupManager.instance.openPopups[0]).titleText));

            Escape();
            // Escape does not simply close this popup; the game reloads instead, which Reloaded
            // detects.
            Assert.True(PlayerLoop.RunUntil(() => Reloaded(app), 30));
        }
    }
}
