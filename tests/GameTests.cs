/*
 * End-to-end checks of the example game, most of them driving it through Game, which starts a
 * separate process, feeds it text commands and returns everything it printed. Each `show` prints
 * per-object lines that Game.Shown collects by index, so element i of a result is what the i-th
 * `show` printed for that object, or null where the object printed nothing. Reusing one Game
 * instance across Play calls keeps the same PlayerPrefs file, which is how the tests check that
 * choices survive a restart. A few tests instead run game classes in this process on the
 * UnityEngine stub, redirecting Console and stepping Host.Frame by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The position the touch object is parked at whenever a touch does not count; matching it
    /// shows a touch was ignored.
    /// </summary>
    const string Hidden = "at (0.00, 0.00, -100.00)";

    [Fact]
    public void FingerOnTheBallPokesIt()
    {
        // Three shows follow the same finger: down on the ball, moved 50 pixels to the right, then
        // lifted, which parks the object again.
        var output = new Game().Play("touch 540 960", "show", "touch 590 960", "show", "release", "show");

        Assert.Equal(new[]
        {
            "TouchObject: at (0.00, 0.00, -1.00) radius 0.30 centre z 0.00",
            "TouchObject: at (0.17, 0.00, -0.96) radius 0.30 centre z 0.00",
            "TouchObject: " + Hidden + " radius 0.30 centre z 0.00",
        }, Game.Shown(output, "TouchObject"));
    }

    [Fact]
    public void TouchOffTheBallOrDuringASwitchIsParked()
    {
        // The first touch misses the ball; the second lands on it but during the style switch
        // started by clicking Ball3, so both are parked, and only after two more seconds does a
        // touch reach the ball.
        var output = new Game().Play("touch 100 100", "show", "click Ball3", "touch 540 960", "show", "wait 2", "show");

        var touch = Game.Shown(output, "TouchObject");
        Assert.Contains(Hidden, touch[0]);
        Assert.Contains(Hidden, touch[1]);
        Assert.Contains("at (0.00, 0.00, -1.00)", touch[2]);
    }

    [Fact]
    public void PickingAStyleSwitchesTheBallInSteps()
    {
        // Three shows: right after the click, one second later, and after a further second plus a
        // touch on the ball, so index 0 is the start of the switch and index 2 its settled state.
        var output = new Game().Play("click Ball3", "show", "wait 1", "show", "wait 1", "touch 540 960", "show");

        Assert.Equal("Ball3Chosen: image ChosenMark", Game.Shown(output, "Ball3Chosen")[0]);
        Assert.Equal("Ball0Chosen: image off", Game.Shown(output, "Ball0Chosen")[0]);
        Assert.Equal("BallButton: image Ball3Icon", Game.Shown(output, "BallButton")[0]);
        Assert.Contains("icon Ball3Icon", Game.Shown(output, "AdsText")[0]);
        Assert.EndsWith("playing CameraAnimation_SwitchBegin", Game.Shown(output, "Main Camera")[0]);
        var ball = Game.Shown(output, "Ball");
        Assert.StartsWith("Ball: material Ball0Material", ball[0]);
        Assert.Equal("Ball: material Ball3Material cloth stretching 0.30, bending 0.60, damping 0.40, solver 300", ball[1]);
        // Effect0 is only in the first show and Effect3 from the second on, so the old style's
        // effect is gone within the first second.
        Assert.Equal(new[] { "Effect0:", null, null }, Game.Shown(output, "Effect0"));
        Assert.Equal(new[] { null, "Effect3:", "Effect3:" }, Game.Shown(output, "Effect3"));
        Assert.Equal(new[] { null, "TouchEffect3:", "TouchEffect3:" }, Game.Shown(output, "TouchEffect3"));
        Assert.Equal("TouchObject: at (0.00, 0.00, -1.00) radius 0.60 centre z 0.75", Game.Shown(output, "TouchObject")[2]);
        var glow = Game.Shown(output, "Light");
        Assert.Equal("Light: colour RGBA(1.000, 0.500, 0.000, 1.000)", glow[0]);
        // The glow two seconds after the click differs both from the starting orange and from the
        // final blue, so the colour is still changing at that point.
        Assert.NotEqual(glow[0], glow[2]);
        Assert.NotEqual("Light: colour RGBA(0.000, 0.500, 1.000, 1.000)", glow[2]);
        // A separate run waits six seconds, long enough for the glow to arrive at the blue that
        // style 3 ends on.
        Assert.Equal("Light: colour RGBA(0.000, 0.500, 1.000, 1.000)", Game.Shown(new Game().Play("click Ball3", "wait 6", "show"), "Light")[0]);
    }

    [Fact]
    public void APickDuringTheSwitchIsRefusedAndTheSameStyleOnlyRestartsTheCloth()
    {
        // Ball0 is the style already chosen, and Ball1 is clicked half a second into the switch to
        // style 3, so it must be ignored.
        var output = new Game().Play("click Ball0", "show", "click Ball3", "wait 0.5", "click Ball1", "wait 2", "show");

        // At start, for the same style, and for style 3; none for the refused pick.
        Assert.Equal(3, output.Split("Cloth on Ball restarts").Length - 1);
        // Re-picking the current style plays no camera animation.
        Assert.DoesNotContain("playing", Game.Shown(output, "Main Camera")[0]);
        Assert.StartsWith("Ball: material Ball3Material", Game.Shown(output, "Ball")[1]);
        Assert.Equal("Ball1Chosen: image off", Game.Shown(output, "Ball1Chosen")[1]);
    }

    [Fact]
    public void AFinishedVideoOpensTheLockedStyleForGood()
    {
        var game = new Game();
        // Ball1 is locked: the click opens the ads window, the first Yes finds no video ready, and
        // the second Yes a second later shows one that is reported finished.
        var output = game.Play("click Ball1", "wait 2", "show", "touch 540 960", "show", "release",
            "click Yes", "wait 1", "click Yes", "ad finished", "touch 540 960", "show");

        Assert.Equal("AdsWindow: playing ADSWindowAnimation_Open", Game.Shown(output, "AdsWindow")[0]);
        // Ball3Lock printing nothing shows that a lock line appears only for the style whose ads
        // window is open.
        Assert.Null(Game.Shown(output, "Ball3Lock")[0]);
        // While the ads window is open a touch on the ball is parked.
        Assert.Contains(Hidden, Game.Shown(output, "TouchObject")[1]);
        Assert.Contains("Toast: Ads is not ready\nUnity Ads: showing rewardedVideo\nUnity Ads: video Finished\nFirebase: Ball_is_Open index=1\n", output);
        Assert.Equal("AdsWindow: playing ADSWindowAnimation_Close", Game.Shown(output, "AdsWindow")[2]);
        // The Ball1 lock disappears only in the third show, after the video finished.
        Assert.Equal(new[] { "Ball1Lock: image Lock", "Ball1Lock: image Lock", null }, Game.Shown(output, "Ball1Lock"));
        Assert.Contains("at (0.00, 0.00, -1.00)", Game.Shown(output, "TouchObject")[2]);
        // A new run on the same PlayerPrefs still shows no Ball1 lock, so the unlock was saved.
        Assert.Null(Game.Shown(game.Play("show"), "Ball1Lock")[0]);
    }

    /// <summary>
    /// A failed or refused video closes the window and returns the ball to style 0, while a skipped
    /// one leaves the window open with style 2 on the ball; in every case Ball2 stays locked and no
    /// unlock is reported.
    /// </summary>
    [Theory]
    [InlineData("ad failed", "Ball0Material", "ADSWindowAnimation_Close")]
    [InlineData("click No", "Ball0Material", "ADSWindowAnimation_Close")]
    [InlineData("ad skipped", "Ball2Material", "ADSWindowAnimation_Open")]
    public void AVideoNotWatchedLeavesTheStyleLocked(string answer, string material, string window)
    {
        var output = new Game().Play("click Ball2", "wait 3", "click Yes", answer, "wait 1", "show", "wait 1", "click Ball3", "wait 2", "show");

        Assert.StartsWith("Ball: material " + material, Game.Shown(output, "Ball")[0]);
        Assert.Equal("AdsWindow: playing " + window, Game.Shown(output, "AdsWindow")[0]);
        Assert.Equal("Ball2Lock: image Lock", Game.Shown(output, "Ball2Lock")[1]);
        Assert.DoesNotContain("Ball_is_Open", output);
    }

    [Fact]
    public void TheBackKeyQuits()
    {
        var output = new Game().Play("back", "show");

        // The output ends at the quit message, so the `show` after `back` printed nothing.
        Assert.EndsWith("Application quits\n", output);
    }

    [Fact]
    public void TextsFollowTheSystemLanguage()
    {
        // German is not one of the game's languages, so that run is expected to fall back to
        // English texts.
        var russian = new Game("ru_RU.UTF-8").Play("show");
        var english = new Game("de_DE.UTF-8").Play("show");

        Assert.Equal("TutorSwipe: \"Проведи пальцем по мячу\" alpha 1.00 blocks touch", Game.Shown(russian, "TutorSwipe")[0]);
        Assert.Equal("Yes: \"ДА\"", Game.Shown(russian, "Yes")[0]);
        Assert.Equal("Agree: \"ПРИНЯТЬ\"", Game.Shown(russian, "Agree")[0]);
        Assert.Equal("TutorSwipe: \"Swipe the ball\" alpha 1.00 blocks touch", Game.Shown(english, "TutorSwipe")[0]);
        Assert.Equal("Yes: \"YES\"", Game.Shown(english, "Yes")[0]);
        Assert.Equal("PersonalizedAds: on \"PERSONALIZED ADS\"", Game.Shown(english, "PersonalizedAds")[0]);
    }

    [Fact]
    public void AnUnknownKeyGivesEmptyTextAndALogLine()
    {
        var log = new StringWriter();
        // This and the next in-process tests swap Console.Out to read the game's log directly
        // instead of a child process's output.
        Console.SetOut(log);

        Assert.Equal("", Localizator.GetTextValue("NoSuchKey"));
        Assert.NotEqual("", log.ToString());
    }

    [Fact]
    public void ConsentIsAskedOnceAndTheRefusalOfPersonalizedAdsIsKept()
    {
        var game = new Game();
        // The first run accepts the policy after switching personalized ads off; the second run on
        // the same prefs must skip the window and keep that choice.
        var first = game.Play("show", "click Close", "click PersonalizedAds", "click Agree", "show");
        var second = game.Play("show", "click PersonalizedAds", "click Close", "wait 3.1");

        Assert.Equal("PrivacyWindow: playing PolicyOpenAnimation", Game.Shown(first, "PrivacyWindow")[0]);
        Assert.Equal(new[] { null, "Close: \"CLOSE\"" }, Game.Shown(first, "Close"));
        // Clicking Close before it is shown is only logged, as the first show has no Close line.
        Assert.Contains("No button Close is shown\n", first);
        Assert.Contains("Firebase: AgreePolicy button=PersonalizedAds_FALSE\n", first);
        Assert.Equal("PrivacyWindow:", Game.Shown(second, "PrivacyWindow")[0]);
        Assert.Null(Game.Shown(second, "Agree")[0]);
        Assert.Equal("PersonalizedAds: off \"PERSONALIZED ADS\"", Game.Shown(second, "PersonalizedAds")[0]);
        // With personalized ads off the banner is loaded with npa 1; switching them back on
        // reports TRUE, and 3.1 seconds after Close the banner is loaded again with npa 0 and
        // shown.
        Assert.Contains("banner YOUR_ADMOB_BANNER_ID at Bottom loaded (npa 1)", second);
        Assert.Contains("Firebase: AgreePolicy button=PersonalizedAds_TRUE\n", second);
        Assert.EndsWith("banner YOUR_ADMOB_BANNER_ID at Bottom loaded (npa 0)\nAdMob: SmartBanner banner YOUR_ADMOB_BANNER_ID at Bottom shown\n", second);
    }

    [Fact]
    public void AWaiverReopensTheWindowAfterConsentAndQuitsWithout()
    {
        var output = new Game().Play("click Agree", "show", "click Waiver", "show", "click Waiver", "show");

        Assert.Equal(new[] { "PrivacyWindow: playing PolicyCloseAnimation", "PrivacyWindow: playing PolicyOpenAnimation" }, Game.Shown(output, "PrivacyWindow"));
        Assert.Equal("Agree: \"AGREE\"", Game.Shown(output, "Agree")[1]);
        Assert.EndsWith("Firebase: WaiverOfPolicy button=WaiverOfPolicy\nApplication quits\n", output);
    }

    [Fact]
    public void ARebuiltAdsObjectReplacesTheBannerThreeSecondsLater()
    {
        // Agree comes at 0.1 s; the first show at 3.0 s must contain the old banner's destruction
        // and still only one npa 0 load, and the second show at 3.2 s the new banner loaded and
        // shown.
        var output = new Game().Play("wait 0.1", "click Agree", "wait 2.9", "show", "wait 0.2", "show");

        var shows = output.Split("\nVolume ");
        Assert.Contains("at Bottom destroyed", shows[0]);
        Assert.Single(Regex.Matches(shows[0], "at Bottom loaded \\(npa 0\\)"));
        Assert.Contains("at Bottom loaded (npa 0)\nAdMob: SmartBanner banner YOUR_ADMOB_BANNER_ID at Bottom shown", shows[1]);
    }

    [Fact]
    public void TheAdsObjectShowsTheBannerAndALoadedInterstitial()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        // The new GameObject joins Host.objects and AddComponent calls Host.Wake, so the ads
        // component gets Awake before the first frame sends Start and Update.
        var ads = new GameObject("ADS").AddComponent<GoogleAds>();
        Host.Frame();
        GoogleAds.HideAdmobBanner();
        GoogleAds.ShowAdmobBanner();
        ads.ShowAdmobInterstitial();
        // A second request while the interstitial is already showing adds no second shown line to
        // the expected log.
        ads.ShowAdmobInterstitial();
        // 180 frames at Time's fixed 60 frames per second are three seconds of game time.
        for (int i = 0; i < 180; i++)
            Host.Frame();
        // Closing the last interstitial must destroy it and load a fresh one within the next three
        // seconds.
        GoogleMobileAds.Api.InterstitialAd.last.Close();
        for (int i = 0; i < 180; i++)
            Host.Frame();

        Assert.Equal(new[]
        {
            "AdMob: interstitial '' loaded (npa 0)",
            "AdMob: SmartBanner banner YOUR_ADMOB_BANNER_ID at Bottom loaded (npa 0)",
            "AdMob: SmartBanner banner YOUR_ADMOB_BANNER_ID at Bottom shown",
            "AdMob: SmartBanner banner YOUR_ADMOB_BANNER_ID at Bottom hidden",
            "AdMob: SmartBanner banner YOUR_ADMOB_BANNER_ID at Bottom shown",
            "AdMob: interstitial '' shown",
            "AdMob: interstitial '' closed",
            "AdMob: interstitial '' destroyed",
            "AdMob: interstitial '' loaded (npa 0)",
        }, log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void TheRatePromptPlaysUntilRated()
    {
        var game = new Game();
        var first = game.Play("click RateNo", "show");
        var second = game.Play("show", "click RateYes", "show");

        Assert.Contains("Firebase: GameScreen button=No_Rate\n", first);
        Assert.Equal("Rate: playing RateButtonAnimation", Game.Shown(first, "Rate")[0]);
        // The rate button keeps its animation across runs until RateYes, which opens the store
        // page, switches it to Empty.
        Assert.Equal(new[] { "Rate: playing RateButtonAnimation", "Rate: playing Empty" }, Game.Shown(second, "Rate"));
        Assert.Contains("Opening https://play.google.com/store/apps/details?id=toy.jelly.ball\nFirebase: GameScreen button=Yes_Rate\n", second);
        // A third run shows no animation at all, so the rating was saved.
        Assert.Equal("Rate:", Game.Shown(game.Play("show"), "Rate")[0]);
    }

    [Fact]
    public void TheSoundSwitchFlipsAndIsKept()
    {
        var game = new Game();
        var first = game.Play("show", "click Sound", "show");
        var second = game.Play("show", "click Sound", "show");

        Assert.Equal(new[] { "Sound: image SoundOn", "Sound: image SoundOff" }, Game.Shown(first, "Sound"));
        Assert.Equal(new[] { "Sound: image SoundOff", "Sound: image SoundOn" }, Game.Shown(second, "Sound"));
        // The Volume lines of both runs read 1 0 0 1: sound on, off after the first click, still
        // off on restart, on again after the second click.
        Assert.Equal("1 0 0 1", string.Join(" ", Regex.Matches(first + second, "Volume (\\d)").Select(m => m.Groups[1].Value)));
    }

    [Fact]
    public void TheTutorialWalksItsStepsOnce()
    {
        var game = new Game();
        // The swipe hint fades after the first touch; the choose-ball hint appears once the swipe
        // is done and fades between 0.9 s and 1.1 s after the Ball3 click.
        var first = game.Play("show", "touch 540 960", "release", "show", "click Ball3", "wait 0.9", "show", "wait 0.2", "show", "wait 2", "click Ball0");
        var second = game.Play("show");

        Assert.Equal(new[]
        {
            "TutorSwipe: \"Swipe the ball\" alpha 1.00 blocks touch",
            "TutorSwipe: \"Swipe the ball\" alpha 0.77",
            "TutorSwipe: \"Swipe the ball\" alpha 0.00",
            null,
        }, Game.Shown(first, "TutorSwipe"));
        Assert.Equal(new[]
        {
            null,
            "TutorChooseBall: \"Choose a ball\" alpha 1.00 blocks touch",
            "TutorChooseBall: \"Choose a ball\" alpha 0.00",
            null,
        }, Game.Shown(first, "TutorChooseBall"));
        // The three TUTOR steps are each reported once, in order.
        Assert.Equal("0 1 2", string.Join(" ", Regex.Matches(first, "TUTOR step=(\\d)").Select(m => m.Groups[1].Value)));
        // The second run reports no tutorial step and shows no hint, so finishing it was saved.
        Assert.DoesNotContain("TUTOR", second);
        Assert.Null(Game.Shown(second, "TutorSwipe")[0]);
    }

    [Fact]
    public void TheCameraImageGoesThroughTheVignette()
    {
        var camera = Game.Shown(new Game().Play("show"), "Main Camera")[0];

        Assert.Equal("Main Camera: screen camera image through Hidden/ColorfulVignette/ColorfulVignette"
            + " _ColorBottomLeft=RGBA(1.000, 0.800, 0.000, 1.000) _ColorBottomRight=RGBA(0.500, 0.000, 1.000, 1.000)"
            + " _ColorOverlay=RGBA(1.000, 1.000, 1.000, 0.100) _ColorTopLeft=RGBA(1.000, 0.000, 0.500, 1.000)"
            + " _ColorTopRight=RGBA(0.000, 0.500, 1.000, 1.000) _OffsetHorizontal=0 _OffsetVertical=0"
            + " _VignetteMask=VignetteMask _VignetteMax=1 _VignetteMin=0 _VignetteRadius=1.77 INVERT_MASK", camera);

        // Built in-process: Host.Frame sends OnRenderImage with Host.cameraImage and Host.screen
        // to the main camera's components, and the radius set here must reach the material
        // recorded on Host.screen.
        var vignette = new GameObject("Camera").AddComponent<ColorfulVignetteEffect>();
        vignette.gameObject.AddComponent<Camera>();
        vignette.radius = 2.5f;
        Host.Frame();
        Assert.Contains("_VignetteRadius=2.5", Host.screen.blitMaterial.ToString());
    }
}
