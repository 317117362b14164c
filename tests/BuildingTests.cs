/*
 * Drives the base-building scene and checks the grid, structure points, placement rules,
 * connection checks, the selection panels, pan and zoom limits, touch input and saving. The static
 * properties look their objects up on each use instead of keeping them, so they follow whatever
 * scene is loaded at the time. Cell turns grid coordinates into an index with
 * ReturnIDFromCoordinate. At reads that cell by the name of its first child, or null when the cell
 * is empty, and most assertions see the grid through it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests
{
    static BaseBuildingScript Base => Object.FindObjectOfType<BaseBuildingScript>();
    static InputScript Input => Object.FindObjectOfType<InputScript>();
    static BlockSelectionScript Selection => Object.FindObjectOfType<BlockSelectionScript>();
    static GameObject Cell(int X, int Y) => Base.Grids[Base.ReturnIDFromCoordinate(new Vector2(X, Y))];
    static string At(int X, int Y) => Cell(X, Y).transform.childCount > 0 ? Cell(X, Y).transform.GetChild(0).name : null;

    static void Open(string Prefs = "", bool Mobile = false)
    {
        Host.Menu(Prefs, Mobile);
        Host.Do("click EditMode", "click Base0");
    }

    [Fact]
    public void GridIsLaidOutAndTheSlotLoaded()
    {
        Open();
        // 21 columns by 9 rows; the next line shows that a cell sits at its own grid coordinate in
        // world space.
        Assert.Equal(21 * 9, Base.Grids.Length);
        Assert.Equal(new Vector3(-10, 8, 0), Cell(-10, 8).transform.position);
        Assert.Equal(("AmmoSource(Clone)", "TurretFedRight(Clone)", "Core(Clone)"), (At(-3, 2), At(-8, 5), At(0, 0)));
        // The 350 limit matches the SP that a first start stores in PlayerPrefs.
        Assert.Equal("316/350", Host.Text("StructureDisplay"));
        Assert.True(Base.CheckConnection() && Base.CheckAmmoConnection());
        Object.FindObjectOfType<SaveLoadScript>().Load();
        Assert.Equal(98, GameObject.FindGameObjectsWithTag("Player").Length);
    }

    [Fact]
    public void PlacingFollowsThePointerAndTheRules()
    {
        Open();
        // The point (0.2, 5.1) goes through the camera into screen coordinates. The guide snaps to
        // cell (0, 5), and the ghost wall, not yet parented to a cell, is drawn at half alpha.
        UnityEngine.Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0.2f, 5.1f, 0));
        UnityEngine.Input.MouseHeld = true;
        EngineHost.Step();
        Assert.Equal(new Vector3(0, 5, 0), Host.Obj("BuildingGuideLine").transform.position);
        Assert.Equal(0.5f, EngineHost.SceneObjects.Single(o => o.name == "Wall(Clone)" && o.transform.parent == null).GetComponent<SpriteRenderer>().color.a);
        UnityEngine.Input.MouseHeld = false;
        Host.Do("tap 0 5");
        // The total goes from 316 to 318, so a wall costs 2 points.
        Assert.Equal(("Wall(Clone)", "318/350"), (At(0, 5), Host.Text("StructureDisplay")));

        Selection.SelectBlock(6);
        Host.Do("tap 30 30", "tap 10 0", "click Block1", "tap 0 1");
        Assert.Equal((null, "Core(Clone)"), (At(10, 0), At(-1, 0) ?? At(0, 0)));
        Assert.Equal(Vector3.zero, Host.Obj("Core(Clone)").transform.position);
        Host.Do("click Block19", "tap 0 4");
        Assert.Equal("Platform(Clone)", At(0, 4));
        Selection.SelectBlock(2);
        // Type 2 is missing from the unlocked list that a first start writes.
        Assert.Contains("Not Unlocked", Host.Do("tap 0 5"));
        Host.Do("click Block24", "tap 0 6");
        // One type 24 block took the total from 318 to 337, so it costs 19; a second one would
        // make 356, which is over the 350 limit.
        Assert.Contains("Exceed", Host.Do("tap 0 7"));
        Assert.Equal(("337/350", null), (Host.Text("StructureDisplay"), At(0, 7)));
        Assert.Equal("StructurePointExceedAnimation", Host.Get<Animator>("StructurePointAnimationObj").State);
        // A refused placement keeps the wall under it; a turret over a turret gives its points back.
        Assert.Contains("Exceed", Host.Do("click Block24", "tap 0 5"));
        // Over the wall, the turret would make 337 - 2 + 19 = 354, so it is refused.
        Assert.Equal(("Wall(Clone)", "337/350"), (At(0, 5), Host.Text("StructureDisplay")));
        // Type 25 over the type 24 turret leaves 337 - 19 + 19 = 337, so it costs the same 19.
        Assert.DoesNotContain("Exceed", Host.Do("click Block25", "tap 0 6"));
        Assert.Equal(("Turret", "337/350"), (At(0, 6).Substring(0, 6), Host.Text("StructureDisplay")));

        Host.Do("click Block0", "tap 0 6", "tap -7 0");
        // Removing the turret at (0, 6) gives 337 - 19 = 318, and the drop to 315 shows the block
        // at (-7, 0) was worth 3.
        Assert.Equal((null, null, "315/350"), (At(0, 6), At(-7, 0), Host.Text("StructureDisplay")));
    }

    [Fact]
    public void ChecksFlagUnconnectedAndUnfedBlocksAndAutoConnectTurnsPipes()
    {
        Open();
        Host.Do("tap 0 8");
        Assert.False(Base.CheckConnection());
        // The unconnected block at (0, 8) is tinted red; only the green channel is checked.
        Assert.Equal(Color.red.g, Cell(0, 8).transform.GetChild(0).GetComponent<SpriteRenderer>().color.g);
        Host.Do("click Block0", "tap 0 8", "click Block9", "tap -3 1");
        // The type 9 just placed has been replaced with a corner piece.
        Assert.Equal("CornerUpLeft(Clone)", At(-3, 1));
        Assert.True(Base.CheckAmmoConnection());
        Host.Do("click Block8", "tap -8 3", "key m");
        Assert.Equal(Color.yellow.b, Cell(-8, 3).transform.GetChild(0).GetComponent<SpriteRenderer>().color.b);
        Host.Do("wait 1", "key c");
        Assert.Equal(Color.white, Cell(-8, 3).transform.GetChild(0).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void SelectionStepsThroughVariationsAndPanels()
    {
        Open();
        Host.Do("click Block12", "wait 1", "click NextVariation");
        // NextVariation takes type 12 to 13 here, and then on to 8.
        Assert.Equal(13, Input.ChosenType);
        Host.Do("click NextVariation");
        Assert.Equal(8, Input.ChosenType);
        Assert.Equal(new Vector3(4, 4, 1), Host.Obj("SpawnHolder").transform.GetChild(0).localScale);
        Assert.Null(Host.Obj("SpawnHolder").transform.GetChild(0).GetComponent<AmmoSystem>());
        Host.Do("click PreviousVariation", "click SaveBlock", "click Block24", "wait 1", "click PreviousVariation");
        Assert.Equal(28, Input.ChosenType);
        Host.Do("click RetrieveBlock", "click Block1", "click NextVariation");
        Assert.Equal(1, Input.ChosenType);
        Host.Do("wait 1");
        Assert.InRange(Host.Obj("SelectionUI").transform.localPosition.x, 55, 65);
        Host.Do("click Block8", "click ShowInfo");
        Assert.Equal("PipeHorizontal", Host.Text("InfoText"));
        Assert.True(Host.Shown("Image8") && !Host.Shown("Image1"));
        // Types 14 to 18 and 20 to 23 are missing from the unlocked list, so Block15 cannot be
        // pressed and Block20 is dimmed to a quarter alpha.
        Assert.False(Host.Pressable("Block15"));
        Assert.Equal(0.25f, Host.Get<CanvasGroup>("Block20").alpha);

        Host.Do("click Open1", "click Add2");
        Assert.True(!Host.Shown("Drawer0") && Host.Shown("Drawer1") && Host.Shown("Drawer2") && !Host.Shown("Block14") && !Host.Shown("Block29"));
        Host.Do("click HideDrawer");
        Assert.False(Host.Shown("Block1"));
        Host.Do("click ShowDrawer", "click CloseAll");
        Assert.True(Host.Shown("DrawerPanel") && !Host.Shown("Drawer1"));
    }

    [Fact]
    public void PanAndZoomStayInsideTheLimits()
    {
        Open();
        Host.Do("click PanToggle", "drag 0 3 -2 3");
        Assert.InRange(Camera.main.transform.position.x, 1, 3);
        Host.Do("drag 0 3 -100 3", "scroll 100");
        // The long drag stops the camera at x 10, the grid's last column, and scrolling stops the
        // zoom at size 3.
        Assert.Equal((10f, 3f), (Camera.main.transform.position.x, Camera.main.orthographicSize));
        Host.Do("click PanToggle", "tap 9 5");
        // With the camera moved, a tap at (9, 5) still lands on that cell.
        Assert.Equal("Wall(Clone)", At(9, 5));
    }

    [Fact]
    public void TouchPlacesAndPinchZooms()
    {
        Host.Menu(Mobile: true);
        Host.Do("click EditMode", "click Base1", "tap 0 3", "pinch 100");
        Assert.Equal("Wall(Clone)", At(0, 3));
        Assert.InRange(Camera.main.orthographicSize, 3, 5.9f);
        // A fed pipe keeps its turn; AutoConnect turns an unfed one, as with the mouse.
        Host.Do("click Block7", "tap 3 0", "click Block8", "tap 4 0");
        // Next to the type 7 at (3, 0), the pipe stays horizontal and the chosen type stays 8.
        Assert.Equal(("PipeHorizontal(Clone)", 8), (At(4, 0), Input.ChosenType));
        Host.Do("click Block8", "tap 3 1");
        Assert.Equal("PipeVertical(Clone)", At(3, 1));
    }

    [Fact]
    public void SaveWritesTheSlotAndItsPictureThenOpensTheMenu()
    {
        Open();
        Host.Do("tap 0 5", "click Block0", "tap -7 6", "click Block1");
        Host.Get<Button>("Save").onClick.Invoke();
        Assert.Equal(0, Input.ChosenType);
        Assert.False(Host.Shown("StructureDisplay"));
        Host.Do("wait 0");
        string[] Lines = File.ReadAllLines(Host.Data + "/0.Save");
        // Lines read as X;Y,Type: the new wall shows as 0;5,1, and the removed wall at (-7, 6) is
        // gone.
        Assert.Equal(97, Lines.Length);
        Assert.Contains("0;5,1", Lines);
        Assert.DoesNotContain("-7;6,1", Lines);
        // The slot picture is taken at screen size, and 1440 is the default Screen.width.
        Assert.Equal(("MenuScene", 1440), (EngineHost.SceneName, Host.Get<Image>("Base0").sprite.texture.width));

        Host.Do("click EditMode", "click Base0");
        // The total is 316 again, so the removed block at (-7, 6) gave back the 2 points the new
        // wall took.
        Assert.Equal(("Wall(Clone)", null, "316/350"), (At(0, 5), At(-7, 6), Host.Text("StructureDisplay")));
    }
}
