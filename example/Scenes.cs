/*
 * Holds the scene builder that Program gives the host and the helpers every scene builder uses.
 * Build picks one builder per scene name and builds nothing for an unknown one. Make, MakeText and
 * MakeButton create, parent and activate single objects, while MakeCamera, MakeAudio and
 * MakeTutorial add the parts several scenes share. The menu builder links progression, base
 * choice, highscore, currency, errors, store, shop and options, and its shop buttons are closures
 * over the progression and shop scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code, as the engine would load them: the scripts, their
/// references and the buttons wired to the public methods the scripts offer. Art is blank.
/// </summary>
public static partial class Scenes
{
    public static void Build(string Name)
    {
        switch (Name)
        {
            case "Splash":
                MakeCamera();
                Make("SplashScreen").AddComponent<SplashScreenScript>();
                break;
            case "MenuScene":
                BuildMenuScene();
                break;
            case "BuildingScene":
                BuildBuildingScene();
                break;
            case "GameScene":
                BuildGameScene();
                break;
        }
    }

    public static GameObject Make(string Name, GameObject Parent = null, bool Active = true)
    {
        GameObject Obj = new GameObject(Name);
        if (Parent != null)
        {
            // Passing false keeps the new object's local values, so positions set later through
            // localPosition are relative to the parent.
            Obj.transform.SetParent(Parent.transform, false);
        }
        // Set last, after parenting; an object made with Active true under an inactive parent is
        // still inactive in the hierarchy, which keeps templates and their children hidden.
        Obj.SetActive(Active);
        return Obj;
    }

    public static Text MakeText(string Name, GameObject Parent, string Content = "", bool Active = true)
    {
        Text Label = Make(Name, Parent, Active).AddComponent<Text>();
        Label.text = Content;
        return Label;
    }

    public static Button MakeButton(string Name, GameObject Parent, UnityAction Action)
    {
        Button Press = Make(Name, Parent).AddComponent<Button>();
        Press.onClick.AddListener(Action);
        return Press;
    }

    public static Sprite Blank()
    {
        // A 2 by 2 texture used whole, with its pivot at the bottom-left corner.
        return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
    }

    static Camera MakeCamera()
    {
        GameObject CameraObj = Make("Main Camera");
        // The MainCamera tag is what Camera.main looks for, and Program uses Camera.main to turn
        // world points into screen points.
        CameraObj.tag = "MainCamera";
        CameraObj.transform.position = new Vector3(0, 0, -100);
        // Every scene builder calls MakeCamera, so each scene also gets one EventSystem.
        Make("EventSystem").AddComponent<EventSystem>();
        return CameraObj.AddComponent<Camera>();
    }

    // Sounds for CustomAudioManager: 0 place, 1 delete, 2 enemy attack, 3 UI.
    static CustomAudioManager MakeAudio()
    {
        GameObject AudioObj = Make("AudioManager");
        CustomAudioManager Audio = AudioObj.AddComponent<CustomAudioManager>();
        Audio.Sounds = new AudioSource[4];
        for (int i = 0; i < Audio.Sounds.Length; i++)
        {
            // The array index is the sound number given in the list above.
            Audio.Sounds[i] = Make("Sound" + i, AudioObj).AddComponent<AudioSource>();
        }
        Audio.UIAudioID = 3;
        return Audio;
    }

    static TutorialScript MakeTutorial(int ID, bool PauseTime, GameObject Canvas)
    {
        TutorialScript Tutorial = Make("Tutorial").AddComponent<TutorialScript>();
        // IDs in use are 0 for the menu, 1 for the building scene and 2 for the game scene; only
        // the game tutorial pauses time.
        Tutorial.TutorialID = ID;
        Tutorial.PauseTime = PauseTime;
        Tutorial.TutorialObjs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Three hidden steps, each with a text such as "Tutorial 1, step 2"; step 0 advances
            // at once, step 1 through NextStepDelayed(2), and step 2 ends the tutorial.
            Tutorial.TutorialObjs[i] = Make("TutorialStep" + i, Canvas, false);
            MakeText("TutorialText" + i, Tutorial.TutorialObjs[i], "Tutorial " + ID + ", step " + (i + 1));
        }
        MakeButton("NextStep", Tutorial.TutorialObjs[0], Tutorial.NextStep);
        MakeButton("NextStepDelayed", Tutorial.TutorialObjs[1], () => Tutorial.NextStepDelayed(2));
        MakeButton("FinishTutorial", Tutorial.TutorialObjs[2], Tutorial.FinishTutorial);
        return Tutorial;
    }

    static void BuildMenuScene()
    {
        MakeCamera();
        GameObject Canvas = Make("MainCanvas");
        ProgressionScript Progression = Make("Progression").AddComponent<ProgressionScript>();
        // A blank 144 by 90 texture serves as the default base picture.
        Progression.DefaultBaseSprite = new Texture2D(144, 90);

        BaseChoosingScript Choosing = Make("BaseChoosing").AddComponent<BaseChoosingScript>();
        // LevelSetUpScript has seven campaign levels.
        Choosing.CampaignLimit = 7;
        Choosing.NewBaseSprite = Blank();
        // Five slot buttons; Slot is a per-pass copy, so each button loads its own index from 0 to
        // 4.
        Choosing.BaseUIs = new Image[5];
        for (int i = 0; i < Choosing.BaseUIs.Length; i++)
        {
            int Slot = i;
            Button SlotButton = MakeButton("Base" + i, Canvas, () => Choosing.LoadScene(Slot));
            Choosing.BaseUIs[i] = SlotButton.gameObject.AddComponent<Image>();
        }
        MakeButton("EditMode", Canvas, Choosing.EditMode);
        Choosing.CampaignButton = MakeButton("CampaignButton", Canvas, Choosing.CampaignMode);
        MakeButton("SurvivalMode", Canvas, Choosing.SurvivalMode);

        HighscoreScript Highscore = Make("Highscore").AddComponent<HighscoreScript>();
        Highscore.Script = Choosing;
        Highscore.HighscoreText = MakeText("HighscoreText", Canvas);
        // The new-highscore banner and the animation object start hidden; Title and both results
        // live inside the animation object.
        Highscore.NewHighscoreObj = MakeText("NewHighscoreObj", Canvas, "New Highscore!", false).gameObject;
        Highscore.AnimationObject = Make("AnimationObject", Canvas, false);
        Highscore.AnimationObject.AddComponent<Animator>();
        Highscore.Title = MakeText("Title", Highscore.AnimationObject, "Highscore");
        Highscore.OldResult = MakeText("OldResult", Highscore.AnimationObject);
        Highscore.NewResult = MakeText("NewResult", Highscore.AnimationObject);

        CurrencyAnimation Currency = Make("CurrencyAnimation").AddComponent<CurrencyAnimation>();
        Currency.CurrencyIncrementAnimation = Make("CurrencyIncrementAnimation", Canvas, false);
        // MoneyText is a child of the hidden increment animation.
        Currency.MoneyText = MakeText("MoneyText", Currency.CurrencyIncrementAnimation);

        ErrorScript Error = Make("Error").AddComponent<ErrorScript>();
        Error.ErrorWindow = Make("ErrorWindow", Canvas, false);
        Error.ErrorText = MakeText("ErrorText", Error.ErrorWindow);

        CompleteProject.Purchaser Store = Make("Purchaser").AddComponent<CompleteProject.Purchaser>();
        MakeButton("Buy1500Currencies", Canvas, Store.Buy1500Currencies);
        MakeButton("Buy3000Currencies", Canvas, Store.Buy3000Currencies);
        MakeButton("RestorePurchases", Canvas, Store.RestorePurchases);
        Make("AdManager").AddComponent<AdManager>();

        ShopScript Shop = Make("Shop").AddComponent<ShopScript>();
        GameObject ShopPanel = Make("ShopPanel", Canvas);
        // Buy builds one closure per item: add the block by its BlockNames ID, take the price,
        // then call Shop.Start again; Buy(15, 600), for example, adds the cannon for 600.
        UnityAction Buy(int Block, int Price) => () =>
        {
            Progression.AddBlock(Block);
            Progression.MoneyChanges(-Price);
            Shop.Start();
        };
        Shop.TriangleWall = MakeShopButton("TriangleWall", ShopPanel, Buy(2, 250));
        Shop.IronGate = MakeShopButton("IronGate", ShopPanel, Buy(14, 550));
        Shop.Cannon = MakeShopButton("Cannon", ShopPanel, Buy(15, 600));
        Shop.FlameThrower = MakeShopButton("FlameThrower", ShopPanel, Buy(20, 400));
        Shop.ArmoredWall = MakeShopButton("ArmoredWall", ShopPanel, Buy(29, 500));
        Shop.ArmoredTriangleWall = MakeShopButton("ArmoredTriangleWall", ShopPanel, Buy(30, 500));
        // Buys 100 structure points for 1000 money.
        Shop.SPPlus100 = MakeShopButton("SPPlus100", ShopPanel, () =>
        {
            Progression.SPChanges(100);
            Progression.MoneyChanges(-1000);
            Shop.Start();
        });
        // No-ads and the save slots go through the store script, not the progression one.
        Shop.NoAds = MakeShopButton("NoAds", ShopPanel, Store.BuyNoAds);
        Shop.FiveSlots = MakeShopButton("FiveSlots", ShopPanel, Store.Buy5SaveSlots);
        Shop.Currency = MakeText("Currency", ShopPanel);
        Shop.SP = MakeText("SP", ShopPanel);

        GameObject Music = Make("Music");
        Music.AddComponent<AudioSource>();
        Music.AddComponent<MusicScript>();
        MakeAudio();
        OptionScript Options = Make("Options").AddComponent<OptionScript>();
        // Each toggle is a hidden text with an Image on the same object.
        Options.MusicToggle = MakeText("MusicToggle", Canvas, "Music muted", false).gameObject.AddComponent<Image>();
        Options.AudioToggle = MakeText("AudioToggle", Canvas, "Sounds muted", false).gameObject.AddComponent<Image>();
        MakeButton("ToggleMuteMusic", Canvas, Options.ToggleMuteMusic);
        MakeButton("ToggleMuteAudio", Canvas, Options.ToggleMuteAudio);
        MakeButton("ResetTutorial", Canvas, Options.ResetTutorial);

        // The exit and link buttons own their scripts, created inline.
        MakeButton("Exit", Canvas, Make("ExitScript").AddComponent<ExitScript>().Exit);
        MakeButton("ToLink", Canvas, Make("ExternalLink").AddComponent<ExternalLinkScript>().ToLink);
        ShowDataPathsScript Paths = Make("DataPaths").AddComponent<ShowDataPathsScript>();
        Paths.FirstText = MakeText("FirstText", Canvas);
        Paths.SecondText = MakeText("SecondText", Canvas);
        MakeTutorial(0, false, Canvas);
    }

    static Button MakeShopButton(string Name, GameObject Parent, UnityAction Action)
    {
        Button Press = MakeButton(Name, Parent, Action);
        // Shop buttons also get a ButtonDisplayScript whose target is a CanvasGroup on the button
        // itself.
        ButtonDisplayScript Display = Press.gameObject.AddComponent<ButtonDisplayScript>();
        Display.TargetCanvasGroup = Press.gameObject.AddComponent<CanvasGroup>();
        return Press;
    }
}
