/*
 * Builds one prefab for every entry of BlockNames and hands them to a new BlockTypesScript, so a
 * block's ID is its index in that array. MakeBlockTypes leaves ID 0 bare and sends each other ID
 * through MakeBlock, which first sets common base values and then overrides them by ID. The static
 * constructor fills the layer table before any member of Scenes runs, so every layer lookup in the
 * partial class sees it.
 */
using UnityEngine;

/// <summary>
/// The block prefabs that BlockTypesScript lists, shared by BuildingScene and GameScene. Each sits
/// under an inactive holder, so it is not part of the scene.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Position is the block ID everywhere: 6 is Core, 15 Cannon, 20 FlameThrower. The length, 31,
    /// also sizes the building scene's Descriptions and Images arrays.
    /// </summary>
    public static readonly string[] BlockNames =
    {
        "DeleteTool", "Wall", "TriangleWall", "Block3", "Block4", "Block5", "Core", "AmmoSource",
        "PipeHorizontal", "PipeVertical", "CornerUpRight", "CornerDownRight", "CornerDownLeft", "CornerUpLeft",
        "IronGate", "Cannon", "Block16", "Block17", "Block18", "Platform", "FlameThrower", "Block21", "Block22", "Block23",
        "TurretFedBelow", "TurretFedAbove", "TurretFedLeft", "TurretFedSides", "TurretFedRight", "ArmoredWall", "ArmoredTriangleWall"
    };

    static readonly Vector2 Up = new Vector2(0, 1), Down = new Vector2(0, -1), Left = new Vector2(-1, 0), Right = new Vector2(1, 0);
    static readonly Vector2[] AllSides = { Up, Down, Left, Right };

    static Scenes()
    {
        // Names stand by list position, with empty entries for unnamed slots; the first entries
        // follow Unity's built-in layers, so Block, Turret, Core and Enemy take positions 8 to 11.
        LayerMask.Layers = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Block", "Turret", "Core", "Enemy" };
    }

    public static int BlockLayers => LayerMask.GetMask("Block", "Turret", "Core");

    public static BlockTypesScript MakeBlockTypes(GameObject Bullet)
    {
        GameObject Holder = Make("BlockPrefabs", null, false);
        BlockTypesScript Types = Make("BlockTypes").AddComponent<BlockTypesScript>();
        // Each range covers a run of IDs in BlockNames: 8 to 13 are the pipes and corners, and 24
        // to 28 are the turrets fed from one side or two.
        Types.VariationsGroup = new[] { "8->13", "24->28" };
        Types.BlockTypes = new GameObject[BlockNames.Length];
        // ID 0, the delete tool, gets no block components.
        Types.BlockTypes[0] = Make(BlockNames[0], Holder);
        for (int ID = 1; ID < BlockNames.Length; ID++)
        {
            Types.BlockTypes[ID] = MakeBlock(ID, Holder, Bullet);
        }
        return Types;
    }

    static GameObject MakeBlock(int ID, GameObject Holder, GameObject Bullet)
    {
        GameObject Block = Make(BlockNames[ID], Holder);
        Block.tag = "Player";
        Block.layer = LayerMask.NameToLayer("Block");
        BlockInfoScript Info = Block.AddComponent<BlockInfoScript>();
        Info.BlockCordinates = new[] { Vector2.zero };
        Info.BlockConnections = AllSides;
        Info.BlockHealth = 100;
        Info.StructurePoint = 2;
        BoxCollider2D Box = Block.AddComponent<BoxCollider2D>();
        Info.Sprites = new[] { Block.AddComponent<SpriteRenderer>() };

        // The core fills a 3x3 footprint: cell i maps to (i % 3 - 1, i / 3), so i = 0 gives (-1,
        // 0), i = 4 gives (0, 1) and i = 8 gives (1, 2), covering x -1..1 and y 0..2. The box of
        // size 3 with offset (0, 1) covers those cells, and its connections are the cells just
        // left, right and above, none below.
        if (ID == 6)
        {
            Block.layer = LayerMask.NameToLayer("Core");
            Info.Edittable = false;
            Info.BlockHealth = 500;
            Info.StructurePoint = 0;
            Info.BlockCordinates = new Vector2[9];
            for (int i = 0; i < 9; i++)
            {
                Info.BlockCordinates[i] = new Vector2(i % 3 - 1, i / 3);
            }
            // The core links to the cells around it.
            Info.BlockConnections = new[] { new Vector2(-2, 0), new Vector2(-2, 1), new Vector2(-2, 2), new Vector2(2, 0), new Vector2(2, 1), new Vector2(2, 2),
                new Vector2(-1, 3), new Vector2(0, 3), new Vector2(1, 3) };
            Box.size = new Vector2(3, 3);
            Box.offset = new Vector2(0, 1);
        }
        else if (ID == 2 || ID == 30)
        {
            // A slope: nothing rests on its top.
            Info.BlockConnections = new[] { Down, Left, Right };
            Info.BlockHealth = ID == 2 ? 80 : 200;
        }
        else if (ID == 14 || ID == 29)
        {
            Info.BlockHealth = ID == 14 ? 300 : 250;
            Info.StructurePoint = 4;
        }
        else if (ID == 19)
        {
            Info.BlockHealth = 50;
            Info.StructurePoint = 1;
        }
        else if (ID >= 7 && ID <= 13)
        {
            // Feeds is indexed by ID - 7: the source (7) feeds all sides, 8 left and right, 9 up
            // and down, and 10 to 13 the four corners. Only ID 7 is a source, with 80 health and
            // 10 points; pipes get 40 and 2.
            Vector2[][] Feeds = { AllSides, new[] { Left, Right }, new[] { Up, Down }, new[] { Up, Right }, new[] { Down, Right }, new[] { Down, Left }, new[] { Up, Left } };
            AmmoSystem Ammo = Block.AddComponent<AmmoSystem>();
            Ammo.AmmoConnections = Feeds[ID - 7];
            Ammo.AmmoSource = ID == 7;
            Info.BlockHealth = ID == 7 ? 80 : 40;
            Info.StructurePoint = ID == 7 ? 10 : 2;
        }
        else if (ID == 15 || ID == 20 || ID >= 24 && ID <= 28)
        {
            // Reached by the cannon (15), the flamethrower (20) and IDs 24 to 28, since && binds
            // tighter than ||. Fed turrets index Feeds by ID - 24, so 27 takes ammo from left and
            // right; 15 and 20 take it from all sides.
            Vector2[][] Feeds = { new[] { Down }, new[] { Up }, new[] { Left }, new[] { Left, Right }, new[] { Right } };
            Block.layer = LayerMask.NameToLayer("Turret");
            Block.AddComponent<AmmoSystem>().AmmoConnections = ID >= 24 ? Feeds[ID - 24] : AllSides;
            Info.BlockHealth = 120;
            Info.StructurePoint = ID == 15 ? 30 : ID == 20 ? 25 : 20;
            WeaponTurretScript Turret = Block.AddComponent<WeaponTurretScript>();
            Block.AddComponent<Animator>();
            Turret.RotationHolder = Make("RotationHolder", Block).transform;
            Info.Sprites = new[] { Info.Sprites[0], Turret.RotationHolder.gameObject.AddComponent<SpriteRenderer>() };
            Turret.NoEnergyUI = Make("NoEnergyUI", Block, false);
            Turret.NoAmmoUI = Make("NoAmmoUI", Block, false);
            // Walls in the way block the turret's sight.
            Turret.Mask = LayerMask.GetMask("Block");
            Turret.RotationSpeed = 270;
            Turret.Cooldown = ID == 15 ? 2.5f : 1f;
            Turret.Accuracy = 2;
            Turret.Bullet = Bullet;
            Turret.FiringAnimationName = "Fire";
            if (ID == 20)
            {
                Turret.ExternalScript = true;
                Turret.ExternalFunctionName = "Fire";
                Turret.Cooldown = 2f;
                FlameThrowerScript Flame = Block.AddComponent<FlameThrowerScript>();
                Flame.Damage = 4;
                Flame.HitDistance = 6;
                Flame.Mask = LayerMask.GetMask("Enemy");
            }
        }
        // IDs that no branch matches (1, 3 to 5, 16 to 18, 21 to 23) keep the base values.
        return Block;
    }
}
