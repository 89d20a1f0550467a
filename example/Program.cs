// The host's part, which Unity plays in the game: builds the scene "Physics Ball" as the game's scene
// holds it, wires its buttons, and plays it by commands typed one a line, at 60 frames a second.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using _PhysicBallCustomization;

static class Program
{
    /// <summary>
    /// Click handlers keyed by the object name typed after "click". They are cleared at the start
    /// of each build, so no handler from an earlier build stays behind.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    /// <summary>
    /// Both are set by BuildPhysicsBall, which runs inside the LoadScene call in Main before any
    /// command is read. The touch command reads both.
    /// </summary>
    static Tutorial tutorial;
    static CanvasGroup swipeHint;

    static void Main()
    {
        // With the invariant culture, float.TryParse takes "1.5" whatever the system locale is,
        // and Show prints numbers with a dot.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The delegate ignores the scene it is given, so every load builds Physics Ball again.
        Host.BuildScene = scene => BuildPhysicsBall();
        SceneManager.LoadScene("Physics Ball");
        Host.Frame();
        // Reading stops on Host.quit, at end of input (ReadLine gives null), or on a line that
        // trims to "quit". Runs of spaces split words once, and blank entries are dropped.
        for (string line; !Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    static void Command(string[] words)
    {
        // An empty or blank line gives no first word, so it falls to default and prints "Unknown
        // command: " with nothing after it.
        switch (words.FirstOrDefault())
        {
            case "click" when words.Length == 2:
                // A handler runs only when it is registered and an object of that name is active.
                // A button whose window is inactive therefore prints "No button X is shown" and no
                // frame runs.
                if (!buttons.ContainsKey(words[1]) || !Host.Active.Any(o => o.name == words[1]))
                {
                    Console.WriteLine($"No button {words[1]} is shown");
                    return;
                }
                // A throwing handler is only logged, so the loop goes on, and the break still lets
                // a frame run.
                try { buttons[words[1]](); }
                catch (Exception e) { Debug.Log(e); }
                break;
            // Coordinates are screen pixels. The pointer stays held until "release", and the frame
            // after the switch lets the scene see it.
            case "touch" when words.Length == 3 && float.TryParse(words[1], out var x) && float.TryParse(words[2], out var y):
                Input.mousePosition = new Vector3(x, y, 0);
                Input.mouseHeld = true;
                // The swipe hint's pointer-down, while it still blocks touches.
                if (swipeHint.gameObject.activeInHierarchy && swipeHint.blocksRaycasts)
                    tutorial.NextTutorialStep(1);
                break;
            case "release" when words.Length == 1:
                Input.mouseHeld = false;
                break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], out var seconds):
                // The seconds become whole frames at 60 a second: "wait 0.5" gives 30 frames,
                // "wait 0.01" rounds 0.6 up to 1, and zero or a negative gives none. It returns so
                // that no extra frame follows.
                for (int i = (int)Math.Round(seconds * 60); i > 0 && !Host.quit; i--)
                    Host.Frame();
                return;
            case "back" when words.Length == 1:
                // GetKeyDown(Escape) sees the key during the frame that runs after the switch.
                Input.keyDown = KeyCode.Escape;
                break;
            // Enum.TryParse also accepts numbers, so "ad 2" would parse as Finished. The int check
            // rejects numbers, so only a name such as "finished" or "Skipped" gets through, in any
            // case.
            case "ad" when words.Length == 2 && Enum.TryParse<ShowResult>(words[1], true, out var result) && !int.TryParse(words[1], out _):
                if (!Advertisement.Answer(result))
                    Console.WriteLine("No video is showing");
                break;
            // Show only prints and returns, so it advances no frame.
            case "show" when words.Length == 1:
                Show();
                return;
            default:
                Console.WriteLine($"Unknown command: {string.Join(' ', words)}");
                return;
        }
        // When a command set Host.quit, for example through Application.Quit, no further frame
        // runs.
        if (!Host.quit)
            Host.Frame();
    }

