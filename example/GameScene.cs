/*
 * Builds the battle scene: ground, the turrets' bullet, the player's base on the shared grid, six
 * enemy prefabs from a stats table, an ally, camera input, backgrounds, audio and a tutorial.
 * Prefabs sit under the inactive GamePrefabs holder and reach scripts only through fields: the
 * turret bullet travels through MakeGrid into each turret block, while the enemies and the ally go
 * to EnemiesWaveScript. MakeBullet makes every projectile with one speed, drop and hit distance,
 * so bullets differ only in damage, mask and spawn object.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildGameScene()
    {
        Camera View = MakeCamera();
        View.orthographicSize = 7;
        View.transform.position = new Vector3(0, 3, -100);
        GameObject Canvas = Make("MainCanvas");
        GameObject Prefabs = Make("GamePrefabs", null, false);
        int EnemyLayer = LayerMask.NameToLayer("Enemy");

        // Terrain (the Default layer) under the base stops bullets that miss.
        BoxCollider2D Ground = Make("Ground").AddComponent<BoxCollider2D>();
        // Centred at (0, -1), 400 wide and 1 high, it spans x -200..200 with its top at y -0.5,
        // just under the base's y bound of 0.
        Ground.transform.position = new Vector2(0, -1);
        Ground.size = new Vector2(400, 1);

        // The turrets' bullet: its blast damages what is tagged Enemy.
        AllyExplosiveScript TurretBlast = Make("TurretBlast", Prefabs).AddComponent<AllyExplosiveScript>();
        TurretBlast.ExplosionRadius = 0.8f;
        TurretBlast.ExplosionDamage = 12;
        // The bullet itself carries 0 damage, uses the Enemy and Default layers as its mask and
        // names the 12-damage, 0.8-radius blast as its spawn object.
        GameObject Bullet = MakeBullet("TurretBullet", Prefabs, 0, LayerMask.GetMask("Enemy", "Default"), TurretBlast.gameObject);

        GameObject BaseObj = Make("Base");
        PlayerBaseScript Player = BaseObj.AddComponent<PlayerBaseScript>();
        // Passing the bullet here hands it to every turret prefab through MakeBlockTypes.
        GameObject[] Grid = MakeGrid(BaseObj, Bullet);
        Player.GridsHolder = Grid[0];
        Player.GridObj = Grid[1];
        Player.OriginGrid = Grid[2];
        Player.EachGridDistance = 1;
        Player.XBoundLimits = new Vector2(-10, 10);
        Player.YBoundLimits = new Vector2(0, 8);
        Player.EnergyTime = 60;
        Player.EnergySlider = Make("EnergySlider", Canvas).AddComponent<Slider>();
        Player.EnergySlider.image = Make("Fill", Player.EnergySlider.gameObject).AddComponent<Image>();
        Player.LostAnimationObj = Make("LostAnimationObj", Canvas, false);
        Player.LostText = new GameObject[3];
        string[] Lost = { "Your base has fallen.", "The core is destroyed.", "Defeat." };
        // LostText was sized 3 to match these three lines.
        for (int i = 0; i < Lost.Length; i++)
        {
            Player.LostText[i] = MakeText("LostText" + i, Player.LostAnimationObj, Lost[i], false).gameObject;
        }
        Player.RetryUI = Make("RetryUI", Canvas, false);
        MakeButton("ReloadScene", Player.RetryUI, Player.ReloadScene);
        MakeButton("ToMenu", Player.RetryUI, Player.ToMenu);
        MakeButton("PauseGame", Canvas, Player.PauseGame);
        MakeButton("ResumeGame", Canvas, Player.ResumeGame);

        EnemiesWaveScript Waves = Make("EnemiesWave").AddComponent<EnemiesWaveScript>();
        LevelSetUpScript Level = Make("LevelSetUp").AddComponent<LevelSetUpScript>();
        Level.GameTitle = Waves.GameTitle = MakeText("GameTitle", Canvas);
        // SpawnRate and SpawnLevel hold one entry per enemy kind in the order of Names below, so
        // riflemen and gunners come from wave 0, bombers and snipers from 1, tanks and rocketeers
        // from 2.
        Waves.SpawnRate = new int[6];
        // The wave from which each kind comes.
        Waves.SpawnLevel = new[] { 2, 1, 1, 0, 0, 2 };
        Waves.SpawnInterval = new[] { 1.5f, 3f };
        Waves.ZRange = new[] { -1f, 1f };
        Waves.SpawnPoints = new Transform[4];
        Waves.NegativeScaling = new bool[4];
        for (int i = 0; i < 4; i++)
        {
            // Points 0 and 1 are on the left at x -22 and -23 and set NegativeScaling; points 2
            // and 3 are on the right at 24 and 25.
            Waves.NegativeScaling[i] = i < 2;
            Waves.SpawnPoints[i] = Make("SpawnPoint" + i).transform;
            Waves.SpawnPoints[i].position = new Vector2(i < 2 ? -22 - i : 22 + i, 0);
        }
        Waves.NewWaveIndicator = MakeText("NewWaveIndicator", Canvas, "New wave incoming", false).gameObject;
        Waves.NewEnemyAnimationHolder = Make("NewEnemyAnimationHolder", Canvas, false);
        Waves.WonAnimationObj = MakeText("WonAnimationObj", Canvas, "Base defended!", false).gameObject;

        // Enemies: name, health, speed, range, cooldown, accuracy, bullet damage.
        string[] Names = { "Tank", "Bomber", "Sniper", "Rifleman", "Gunner", "Rocketeer" };
        // Each row holds six values, health through bullet damage; the sniper row, for example,
        // gives 20 health, speed 1, range 12, cooldown 4, accuracy 1 and 12 damage. Column 5 is
        // read only for kinds that fire their own bullet, so it is 0 for the others.
        float[,] Stats = { { 200, 0.6f, 8, 5, 3, 0 }, { 25, 2.5f, 1, 1, 0, 0 }, { 20, 1, 12, 4, 1, 12 }, { 30, 1.5f, 6, 2, 5, 4 }, { 40, 1.2f, 5, 0.8f, 10, 2 }, { 60, 1, 9, 6, 4, 0 } };
        EnemyExplosiveScript Blast = Make("EnemyBlast", Prefabs).AddComponent<EnemyExplosiveScript>();
        Blast.ExplosionRadius = 1.5f;
        Blast.ExplosionDamage = 40;
        // BlockLayers | 1 adds bit 0, the Default layer of the ground, to the three structure
        // layers.
        GameObject Shell = MakeBullet("Shell", Prefabs, 0, BlockLayers | 1, Blast.gameObject);
        Waves.Enemies = new GameObject[6];
        Waves.NewEnemyAnimation = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject Enemy = Make(Names[i], Prefabs);
            Enemy.tag = "Enemy";
            Enemy.layer = EnemyLayer;
            Enemy.AddComponent<BoxCollider2D>();
            Enemy.AddComponent<SpriteRenderer>();
            EnemyAIScript AI = Enemy.AddComponent<EnemyAIScript>();
            AI.Health = Stats[i, 0];
            AI.Speed = Stats[i, 1];
            AI.AttackRange = Stats[i, 2];
            AI.Cooldown = Stats[i, 3];
            AI.Accuracy = Stats[i, 4];
            AI.Mask = BlockLayers;
            AI.Direction = new Vector2(-1, 0);
            AI.Marker = Make("Marker", Enemy, false);
            AI.AttackSpawnPoint = Make("AttackSpawnPoint", Enemy).transform;
            AI.AttackSpawnPoint.localPosition = new Vector3(-0.6f, 0.1f, 0);
            // Empty arrays, not null, for kinds without flashes or ragdoll parts; the last branch
            // replaces them.
            AI.MuzzleFlashes = new GameObject[0];
            AI.RagdollObjs = new GameObject[0];
            if (i == 1)
            {
                // The bomber dies on its attack, and its attack object is the 40-damage,
                // 1.5-radius blast itself.
                AI.DieOnAttack = true;
                AI.AttackObj = Blast.gameObject;
            }
            else if (i == 0 || i == 5)
            {
                Enemy.AddComponent<Animator>();
                AI.AttackObj = Shell;
            }
            else
            {
                // Snipers, riflemen and gunners fire their own bullet, whose damage is column 5
                // cast to int, e.g. 4 for the rifleman.
                AI.AttackObj = MakeBullet(Names[i] + "Bullet", Prefabs, (int)Stats[i, 5], BlockLayers | 1, null);
                AI.MuzzleFlashes = new[] { Make("MuzzleFlash", AI.AttackSpawnPoint.gameObject, false) };
                AI.RagdollObjs = new[] { Make("Head", Enemy), Make("Body", Enemy) };
                foreach (GameObject Part in AI.RagdollObjs)
                {
                    // Ragdoll parts start kinematic; only the head gets a collider, and it starts
                    // disabled.
                    Part.AddComponent<Rigidbody2D>().isKinematic = true;
                }
                AI.RagdollObjs[0].AddComponent<BoxCollider2D>().enabled = false;
            }
            Waves.Enemies[i] = Enemy;
            // NewEnemyAnimation[i] pairs with Enemies[i].
            Waves.NewEnemyAnimation[i] = MakeText("New" + Names[i], Waves.NewEnemyAnimationHolder, "New enemy: " + Names[i], false).gameObject;
        }

        GameObject Ally = Make("Ally", Prefabs);
        // The ally is on Ignore Raycast, and its Mask looks only for the Core layer, within range
        // 9.
        Ally.layer = LayerMask.NameToLayer("Ignore Raycast");
        Ally.AddComponent<BoxCollider2D>();
        Ally.AddComponent<Rigidbody2D>();
        AllyScript Helper = Ally.AddComponent<AllyScript>();
        Helper.BodySprite = Ally.AddComponent<SpriteRenderer>();
        Helper.EnergyObj = Make("Energy", Ally);
        Helper.EnergyObj.AddComponent<SpriteRenderer>();
        Helper.Speed = 2;
        Helper.Range = 9;
        Helper.Mask = LayerMask.GetMask("Core");
        Helper.Direction = new Vector2(-1, 0);
        Waves.AllyObj = Ally;

        GameInputScript Input = Make("GameInput").AddComponent<GameInputScript>();
        Input.BuildingScript = Player;
        Input.PanSensitivity = 0.4f;
        Input.ZoomSensitivity = 1;
        Input.CameraXLimit = new Vector2(-6, 6);
        Input.CameraYLimit = new Vector2(1, 5);
        Input.CameraSizeLimit = new Vector2(3, 10);
        Input.PanSizeComprehent = new Vector2(2, 1);
        Input.EnemySelecter = Make("EnemySelecter").transform;
        Input.EnemySelecter.position = new Vector2(0, 1);
        Input.EnemySelectMask = LayerMask.GetMask("Enemy");
        Input.EnemyMarker = Make("EnemyMarker", null, false);
        MakeButton("PanToggle", Canvas, Input.PanToggle);

        BackgroundEnablingScript Background = Make("Background").AddComponent<BackgroundEnablingScript>();
        Background.GreenLandObjs = new[] { Make("GreenLandSky"), Make("GreenLandHills") };
        Background.GreenLandNightObjs = new[] { Make("GreenLandNightSky"), Make("GreenLandNightHills") };
        Background.DesertObjs = new[] { Make("DesertSky"), Make("DesertDunes") };

        MakeAudio();
        // Tutorial 2, which pauses time.
        MakeTutorial(2, true, Canvas);
    }

    /// <summary>
    /// Shared by the turret bullet and every enemy bullet: speed 15, drop 5 and hit distance 0.5
    /// are the same for all.
    /// </summary>
    static GameObject MakeBullet(string Name, GameObject Holder, int Damage, int Mask, GameObject Blast)
    {
        EnemyProjectileScript Bullet = Make(Name, Holder).AddComponent<EnemyProjectileScript>();
        Bullet.Damage = Damage;
        Bullet.Speed = 15;
        Bullet.HitDistance = 0.5f;
        Bullet.BulletDrop = 5;
        Bullet.Mask = Mask;
        Bullet.SpawnParticle = Blast;
        return Bullet.gameObject;
    }
}
