/*
 * Assembles the block editor: a camera, the base with its grid, and scripts for saving, input,
 * block selection, block info, drawers and block locks, linked through their fields and driven by
 * buttons whose closures call their methods. MakeGrid is shared with the game scene and returns
 * three objects in a fixed order that callers read by index. One ID list lays out the block
 * buttons and also fills the lock list and the info arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The base object, its grid and the block prefabs, shared by BuildingScene and GameScene.
    // Returns GridsHolder, the GridObj prefab and OriginGrid.
    static GameObject[] MakeGrid(GameObject BaseObj, GameObject Bullet)
    {
        // The BlockTypes object lives in the scene on its own, so the returned script is not kept
        // here.
        MakeBlockTypes(Bullet);
        BaseObj.AddComponent<ProgressionScript>();
        GameObject GridsHolder = Make("GridsHolder", BaseObj);
        GameObject OriginGrid = Make("OriginGrid", GridsHolder);
        // The grid template sits under an inactive holder, while OriginGrid is live under
        // GridsHolder.
        GameObject GridObj = Make("Grid", Make("GridPrefab", null, false));
        foreach (GameObject Cell in new[] { OriginGrid, GridObj })
        {
            Cell.AddComponent<GridScript>();
            Cell.AddComponent<SpriteRenderer>();
        }
        return new[] { GridsHolder, GridObj, OriginGrid };
    }

    static void BuildBuildingScene()
    {
        Camera View = MakeCamera();
        View.orthographicSize = 6;
        View.transform.position = new Vector3(0, 3, -100);
        GameObject Canvas = Make("MainCanvas");

        GameObject BaseObj = Make("Base");
        BaseBuildingScript Building = BaseObj.AddComponent<BaseBuildingScript>();
        // No bullet in the editor, so turrets built in this scene get a null Bullet.
        GameObject[] Grid = MakeGrid(BaseObj, null);
        Building.GridsHolder = Grid[0];
        Building.GridObj = Grid[1];
        Building.OriginGrid = Grid[2];
        Building.EachGridDistance = 1;
        Building.MaxTouchDist = 0.8f;
        Building.XBoundLimits = new Vector2(-10, 10);
        Building.YBoundLimits = new Vector2(0, 8);
        Building.StructurePointAnimationObj = Make("StructurePointAnimationObj", Canvas);
        Building.StructurePointAnimationObj.AddComponent<Animator>();
        Building.BuildingGuideLine = Make("BuildingGuideLine").transform;
        // Starts far outside the -10..10 by 0..8 building bounds.
        Building.BuildingGuideLine.position = new Vector2(2000, 2000);
        Building.DebugOutputText = MakeText("DebugOutputText", Canvas);

        SaveLoadScript SaveLoad = Make("SaveLoad").AddComponent<SaveLoadScript>();
        SaveLoad.BuildingScript = Building;

        InputScript Input = Make("Input").AddComponent<InputScript>();
        Input.BuildingScript = Building;
        Input.StructureDisplay = MakeText("StructureDisplay", Canvas);
        Input.CameraXLimit = new Vector2(-10, 10);
        Input.CameraYLimit = new Vector2(-2, 8);
        Input.CameraSizeLimit = new Vector2(3, 12);
        Input.PanSensitivity = 0.4f;
        Input.ZoomSensitivity = 1;

        BlockSelectionScript Selection = Make("BlockSelection").AddComponent<BlockSelectionScript>();
        Selection.SpawnHolder = Make("SpawnHolder", Selection.gameObject).transform;
        Selection.SpawnHolder.position = new Vector2(0, -5);
        Selection.SpawnHolder.localScale = new Vector3(0.5f, 0.5f, 1);
        Selection.SelectionUI = Make("SelectionUI", Selection.gameObject).transform;

        ShowInfoScript Info = Make("ShowInfo").AddComponent<ShowInfoScript>();
        GameObject InfoPanel = Make("InfoPanel", Canvas);
        Info.ShowText = MakeText("InfoText", InfoPanel);
        Info.Descriptions = new string[BlockNames.Length];
        Info.Images = new GameObject[BlockNames.Length];

        BuildUIScript Drawers = Make("BuildUI").AddComponent<BuildUIScript>();
        GameObject DrawerPanel = Make("DrawerPanel", Canvas);
        Drawers.Holders = new GameObject[3];
        for (int i = 0; i < Drawers.Holders.Length; i++)
        {
            // A for loop has one variable for all passes, so each closure needs its own copy;
            // capturing i would open drawer 3, past the end of Holders.
            int Drawer = i;
            Drawers.Holders[i] = Make("Drawer" + i, DrawerPanel);
            MakeButton("Open" + i, Canvas, () => Drawers.Open(Drawer));
            MakeButton("Add" + i, Canvas, () => Drawers.Add(Drawer));
        }
        MakeButton("CloseAll", Canvas, Drawers.CloseAll);
        Drawers.HideButton = MakeButton("HideButton", Canvas, () => DrawerPanel.SetActive(false));
        Drawers.ShowButton = MakeButton("ShowButton", Canvas, () => DrawerPanel.SetActive(true));
        MakeButton("HideDrawer", Canvas, Drawers.HideDrawer);
        MakeButton("ShowDrawer", Canvas, Drawers.ShowDrawer);

        // One button a block, seven a drawer: walls in drawer 0, the ammo system in 1, weapons in 2.
        // The core has none: every save holds it from the start, and it can't be deleted.
        BlockLockScript Locks = Make("BlockLock").AddComponent<BlockLockScript>();
        // Button i goes in drawer i / 7: indices 0 to 6 hold 0, 1, 2, 14, 19, 29, 30, then 7 to 13
        // hold the ammo pieces, then 15, 20 and 24 to 28; a 22nd ID would need a fourth drawer.
        int[] IDs = { 0, 1, 2, 14, 19, 29, 30, 7, 8, 9, 10, 11, 12, 13, 15, 20, 24, 25, 26, 27, 28 };
        Locks.Buttons = new Button[IDs.Length];
        Locks.BlockIDs = IDs;
        for (int i = 0; i < IDs.Length; i++)
        {
            int ID = IDs[i];
            GameObject Drawer = Drawers.Holders[i / 7];
            Button Press = MakeButton("Block" + ID, Drawer, () =>
            {
                Selection.SelectBlock(ID);
                Selection.SelectionUIAnimation(ID * 60);
                Info.ShowInfo(ID);
            });
            // Buttons sit at x = ID * 60 inside their drawer, e.g. 900 for the cannon, and the
            // selection animation is given the same value.
            Press.transform.localPosition = new Vector3(ID * 60, 0, 0);
            Press.gameObject.AddComponent<CanvasGroup>();
            Locks.Buttons[i] = Press;
            // Info arrays are indexed by block ID, so IDs not in the list stay null.
            Info.Descriptions[ID] = BlockNames[ID];
            Info.Images[ID] = Make("Image" + ID, InfoPanel, false);
        }
        MakeButton("ShowInfo", Canvas, Info.ShowInfo);
        MakeButton("NextVariation", Canvas, Selection.NextVariation);
        MakeButton("PreviousVariation", Canvas, Selection.PreviousVariation);
        MakeButton("SaveBlock", Canvas, Selection.SaveBlock);
        MakeButton("RetrieveBlock", Canvas, Selection.RetrieveBlock);
        MakeButton("PanToggle", Canvas, Input.PanToggle);
        // Saves first, then returns to the menu through a coroutine run on the input script.
        MakeButton("Save", Canvas, () =>
        {
            SaveLoad.Save();
            Input.StartCoroutine(Input.BackToMainMenu());
        });

        MakeAudio();
        // Tutorial 1, without pausing time.
        MakeTutorial(1, false, Canvas);
    }
}