    /// <summary>Each active object with what it shows, then the volume and the banner.</summary>
    static void Show()
    {
        // Each active object prints one line, with a fragment for each of its components. TextPic
        // must come before Text, since TextPic derives from Text and the Text case would otherwise
        // catch it.
        foreach (var o in Host.Active)
            Console.WriteLine(o.name + ":" + string.Concat(o.GetComponents<Component>().Select(c => c switch
            {
                TextPic t => $" \"{t.text}\" icon {t.inspectorIconList[0].sprite}",
                Text t => $" \"{t.text}\"",
                Image i => i.enabled ? $" image {i.sprite}" : " image off",
                SpriteRenderer s => $" colour {s.color}",
                Animator a => a.state == null ? "" : $" playing {a.state}",
                CanvasGroup g => $" alpha {g.alpha:F2}" + (g.blocksRaycasts ? " blocks touch" : ""),
                Toggle t => t.isOn ? " on" : " off",
                SkinnedMeshRenderer r => $" material {r.material.name}",
                Cloth k => $" cloth {k}",
                CapsuleCollider k => $" at {k.transform.position} radius {k.radius:F2} centre z {k.center.z:F2}",
                Camera => $" screen {Host.screen.blitSource} through {Host.screen.blitMaterial}",
                _ => "",
            })));
        Console.WriteLine($"Volume {AudioListener.volume}");
        Console.WriteLine($"Banner {BannerView.last?.ToString() ?? "none"}");
    }

    /// <summary>
    /// A null parent leaves the object at the root.
    /// </summary>
    static GameObject Add(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        return go;
    }

    /// <summary>Sets serialized fields by name, private ones too, as Unity's loader does.</summary>
    static T Set<T>(T target, params object[] fields)
    {
        // The fields come as name and value pairs, and each field is looked up on the runtime
        // type. A value must fit the field's type: 1f fits a float field, while 1 (an int) would
        // make SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        return target;
    }

    /// <summary>
    /// Adds the component, sets its fields, and returns it, so it can be nested inside another
    /// With's arguments.
    /// </summary>
    static T With<T>(GameObject go, params object[] fields) where T : Component, new() => Set(go.AddComponent<T>(), fields);

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// LocalizedText gets its key before the Text is added. The Text, not the LocalizedText, is
    /// returned.
    /// </summary>
    static T Label<T>(string name, GameObject parent, string key, bool upper = false) where T : Text, new()
    {
        var go = Add(name, parent);
        With<LocalizedText>(go, "textKey", key, "ToUpper", upper);
        return go.AddComponent<T>();
    }

