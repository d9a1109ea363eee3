// The host's part: the scene that Unity would load from the scene file, built in code, and the steps
// of typed input that run its frames. The program and the tests both go through this class.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class Scene
{
    public GameManager Manager;
    public GameObject Weapon;
    public HealthbarScript[] Healthbars; //health, mana, oxygen
    /// <summary>
    /// Counts engine frames, one per RunFrame in Step, so a step of "5" adds 5.
    /// </summary>
    public int Frame;

    public static Scene Build(int seed)
    {
        // Engine state is static; clearing it first keeps a second Build in the same process from
        // inheriting the last scene's objects, contacts and held input.
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        // The centre of the stub's 800 x 600 screen, which ScreenToWorldPoint maps to the camera's
        // own x and y.
        Input.mousePosition = new Vector3(400f, 300f);

        var manager = new GameObject("GameManager") { tag = "GameManager" }.AddComponent<GameManager>();
        manager.Width = 100;
        manager.Height = 100;
        manager.HeightOffsetDown = 50;
        manager.TileMapBackLayer = TilemapObject("TileMapBackLayer");
        manager.TileMap = TilemapObject("TileMap");
        manager.TileMap.AddComponent<TilemapCollider2D>();
        manager.TileMapFrontLayer = TilemapObject("TileMapFrontLayer");
        // Index 0, the space, becomes null, meaning no tile; any other index i gets a tile named
        // by the i-th character, which Report prints for that cell, so index 3 shows as '#'.
        const string tileNames = " 1%#~:|^8\"";
        manager.AllTileBases = tileNames.Select((c, i) => i == 0 ? null : new TileBase { name = c.ToString() }).ToArray();
        manager.AllPrefabTextures = Enumerable.Range(0, 42).Select(i => new Texture2D(8, 8)).ToArray();
        // Ten distinct codes: i = 0 gives (0, 250, 128), i = 9 gives (225, 25, 128).
        manager.TexturePrefabColourCodes = Enumerable.Range(0, 10).Select(i => new Color32((byte)(25 * i), (byte)(250 - 25 * i), 128, 255)).ToArray();

        // Body sets gravityScale 0, so the physics step adds no gravity to the player unless a
        // script changes it; with the collider's 1 x 1 size the box is 0.2 x 0.4 units, 0.8 of a
        // 0.25 cell wide and 1.6 cells tall.
        GameObject player = Body("Player", new Vector3(12.5f, 13.5f), new Vector3(0.2f, 0.4f), 0f);
        player.tag = "Player";
        player.AddComponent<BoxCollider2D>();
        var playerScript = player.AddComponent<PlayerScript>();
        player.AddComponent<RagdollTimer>();
        playerScript.Healthbar = Healthbar("Health", null);
        playerScript.ManaHealthbar = Healthbar("Mana", null);
        playerScript.OxygenHealthbar = Healthbar("Oxygen", null);
        playerScript.HoverParticleObject = Child("HoverParticles", player);
        playerScript.HoverParticleObject.SetActive(false);

        GameObject projectile = Body("Projectile", new Vector3(0f, 0f), new Vector3(0.02f, 0.02f), 0f);
        projectile.AddComponent<BoxCollider2D>();
        projectile.AddComponent<SimpleProjectileScript>();
        // The only body built with gravity scale 1, so an instantiated grenade falls under
        // Physics2D.gravity.
        GameObject grenade = Body("Grenade", new Vector3(0f, 0f), new Vector3(0.08f, 0.08f), 1f);
        grenade.tag = "Explosive";
        grenade.AddComponent<BoxCollider2D>();
        grenade.AddComponent<GrenadeScript>();
        var particles = new GameObject("ExplosionParticles");
        particles.AddComponent<ExplosionParticlesScript>();

        // No collider, so Physics2D moves the weapon by its velocity but never tests it against
        // tiles or other colliders.
        GameObject weapon = Body("Weapon", player.transform.position, new Vector3(0.1f, 0.3f), 0f);
        var weaponScript = weapon.AddComponent<PlayerWeaponScript>();
        weaponScript.PlayerGameobject = player;
        weaponScript.GrenadePrefab = grenade;
        weaponScript.ProjectilePrefab = projectile;

        GameObject enemy = Body("Enemy", new Vector3(0f, 0f), new Vector3(0.2f, 0.3f), 0f);
        enemy.tag = "Enemy";
        enemy.AddComponent<BoxCollider2D>();
        enemy.AddComponent<SpriteRenderer>();
        var enemyScript = enemy.AddComponent<EnemyScript>();
        enemyScript.EnemyVariantColours = new System.Collections.Generic.List<Color32> { new Color32(200, 40, 40, 255), new Color32(40, 40, 200, 255) };
        enemyScript.BulletPrefab = projectile;
        enemyScript.GrenadePrefab = grenade;
        // As a child of the enemy prefab, the healthbar is copied with each enemy, and
        // Instantiate's field pass points the copy's Healthbar at the copied child.
        enemyScript.Healthbar = Healthbar("Healthbar", enemy.transform);
        enemy.AddComponent<RagdollTimer>();

        var camera = new GameObject("MainCamera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(12.5f, 13.5f, -10f);
        // 3 / 300 = 0.01 units a pixel, so the 800 x 600 screen spans 8 x 6 units, the window
        // Report prints.
        camera.AddComponent<Camera>().orthographicSize = 3f;
        camera.AddComponent<CameraScript>().PlayerGameobject = player;

        manager.Player = player;
        manager.MainCamera = camera;
        manager.EnemyPrefab = enemy;
        manager.EnemiesContainer = new GameObject("EnemiesContainer");
        manager.ExplosionParticlesPrefab = particles;
        // Instantiate sets each copy active, so only copies take part in frames, tag searches and
        // Report's enemy cells.
        foreach (GameObject prefab in new[] { projectile, grenade, particles, enemy })
        {
            prefab.SetActive(false); //prefabs neither run nor are found
        }
        var healthbars = new[] { playerScript.Healthbar, playerScript.ManaHealthbar, playerScript.OxygenHealthbar };
        return new Scene { Manager = manager, Weapon = weapon, Healthbars = healthbars.Select(h => h.GetComponent<HealthbarScript>()).ToArray() };
    }

    static GameObject TilemapObject(string name)
    {
        var tilemap = new GameObject(name);
        // Four cells per unit; all layers sit at the origin, so Report can use main's cell indices
        // to look up the front layer.
        tilemap.AddComponent<Tilemap>().cellSize = new Vector3(0.25f, 0.25f, 0f);
        return tilemap;
    }

    static GameObject Body(string name, Vector3 position, Vector3 scale, float gravityScale)
    {
        var body = new GameObject(name);
        body.transform.position = position;
        body.transform.localScale = scale;
        body.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
        return body;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Healthbar(string name, Transform parent)
    {
        var healthbar = new GameObject(name);
        healthbar.transform.SetParent(parent);
        var script = healthbar.AddComponent<HealthbarScript>();
        script.Health = script.MaxHealth = 100f;
        script.HealthbarBack = Child("HealthbarBack", healthbar);
        script.HealthbarFront = Child("HealthbarFront", healthbar);
        script.HealthbarFront.AddComponent<RawImage>();
        script.HealthText = Child("HealthText", healthbar).AddComponent<Text>();
        return healthbar;
    }

    // One step: the words held during it (left right up down jump f g fire throw, mouse X Y) and its frame count.
    public void Step(string line)
    {
        // Extra spaces do not matter, and an empty line runs one frame with nothing held.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        for (int w = 0; w < words.Length; w++)
        {
            // Axes are overwritten, so with "left right" the later word wins.
            switch (words[w])
            {
                case "left": Input.Axes["Horizontal"] = -1f; break;
                case "right": Input.Axes["Horizontal"] = 1f; break;
                case "up": Input.Axes["Vertical"] = 1f; break;
                case "down": Input.Axes["Vertical"] = -1f; break;
                case "jump": Input.Axes["Jump"] = 1f; break;
                case "f": Input.KeysDown.Add(KeyCode.F); break;
                case "g": Input.KeysDown.Add(KeyCode.G); break;
                case "fire": Input.MouseButtonsDown.Add(0); break;
                case "throw": Input.MouseButtonsDown.Add(1); break;
                case "mouse":
                    // Pixel x and y come from the next two words; the position is never cleared,
                    // so it holds for later steps.
                    Input.mousePosition = new Vector3(float.Parse(words[w + 1], CultureInfo.InvariantCulture), float.Parse(words[w + 2], CultureInfo.InvariantCulture));
                    w += 2;
                    break;
                // Any other word must be a whole number, else int.Parse throws; the last number
                // wins.
                default: frames = int.Parse(words[w]); break;
            }
        }
        for (int f = 0; f < frames; f++)
        {
            Engine.RunFrame();
            Frame++;
            // Presses clear after the first frame, so "fire 10" fires in frame 1 only while axes
            // stay held for all 10; with 0 frames they are not cleared and reach the next step.
            Input.KeysDown.Clear();
            Input.MouseButtonsDown.Clear();
        }
        Input.Axes.Clear();
    }

    // The frame count, positions, healthbar texts, enemy count and the tiles the camera sees (32 x 24 cells).
    public string Report()
    {
        Transform camera = Manager.MainCamera.transform;
        var texts = Healthbars.Select(h => h.gameObject.name + " " + h.HealthText.text);
        var report = new StringBuilder($"frame {Frame}  player {Manager.Player.transform.position}  camera {camera.position}\n{string.Join("  ", texts)}  enemies {Manager.AllEnemies.Count}\n");
        Tilemap main = Manager.TileMap.GetComponent<Tilemap>(), front = Manager.TileMapFrontLayer.GetComponent<Tilemap>();
        // Top-left of the 8 x 6 view: with the camera at (12.5, 13.5) this is (8.5, 16.5), cell
        // (34, 66), so rows 66 down to 43 and columns 34 to 65 are printed.
        Vector3Int corner = main.WorldToCell(camera.position + new Vector3(-4f, 3f));
        Vector3Int player = main.WorldToCell(Manager.Player.transform.position);
        // Only active objects tagged Enemy are found, so the inactive prefab is left out.
        Vector3Int[] enemies = GameObject.FindGameObjectsWithTag("Enemy").Select(e => main.WorldToCell(e.transform.position)).ToArray();
        for (int y = corner.y; y > corner.y - 24; y--)
        {
            for (int x = corner.x; x < corner.x + 32; x++)
            {
                var cell = new Vector3Int(x, y, 0);
                // The player outranks an enemy, an enemy outranks tiles, and a front tile outranks
                // a main one; the back layer never shows, and an empty cell prints '.'.
                report.Append(cell == player ? '@' : enemies.Contains(cell) ? 'E'
                    : (front.GetTile(cell) ?? main.GetTile(cell))?.name[0] ?? '.');
            }
            report.Append('\n');
        }
        return report.ToString();
    }
}
