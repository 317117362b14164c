/*
 * Builds the play grid, loads the saved base onto it and runs that base during a match. Start lays
 * out cells around OriginGrid and collects them into Grids. It then calls LoadBase to place blocks
 * from the save file, marks turrets as in game, requires exactly one core, and runs the structural
 * and ammo checks. TurretsAiming and TurretsShoot steer and fire every turret. Setting GotHit
 * makes Update rerun both checks at the end of the frame. CheckConnection kills blocks cut off
 * from row y = 0 and starts EndGame once the core's health is gone. Energy is a timer restarted by
 * ResetEnergy and shown on EnergySlider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PlayerBaseScript : MonoBehaviour {

    /// <summary>
    /// Parent of every grid cell. Grids is filled from all of its children in Start, so any child
    /// placed here counts as a cell.
    /// </summary>
    public GameObject GridsHolder;
    public GameObject GridObj;
    public GameObject OriginGrid;

    /// <summary>
    /// World distance between neighbouring cells. The cell at coordinate (i, j) sits i and j
    /// multiples of this away from OriginGrid.
    /// </summary>
    public float EachGridDistance;

    /// <summary>
    /// Every cell under GridsHolder, in child order. Indexes from ReturnIDFromCoordinate point into
    /// this array.
    /// </summary>
    public GameObject[] Grids;

    /// <summary>
    /// Block prefabs indexed by the type number stored in each save line. Start replaces this with
    /// BlockTypesScript's list.
    /// </summary>
    public GameObject[] Blocks;

    /// <summary>
    /// Inclusive coordinate range for each axis: x holds the lowest coordinate (zero or below) and
    /// y holds the highest (zero or above).
    /// </summary>
    public Vector2 XBoundLimits;
    public Vector2 YBoundLimits;

    /// <summary>
    /// Empty until LoadBase fills it with every object carrying a WeaponTurretScript.
    /// </summary>
    internal GameObject[] WeaponBlocks = new GameObject[0];
    internal GameObject Core;
    /// <summary>
    /// True until the first CheckConnection ends. During that first check, an unconnected block
    /// sends the player back to the menu with error 4 as well as dying.
    /// </summary>
    private bool FirstStart = true;

    /// <summary>
    /// Seconds a full energy charge lasts after the last ResetEnergy.
    /// </summary>
    public float EnergyTime;
    public Slider EnergySlider;
    private float LastEnergyTime;

    internal int CurWeaponGroup;


    /// <summary>
    /// Setting this asks for a recheck of connections and ammo. Update clears it and starts
    /// TotalCheck.
    /// </summary>
    internal bool GotHit;

    public GameObject LostAnimationObj;
    public GameObject[] LostText;

    public GameObject RetryUI;

    // Use this for initialization
    private void Start() {
        //First-half of X
        if (XBoundLimits.x < 0) {
            // With XBoundLimits.x = -3, the bound is (-3 - 1) * -1 = 4, so i runs from 1 to 3 and
            // makes cells at x = -1, -2 and -3 on row 0.
            for (int i = 1; i < ((XBoundLimits.x - 1) * -1); i++) {
                Vector3 GridsPosition = OriginGrid.transform.position;
                GridsPosition.x = GridsPosition.x - EachGridDistance * i;

                GameObject ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2((i) * -1, 0);
            }
        }
        //Second-half of X
        if (XBoundLimits.y > 0) {
            // With XBoundLimits.y = 2, i runs from 1 to 2 and makes cells at x = 1 and 2. Position
            // x = 0 is OriginGrid's own spot.
            for (int i = 1; i < (XBoundLimits.y + 1); i++) {
                Vector3 GridsPosition = OriginGrid.transform.position;
                GridsPosition.x = GridsPosition.x + EachGridDistance * i;

                GameObject ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2((i), 0);
            }
        }

        //First-half of Y
        if (YBoundLimits.x < 0) {
            // Each negative row j gets its centre cell (0, -j) plus the same left and right
            // columns as row 0. Together the four blocks of loops fill the whole rectangle except
            // (0, 0).
            for (int j = 1; j < ((YBoundLimits.x - 1) * -1); j++) {
                Vector3 GridsPosition = OriginGrid.transform.position;
                GridsPosition.y = GridsPosition.y - EachGridDistance * j;

                GameObject ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2(0, (j) * -1);

                if (XBoundLimits.x < 0) {
                    for (int i = 1; i < ((XBoundLimits.x - 1) * -1); i++) {
                        GridsPosition = OriginGrid.transform.position;
                        GridsPosition.x = GridsPosition.x - EachGridDistance * i;
                        GridsPosition.y = GridsPosition.y - EachGridDistance * j;
                        ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                        ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2((i) * -1, (j) * -1);
                    }
                }

                if (XBoundLimits.y > 0) {
                    for (int i = 1; i < (XBoundLimits.y + 1); i++) {
                        GridsPosition = OriginGrid.transform.position;
                        GridsPosition.x = GridsPosition.x + EachGridDistance * i;
                        GridsPosition.y = GridsPosition.y - EachGridDistance * j;
                        ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                        ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2((i), (j) * -1);
                    }
                }
            }
        }

        //Second-half of Y
        if (YBoundLimits.y > 0) {
            // Positive rows mirror the negative ones, covering y = 1 up to YBoundLimits.y.
            for (int j = 1; j < (YBoundLimits.y + 1); j++) {
                Vector3 GridsPosition = OriginGrid.transform.position;
                GridsPosition.y = GridsPosition.y + EachGridDistance * j;

                GameObject ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2(0, (j));

                if (XBoundLimits.x < 0) {
                    for (int i = 1; i < ((XBoundLimits.x - 1) * -1); i++) {
                        GridsPosition = OriginGrid.transform.position;
                        GridsPosition.x = GridsPosition.x - EachGridDistance * i;
                        GridsPosition.y = GridsPosition.y + EachGridDistance * j;
                        ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                        ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2((i) * -1, (j));
                    }
                }

                if (XBoundLimits.y > 0) {
                    for (int i = 1; i < (XBoundLimits.y + 1); i++) {
                        GridsPosition = OriginGrid.transform.position;
                        GridsPosition.x = GridsPosition.x + EachGridDistance * i;
                        GridsPosition.y = GridsPosition.y + EachGridDistance * j;
                        ThisGrid = Instantiate(GridObj, GridsPosition, OriginGrid.transform.rotation, GridsHolder.transform);
                        ThisGrid.GetComponent<GridScript>().Cordinates = new Vector2((i), (j));
                    }
                }
            }
        }

        // Collected only after all cells exist. Lookups go by coordinate, so nothing relies on
        // this order.
        Grids = new GameObject[GridsHolder.transform.childCount];
        for (int i = 0; i < Grids.Length; i++) {
            Grids[i] = GridsHolder.transform.GetChild(i).gameObject;
        }

        // Must be set before LoadBase, which indexes Blocks by the type numbers read from the
        // save.
        Blocks = FindObjectOfType<BlockTypesScript>().BlockTypes;


        LoadBase();

        // Turrets start tracking targets in their own Update only once InGame is set here.
        foreach (GameObject TempObj in WeaponBlocks) {
            TempObj.GetComponent<WeaponTurretScript>().InGame = true;
        }

        int CoreCheck = 0;
        BlockInfoScript[] BlockInfoObjs = FindObjectsOfType<BlockInfoScript>();

        for (int i = 0; i < BlockInfoObjs.Length; i++) {
            // Instantiate appends "(Clone)" to the prefab name, so this counts placed copies of
            // the Blocks[6] prefab.
            if (BlockInfoObjs[i].transform.name == Blocks[6].name + "(Clone)") {
                Core = BlockInfoObjs[i].gameObject;
                CoreCheck += 1;
            }
        }
        // A base needs exactly one core; the checks below read Core directly, so they are skipped.
        if (CoreCheck != 1) {
            PlayerPrefs.SetInt("ErrorMsg", 1);
            SceneManager.LoadScene("MenuScene");
            return;
        }

        // Runs while FirstStart is still true, so a base with floating blocks is rejected here
        // rather than just losing them.
        CheckConnection();
        CheckAmmoConnection();

        // Starts the energy timer with a full charge.
        LastEnergyTime = Time.time;

    }

    /// <summary>
    /// Reads the save file named by the CurBase preference, one block per line as "x;y,type", and
    /// places each block on the cell at that coordinate. For example, "-1;2,3" puts a copy of
    /// Blocks[3] on cell (-1, 2).
    /// </summary>
    void LoadBase() {
        Debug.Log("Load called");
        string Line = string.Empty;

        using StreamReader reader = new StreamReader(Application.persistentDataPath + "/" + PlayerPrefs.GetInt("CurBase").ToString() + ".Save");
        int TotalStructurePoints = 0;
        // Reading stops at the end of the file, when ReadLine returns null.
        while (Line != null) {
            Line = reader.ReadLine();
            if (Line != null) {
                string[] StringDatas = Line.Split(',');

                Vector2 Coordinate = new Vector2(0, 0);
                Coordinate.x = Convert.ToInt32(StringDatas[0].Split(';')[0]);
                Coordinate.y = Convert.ToInt32(StringDatas[0].Split(';')[1]);
                int Id = ReturnIDFromCoordinate(Coordinate);

                // A locked block type sets error 2 and requests the menu scene.
                if (!gameObject.GetComponent<ProgressionScript>().CheckBlockUnlocked(Convert.ToInt32(StringDatas[1]))) {
                    Debug.Log("Invalid Error: Locked blocks");
                    PlayerPrefs.SetInt("ErrorMsg", 2);
                    SceneManager.LoadScene("MenuScene");
                }
                // TotalStructurePoints sums the points of the blocks loaded before this one.
                if (gameObject.GetComponent<ProgressionScript>().CheckExceedStructurePoints((Blocks[Convert.ToInt32(StringDatas[1])].GetComponent<BlockInfoScript>().StructurePoint) + TotalStructurePoints)) {
                    Debug.Log("Invalid Error: Exceed structure points");
                    PlayerPrefs.SetInt("ErrorMsg", 3);
                    SceneManager.LoadScene("MenuScene");
                }
                // Added after the check, so blocks worth 3, 4 and 5 are tested against the limit
                // as 3, 7 and 12.
                TotalStructurePoints += Blocks[Convert.ToInt32(StringDatas[1])].GetComponent<BlockInfoScript>().StructurePoint;


                // Each block becomes a child of its cell. CheckConnection later finds blocks as
                // each cell's first child.
                GameObject BlockLoaded = Instantiate(Blocks[Convert.ToInt32(StringDatas[1])], Grids[Id].transform.position, Quaternion.identity, Grids[Id].transform);
                // Dividing by the cell's scale cancels it out: a prefab of scale 1 on a cell of
                // scale 0.5 gets local scale 2.
                BlockLoaded.transform.localScale = new Vector3(Blocks[Convert.ToInt32(StringDatas[1])].transform.localScale.x / Grids[Id].transform.localScale.x, Blocks[Convert.ToInt32(StringDatas[1])].transform.localScale.y / Grids[Id].transform.localScale.y, 1); //Fit it to scale
            } else {
                break;
            }
        }

        // Gathers every active WeaponTurretScript in the scene, now that all blocks are placed.
        WeaponTurretScript[] TempWeaponBlocks = FindObjectsOfType<WeaponTurretScript>();
        WeaponBlocks = new GameObject[TempWeaponBlocks.Length];
        for (int i = 0; i < TempWeaponBlocks.Length; i++) {
            WeaponBlocks[i] = TempWeaponBlocks[i].gameObject;
        }

    }

    // Update is called once per frame
    private void Update() {
        // The flag is cleared at once, so several hits before this Update start only one
        // TotalCheck.
        if (GotHit) {
            GotHit = false;
            StartCoroutine(TotalCheck());
        }

        if (EnergySlider != null) {
            // Fraction of charge left. With EnergyTime 10 and 7 seconds since the last reset, this
            // is 0.3 and the bar turns yellow. From 10 seconds on, it is clamped to 0 and turns
            // red.
            float TempEnergySlider = 1 - ((Time.time - LastEnergyTime) / EnergyTime);
            if (TempEnergySlider < 0) {
                TempEnergySlider = 0;
            }

            if (TempEnergySlider < 0.25f) {
                EnergySlider.image.color = Color.red;
            } else if (TempEnergySlider < 0.5f) {
                EnergySlider.image.color = Color.yellow;
            } else {
                EnergySlider.image.color = Color.green;
            }

            EnergySlider.value = TempEnergySlider;
        }
    }

    /// <summary>
    /// Delays both checks to the end of the current frame, after this frame's updates have run.
    /// </summary>
    IEnumerator TotalCheck() {
        yield return new WaitForEndOfFrame();
        CheckConnection();
        CheckAmmoConnection();
    }

    public void ResetEnergy() {
        LastEnergyTime = Time.time;
    }

    /// <summary>
    /// Finds which placed blocks link, through mutual connections, to a block on row y = 0. It
    /// kills active blocks that do not link, then clears the flags for the next call.
    /// </summary>
    public void CheckConnection() {
        // Grows by one slot for each occupied cell and holds that cell's first child.
        GameObject[] PlacedBlocks = new GameObject[0];

        for (int i = 0; i < Grids.Length; i++) {
            if (Grids[i].transform.childCount > 0) {
                GameObject[] OldPlacedBlocks = PlacedBlocks;
                PlacedBlocks = new GameObject[OldPlacedBlocks.Length + 1];
                for (int j = 0; j < OldPlacedBlocks.Length; j++) {
                    PlacedBlocks[j] = OldPlacedBlocks[j];
                }
                PlacedBlocks[OldPlacedBlocks.Length] = Grids[i].transform.GetChild(0).gameObject;
            }
        }

        int ConnectedCount = 0;
        // Repeats full passes until one pass marks no new block, so chains of any length are
        // reached whatever the order of PlacedBlocks.
        while (true) {

            int Previous = ConnectedCount;

            for (int i = 0; i < PlacedBlocks.Length; i++) {
                // Every block on row 0 is a root and counts as connected before anything spreads
                // from it.
                if (PlacedBlocks[i].transform.parent.GetComponent<GridScript>().Cordinates.y == 0) {
                    PlacedBlocks[i].GetComponent<BlockInfoScript>().CheckConnected = true;
                }

                if (PlacedBlocks[i].GetComponent<BlockInfoScript>().CheckConnected && PlacedBlocks[i].activeInHierarchy) {
                    for (int j = 0; j < PlacedBlocks[i].GetComponent<BlockInfoScript>().BlockConnections.Length; j++) {

                        // BlockConnections are offsets from the block's own cell to the cells it
                        // can link to.
                        Vector2 Cordinate = PlacedBlocks[i].transform.parent.gameObject.GetComponent<GridScript>().Cordinates + PlacedBlocks[i].GetComponent<BlockInfoScript>().BlockConnections[j];
                        if (!IsBlockOutOfBound(Cordinate)) {
                            int TargetID = ReturnIDFromCoordinate(Cordinate);
                            // Only neighbours not yet connected are tested, so each block adds to
                            // ConnectedCount at most once per call.
                            if (Grids[TargetID].transform.childCount > 0 && !Grids[TargetID].transform.GetChild(0).GetComponent<BlockInfoScript>().CheckConnected) {
                                BlockInfoScript ChildInComing = Grids[TargetID].transform.GetChild(0).GetComponent<BlockInfoScript>();

                                // The link counts only if the neighbour also reaches back onto a
                                // cell this block covers, meaning its cell plus any
                                // BlockCordinates offset. Example: block A sits at (0,0), covers
                                // offset (0,0) and has connection (0,1), and the neighbour at
                                // (0,1) has connection (0,-1). Then (0,1) + (0,-1) = (0,0)
                                // matches, so the neighbour connects.
                                for (int a = 0; a < ChildInComing.BlockConnections.Length; a++) {
                                    Vector2 InvestigationCordinate = Grids[TargetID].transform.gameObject.GetComponent<GridScript>().Cordinates + ChildInComing.BlockConnections[a];
                                    for (int b = 0; b < PlacedBlocks[i].GetComponent<BlockInfoScript>().BlockCordinates.Length; b++) {
                                        if (InvestigationCordinate == PlacedBlocks[i].transform.parent.gameObject.GetComponent<GridScript>().Cordinates + PlacedBlocks[i].GetComponent<BlockInfoScript>().BlockCordinates[b]) {
                                            Grids[TargetID].transform.GetChild(0).GetComponent<BlockInfoScript>().CheckConnected = true;
                                            ConnectedCount++;
                                            // Setting a to the end also leaves the outer loop once
                                            // a match is found.
                                            a = ChildInComing.BlockConnections.Length;
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // A pass that marked no new block means the connected set is complete.
            if (Previous == ConnectedCount) {
                break;
            }
        }

        // Only active blocks that stayed unconnected die. All other blocks have their flag cleared
        // so the next call starts fresh.
        for (int i = 0; i < PlacedBlocks.Length; i++) {
            if (!PlacedBlocks[i].GetComponent<BlockInfoScript>().CheckConnected && PlacedBlocks[i].activeInHierarchy) {
                PlacedBlocks[i].GetComponent<BlockInfoScript>().DeadBlock();

                if (FirstStart) {
                    Debug.Log("Loading Building Scene: Blocks not connected");
                    PlayerPrefs.SetInt("ErrorMsg", 4);
                    SceneManager.LoadScene("MenuScene");
                }

            } else {
                PlacedBlocks[i].GetComponent<BlockInfoScript>().CheckConnected = false;
            }
        }

        FirstStart = false;


        //End Game, started once: EndGame shows LostAnimationObj at once
        if (Core.GetComponent<BlockInfoScript>().BlockHealth <= 0 && !LostAnimationObj.activeSelf) {
            StartCoroutine(EndGame());
        }
    }

    /// <summary>
    /// Spreads ammo supply outward from every active AmmoSource block through AmmoConnections. It
    /// then tells each turret with an ammo system whether it is supplied.
    /// </summary>
    public void CheckAmmoConnection() {
        AmmoSystem[] TempAmmoSystems = FindObjectsOfType<AmmoSystem>();
        GameObject[] AmmoBlocks = new GameObject[TempAmmoSystems.Length];
        for (int i = 0; i < TempAmmoSystems.Length; i++) {
            AmmoBlocks[i] = TempAmmoSystems[i].gameObject;
        }


        int ReachedNumbers = 0;
        while (true) {
            int Previous = ReachedNumbers;

            for (int i = 0; i < AmmoBlocks.Length; i++) {
                if (AmmoBlocks[i].activeInHierarchy) {
                    // Sources are the roots of the spread.
                    if (AmmoBlocks[i].GetComponent<AmmoSystem>().AmmoSource) {
                        AmmoBlocks[i].GetComponent<AmmoSystem>().Reached = true;
                    }
                    if (AmmoBlocks[i].GetComponent<AmmoSystem>().Reached) {
                        for (int j = 0; j < AmmoBlocks[i].GetComponent<AmmoSystem>().AmmoConnections.Length; j++) {
                            // Index of the cell that this connection offset points at.
                            int TargetID = ReturnIDFromCoordinate(AmmoBlocks[i].transform.parent.GetComponent<GridScript>().Cordinates + AmmoBlocks[i].GetComponent<AmmoSystem>().AmmoConnections[j]);

                            GameObject Grid = Grids[TargetID];
                            if (Grid.transform.childCount > 0 && Grid.transform.GetChild(0).GetComponent<AmmoSystem>() != null) {

                                for (int k = 0; k < Grid.transform.GetChild(0).GetComponent<AmmoSystem>().AmmoConnections.Length; k++) {
                                    // Unlike the structural check, the neighbour must point back
                                    // at this block's own cell. For example, a block at (1,0) with
                                    // connection (1,0) reaches (2,0) only if that block has
                                    // connection (-1,0).
                                    if (Grid.GetComponent<GridScript>().Cordinates + Grid.transform.GetChild(0).GetComponent<AmmoSystem>().AmmoConnections[k] == AmmoBlocks[i].transform.parent.GetComponent<GridScript>().Cordinates && !Grid.transform.GetChild(0).GetComponent<AmmoSystem>().Reached) {
                                        Grid.transform.GetChild(0).GetComponent<AmmoSystem>().Reached = true;
                                        ReachedNumbers++;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Stops once a pass reaches no new ammo block.
            if (Previous == ReachedNumbers) {
                break;
            }
        }

        // Unreached blocks already hold false, so only reached ones need their flag cleared for
        // the next call.
        for (int i = 0; i < AmmoBlocks.Length; i++) {
            if (!AmmoBlocks[i].GetComponent<AmmoSystem>().Reached) {
                if (AmmoBlocks[i].GetComponent<WeaponTurretScript>() != null) {
                    AmmoBlocks[i].GetComponent<WeaponTurretScript>().HasAmmoSupply = false;
                }
            } else {
                if (AmmoBlocks[i].GetComponent<WeaponTurretScript>() != null) {
                    AmmoBlocks[i].GetComponent<WeaponTurretScript>().HasAmmoSupply = true;
                }
                AmmoBlocks[i].GetComponent<AmmoSystem>().Reached = false;
            }
        }

    }


    /// <summary>
    /// Bounds are inclusive at both ends. With XBoundLimits (-3, 2), x = -3 and x = 2 are inside
    /// and x = 3 is outside.
    /// </summary>
    bool IsBlockOutOfBound(Vector2 Coordinate) {

        if (Coordinate.y < YBoundLimits.x || Coordinate.y > YBoundLimits.y || Coordinate.x < XBoundLimits.x || Coordinate.x > XBoundLimits.y) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear search of all cells by coordinate. When no cell matches, it logs a message and
    /// returns 0, the first cell in Grids.
    /// </summary>
    public int ReturnIDFromCoordinate(Vector2 Coordinate) {
        for (int i = 0; i < Grids.Length; i++) {
            if (Grids[i].GetComponent<GridScript>().Cordinates == Coordinate) {
                return i;
            }
        }

        Debug.Log("Coordinate not found");
        return 0;
    }



    /// <summary>
    /// Aiming stops once the core's health is 0 or less. Destroyed turrets compare equal to null in
    /// Unity and are skipped.
    /// </summary>
    public void TurretsAiming(Vector2 AimPos) {
        if (Core.GetComponent<BlockInfoScript>().BlockHealth > 0) {
            foreach (GameObject TempObject in WeaponBlocks) {
                if (TempObject != null) {
                    TempObject.GetComponent<WeaponTurretScript>().TargetPos = AimPos;
                }
            }
        }
    }

    public void TurretsShoot() {
        if (Core.GetComponent<BlockInfoScript>().BlockHealth > 0) {
            foreach (GameObject TempObject in WeaponBlocks) {
                if (TempObject != null && TempObject.activeInHierarchy) {
                    // Energy runs out EnergyTime seconds after the last reset. With a reset at t =
                    // 5 and EnergyTime 10, turrets are marked without energy after t = 15 and
                    // shoot on a longer cooldown.
                    if (LastEnergyTime + EnergyTime < Time.time) {
                        TempObject.GetComponent<WeaponTurretScript>().HasEnergy = false;
                    } else {
                        TempObject.GetComponent<WeaponTurretScript>().HasEnergy = true;
                    }

                    if (TempObject != null) {
                        // Each turret still applies its own cooldown, ammo and line of sight
                        // checks.
                        TempObject.GetComponent<WeaponTurretScript>().Shoot();
                    }

                }
            }
        }
    }

    /// <summary>
    /// Shows one random lost message and the lost animation, then waits 4 seconds of game time. It
    /// then returns to the menu in survival mode, or otherwise shows the retry screen and freezes
    /// time.
    /// </summary>
    public IEnumerator EndGame() {
        Debug.Log("GameEnding : Player died");

        // Random.Range with integers excludes its upper bound, so this picks an index from 0 to
        // LostText.Length - 1.
        int ShowText = Random.Range(0, LostText.Length);
        for (int i = 0; i < LostText.Length; i++) {
            if (i == ShowText) {
                LostText[i].SetActive(true);
            } else {
                LostText[i].SetActive(false);
            }
        }
        LostAnimationObj.SetActive(true);

        yield return new WaitForSeconds(4);

        // The mode is read from the scene's EnemiesWaveScript.
        if (FindObjectOfType<EnemiesWaveScript>().SurvivalMode) {
            ToMenu();
        } else {
            RetryUI.SetActive(true);
            // Time.timeScale carries across scene loads, so ReloadScene and ToMenu set it back to
            // 1 before loading.
            Time.timeScale = 0;
        }
    }

    public void ReloadScene() {
        Time.timeScale = 1;
        SceneManager.LoadScene("GameScene");
    }
    public void ToMenu() {
        Time.timeScale = 1;
        SceneManager.LoadScene("MenuScene");
    }
    public void PauseGame() {
        Time.timeScale = 0;
    }
    public void ResumeGame() {
        Time.timeScale = 1;
    }

}