    static void BuildPhysicsBall()
    {
        buttons.Clear();
        var camera = Add("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var cameraAnimator = camera.AddComponent<Animator>();
        var vignette = camera.AddComponent<ColorfulVignetteEffect>();
        vignette.colorOverlay = new Color(1, 1, 1, 0.1f);
        vignette.mask = new Texture2D { name = "VignetteMask" };
        vignette.invertMask = true;
        vignette.topLeft = new Color(1, 0, 0.5f);
        vignette.topRight = new Color(0, 0.5f, 1);
        vignette.bottomLeft = new Color(1, 0.8f, 0);
        vignette.bottomRight = new Color(0.5f, 0, 1);

        var ball = Add("Ball");
        // Physics.Raycast hits the ball only when the mask has bit 8 set (mask & 256).
        ball.layer = 8;
        With<SphereCollider>(ball, "radius", 1f);
        var skin = ball.AddComponent<SkinnedMeshRenderer>();
        var cloth = ball.AddComponent<Cloth>();
        var touch = Add("TouchObject", ball);
        var touchCollider = touch.AddComponent<CapsuleCollider>();
        With<PhysicsBall>(Add("PhysicsBall"), "TouchGO", touch);
        var glow = Add("Light").AddComponent<SpriteRenderer>();
        var ballGlow = Add("BallLight").AddComponent<SpriteRenderer>();

        // Four styles with placeholder art; the code keeps 0 and 3 open, 1 and 2 wait for a video.
        var customization = Add("Customization").AddComponent<PhysicsBallCustomization>();
        tutorial = Add("Tutorial").AddComponent<Tutorial>();
        var styles = new CustomizationParameters[4];
        var uiElements = new PhysicsBallUIElement[4];
        for (int i = 0; i < 4; i++)
        {
            // For i = 0 the style has stretching 0.9, bending 0, damping 0.1, solver 120, touch
            // radius 0.3 and centre z 0. For i = 3 it has 0.3, 0.6, 0.4, 300, 0.6 and 0.75, light
            // (0, 0.5, 1) and ball light (1, 1, 0).
            styles[i] = new CustomizationParameters
            {
                Material = new Material(Shader.Find("Standard")) { name = $"Ball{i}Material" },
                StretchingStiffness = 0.9f - 0.2f * i,
                BendingStiffness = 0.2f * i,
                Damping = 0.1f + 0.1f * i,
                SolverFrequency = 120 + 60 * i,
                TouchObjCollider_Radius = 0.3f + 0.1f * i,
                TouchObjCollider_centerZ = 0.25f * i,
                EffectsIndex = i,
                LightColor = new Color(1 - i / 3f, 0.5f, i / 3f),
                BallLightColor = new Color(i / 3f, 1, 1 - i / 3f),
            };
            var element = Add("Ball" + i);
            uiElements[i] = With<PhysicsBallUIElement>(element,
                "IconImg", With<Image>(Add($"Ball{i}Icon", element), "sprite", Art($"Ball{i}Icon")),
                "ChoosenImg", With<Image>(Add($"Ball{i}Chosen", element), "sprite", Art("ChosenMark"), "enabled", i == 0),
                "Lock", With<Image>(Add($"Ball{i}Lock", element), "sprite", Art("Lock")).gameObject);
            // The copy is needed because the lambda would capture the loop's single i, which ends
            // at 4 and so would be out of range in all four handlers.
            int style = i;
            buttons["Ball" + i] = () =>
            {
                customization.ChangeBall(style);
                // Choosing a ball also advances the tutorial to step 2.
                tutorial.NextTutorialStep(2);
            };
        }

        var adsWindow = Add("AdsWindow");
        var adsWindowAnimator = adsWindow.AddComponent<Animator>();
        var adsText = Label<TextPic>("AdsText", adsWindow, "OpenBallForADS");
        adsText.inspectorIconList = new[] { new TextPic.IconName { name = "Icon", sprite = Art("Ball0Icon") } };
        Label<Text>("Yes", adsWindow, "Yes", true);
        Label<Text>("No", adsWindow, "No", true);
        buttons["Yes"] = customization.ADS_ShowVideo;
        buttons["No"] = () =>
        {
            customization.ChangeBall_pre();
            adsWindowAnimator.Play("ADSWindowAnimation_Close");
        };
        // There are four effects and four touch effects, one for each style's EffectsIndex. The
        // touch effects are children of TouchObject, so they sit under the ball.
        Set(customization,
            "CameraAnimator", cameraAnimator, "LightSprt", glow, "BallLightSprt", ballGlow,
            "Effects", Enumerable.Range(0, 4).Select(i => Add("Effect" + i)).ToArray(),
            "TouchObjEffects", Enumerable.Range(0, 4).Select(i => Add("TouchEffect" + i, touch)).ToArray(),
            "SkinnedMeshRenderer", skin, "Cloth", cloth, "TouchObjCollider", touchCollider,
            "CustomizationParameters", styles, "UIElements", uiElements,
            "ButtonImg", With<Image>(Add("BallButton"), "sprite", Art("Ball0Icon")),
            "AdsTextImg", adsText, "TextImg", With<Image>(Add("AdsIcon", adsWindow), "sprite", Art("Ball0Icon")), "AdsWindowAnimator", adsWindowAnimator);

        // The tutorial's steps are hidden until it shows them.
        var stepType = typeof(Tutorial).GetNestedType("TutorialElement", BindingFlags.NonPublic);
        // The array has to be of the nested element type: an object[] would not fit the
        // TutorialElements field, and Set would throw.
        var steps = Array.CreateInstance(stepType, 2);
        string[] hints = { "TutorSwipe", "TutorChooseBall" };
        for (int i = 0; i < 2; i++)
        {
            var hint = Label<Text>(hints[i], tutorial.gameObject, hints[i]).gameObject;
            hint.SetActive(false);
            var group = hint.AddComponent<CanvasGroup>();
            // Only step 0's group is kept, so that touch can check the swipe hint.
            swipeHint = i == 0 ? group : swipeHint;
            steps.SetValue(Set(Activator.CreateInstance(stepType, true), "CanvasGroup", group, "GameObj", hint), i);
        }
        Set(tutorial, "TutorialElements", steps);

        // The privacy window, with the ads object as a prefab that PrivacyPolicy instantiates.
        var privacyWindow = Add("PrivacyWindow");
        var privacyAnimator = privacyWindow.AddComponent<Animator>();
        var policyText = Add("PolicyText", privacyWindow).AddComponent<Text>();
        var agree = Add("Agree", privacyWindow).AddComponent<Text>();
        var close = Add("Close", privacyWindow).AddComponent<Text>();
        var waiver = Add("Waiver", privacyWindow).AddComponent<Text>();
        var personalizedAds = Add("PersonalizedAds", privacyWindow);
        var toggle = personalizedAds.AddComponent<Toggle>();
        var ads = Add("ADS");
        ads.AddComponent<GoogleAds>();
        ads.AddComponent<UnityAds>();
        Host.MakePrefab(ads);
        var privacy = With<PrivacyPolicy>(privacyWindow, "PrivacyAnimator", privacyAnimator, "CloseBtn", close.gameObject,
            "AgreeBtn", agree.gameObject, "PersonalizedAdsTggl", toggle, "ADSPrefab", ads);
        With<PrivacyPolicyLocalizator>(privacyWindow, "PrivacyPolicy", policyText, "AgreeTxt", agree, "CloseTxt", close,
            "WaiverTxt", waiver, "PersonalizationAdsTxt", personalizedAds.AddComponent<Text>());
        // Agree and Close each call PrivacyPolicy first and then play the closing animation.
        buttons["Agree"] = () =>
        {
            privacy.Agree();
            privacyAnimator.Play("PolicyCloseAnimation");
        };
        buttons["Close"] = () =>
        {
            privacy.Close();
            privacyAnimator.Play("PolicyCloseAnimation");
        };
        buttons["Waiver"] = privacy.Waiver;
        // Each click flips the toggle, which starts on.
        buttons["PersonalizedAds"] = () => toggle.isOn = !toggle.isOn;
        Add("Settings");
        buttons["Settings"] = () => privacyAnimator.Play("PolicyOpenAnimation");

        var sound = Add("Sound");
        // The handler is SwitchSound.Switch, bound to the component that With returns.
        buttons["Sound"] = With<SwitchSound>(sound, "SoundImg", sound.AddComponent<Image>(),
            "EnableSoundSprt", Art("SoundOn"), "DisbleSoundSprt", Art("SoundOff")).Switch;

        var rateButton = Add("Rate");
        var rate = With<Rate>(rateButton, "RateBtnAnimator", rateButton.AddComponent<Animator>());
        Label<Text>("RateText", rateButton, "Rate");
        Label<Text>("RateYes", rateButton, "Yes", true);
        Label<Text>("RateNo", rateButton, "No", true);
        buttons["RateYes"] = rate.YesRate;
        buttons["RateNo"] = rate.NoRate;

        Add("Toast").AddComponent<ToastMessageScript>();
    }
}
