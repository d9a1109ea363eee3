/*
 * The tests build a Scene from seed 1 and drive it with step strings. A string is a frame count,
 * input words such as right, jump, down, fire, throw, f and g, or mouse screen coordinates, and
 * words can be combined with a count. After each step the tests inspect the block grid, the three
 * tilemaps, the healthbars and the game objects that the scene exposes. The helpers read and write
 * blocks by column and row, and they add enemies the same way the manager's enemy list expects.
 * The expected numbers depend on the fixed seed and on the exact step counts given.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// Each test builds the scene as the example does (seed 1) and runs frames through the stand-in.
public class GameTests
{
    /// <summary>
    /// The scene is built from seed 1 and runs one step string before it is returned, so every test
    /// starts from a world on which at least one step has already run.
    /// </summary>
    static Scene Start(string step = "1")
    {
        Scene scene = Scene.Build(1);
        scene.Step(step);
        return scene;
    }

    /// <summary>
    /// BlockArrays is indexed by column x first, and its Blocks are indexed by row y.
    /// </summary>
    static Block At(Scene scene, int x, int y) => scene.Manager.BlockArrays[x].Blocks[y];

    /// <summary>
    /// Both ranges are inclusive, so Set(scene, 4, 53, 53, 58, 58) changes exactly one cell.
    /// UpdateTile is called for each cell straight after the type changes, so the tilemaps show the
    /// new type before the next step runs.
    /// </summary>
    static void Set(Scene scene, int type, int x0, int x1, int y0, int y1)
    {
        for (int x = x0; x <= x1; x++)
            for (int y = y0; y <= y1; y++)
            {
                At(scene, x, y).SetBlockType(type);
                scene.Manager.UpdateTile(scene.Manager.BlockArrays, x, y);
            }
    }

    /// <summary>
    /// This counts the matching blocks in each column and sums them over the whole grid.
    /// </summary>
    static int Count(Scene scene, System.Func<Block, bool> match) => scene.Manager.BlockArrays.Sum(a => a.Blocks.Count(match));

    // As GameManager.SpawnEnemies does it, at a chosen place.
    static GameObject AddEnemy(Scene scene, Vector3 position, int variant)
    {
        // The variant is set right after Instantiate and before the next Step. The enemy is also
        // added to AllEnemies, the list that later tests check for removal.
        GameObject enemy = Object.Instantiate(scene.Manager.EnemyPrefab, position, Quaternion.identity, scene.Manager.EnemiesContainer.transform);
        enemy.GetComponent<EnemyScript>().EnemyVariant = variant;
        scene.Manager.AllEnemies.Add(enemy);
        return enemy;
    }

    static float Health(GameObject enemy) => enemy.GetComponent<EnemyScript>().Healthbar.GetComponent<HealthbarScript>().Health;

    /// <summary>
    /// The Where test relies on Unity's conversion of a component to bool, so it keeps only
    /// untagged objects that carry ExplosionParticlesScript.
    /// </summary>
    static GameObject[] Particles() => GameObject.FindGameObjectsWithTag("Untagged").Where(o => o.GetComponent<ExplosionParticlesScript>()).ToArray();

    [Fact]
    public void WorldHasBorderSkySoilCavesAndBackLayer()
    {
        Scene scene = Start();
        // This asserts a 100 by 100 grid whose outer columns 0 and 99 are type 3 in every row.
        Assert.All(Enumerable.Range(0, 100), j => Assert.Equal((3, 3), (At(scene, 0, j).GetBlockType(), At(scene, 99, j).GetBlockType())));
        // In each inner column, row 0 is type 3, row 50 is the type-2 surface, and row 51 is
        // empty.
        Assert.All(Enumerable.Range(1, 98), i => Assert.Equal((3, 2, 0), (At(scene, i, 0).GetBlockType(), At(scene, i, 50).GetBlockType(), At(scene, i, 51).GetBlockType())));
        // Below the surface, rows 1 to 35 contain exactly the types 0, 2, 4 and 6 for seed 1.
        var caves = Enumerable.Range(1, 98).SelectMany(i => Enumerable.Range(1, 35).Select(j => At(scene, i, j).GetBlockType())).Distinct().OrderBy(t => t);
        Assert.Equal(new[] { 0, 2, 4, 6 }, caves);
        Tilemap back = scene.Manager.TileMapBackLayer.GetComponent<Tilemap>();
        // The back layer has the "#" tile at row 49 and no tile at row 50, so it ends just under
        // the surface.
        Assert.Equal(("#", null), (back.GetTile(new Vector3Int(5, 49, 0)).name, back.GetTile(new Vector3Int(5, 50, 0))));
        // The first type-4 block is drawn on the front layer as "~" and is left empty on the main
        // tilemap.
        Block water = scene.Manager.BlockArrays.SelectMany(a => a.Blocks).First(b => b.GetBlockType() == 4);
        var cell = new Vector3Int(water.BlockPos.x, water.BlockPos.y, 0);
        Assert.Equal("~", scene.Manager.TileMapFrontLayer.GetComponent<Tilemap>().GetTile(cell).name);
        Assert.Null(scene.Manager.TileMap.GetComponent<Tilemap>().GetTile(cell));
    }

    [Fact]
    public void StructureTextureIsStampedByItsColourCodes()
    {
        Scene scene = Scene.Build(1);
        // The texture is 2 by 3. Every pixel uses colour code 9 except (1,2), which uses code 0,
        // and (0,0), which is made fully transparent. Stamping it therefore places 6 - 1 - 1 = 4
        // blocks of type 9.
        var trunk = new Texture2D(2, 3);
        for (int x = 0; x < 2; x++)
            for (int y = 0; y < 3; y++)
                trunk.SetPixel(x, y, scene.Manager.TexturePrefabColourCodes[x == 1 && y == 2 ? 0 : 9]);
        trunk.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
        scene.Manager.AllPrefabTextures[41] = trunk; //the one trunk the world gets
        scene.Step("1");
        Block[] moss = scene.Manager.BlockArrays.SelectMany(a => a.Blocks).Where(b => b.GetBlockType() == 9).ToArray();
        Assert.Equal(4, moss.Length);
        // The top-right corner of the moss bounding box matches pixel (1,2), which has code 0, so
        // that cell is type 0.
        Assert.Equal(0, At(scene, moss.Max(b => b.BlockPos.x), moss.Max(b => b.BlockPos.y)).GetBlockType());
        Assert.Equal("\"", scene.Manager.TileMap.GetComponent<Tilemap>().GetTile(new Vector3Int(moss[0].BlockPos.x, moss[0].BlockPos.y, 0)).name);
    }

    [Fact]
    public void BlocksNearThePlayerFlowSpreadAndBurn()
    {
        Scene scene = Start();
        // The water starts at row 58, in the sky. After 600 steps none is above row 51 and exactly
        // one block sits at row 51, on the surface.
        Set(scene, 4, 53, 53, 58, 58); //water in the sky
        Set(scene, 9, 44, 44, 51, 51); //moss on the ground
        At(scene, 57, 50).SetIsOnFire(true);
        scene.Step("600");
        Assert.Equal(0, Count(scene, b => b.GetBlockType() == 4 && b.BlockPos.y > 51));
        Assert.Equal(1, Count(scene, b => b.GetBlockType() == 4 && b.BlockPos.y == 51));
        // The single moss block has grown to more than three blocks.
        Assert.True(Count(scene, b => b.GetBlockType() == 9) > 3);
        // The fire starts at (57,50). Among columns 55 to 59 of the surface, at least two cells
        // stop being type 2.
        Assert.True(Enumerable.Range(55, 5).Count(x => At(scene, x, 50).GetBlockType() != 2) > 1); //the fire spread and burned
    }

    [Fact]
    public void CaveDirtRegainsDirtAndWaterPutsFireOut()
    {
        // After 13 steps, cell (50,49) is type 5. Clearing (50,50) above it lets it turn back into
        // type 2 within 300 more steps.
        Scene scene = Start("13");
        Assert.Equal(5, At(scene, 50, 49).GetBlockType());
        Set(scene, 0, 50, 50, 50, 50);
        // The type-3 blocks at columns 53 and 55 wall in the water at (54,51), so it stays right
        // above the burning cell (54,50).
        Set(scene, 3, 53, 53, 51, 51);
        Set(scene, 3, 55, 55, 51, 51);
        Set(scene, 4, 54, 54, 51, 51);
        At(scene, 54, 50).SetIsOnFire(true);
        // The test's own comment marks 13 steps as one block logic tick; that single tick is
        // enough to put the fire out.
        scene.Step("13"); //one block logic tick
        Assert.False(At(scene, 54, 50).GetIsOnFire());
        scene.Step("300");
        Assert.Equal(2, At(scene, 50, 49).GetBlockType());
    }

    [Fact]
    public void EnemiesSpawnInTheCavesAroundThePlayer()
    {
        Scene scene = Start("600");
        Assert.NotEmpty(scene.Manager.AllEnemies);
        Assert.All(scene.Manager.AllEnemies, enemy =>
        {
            var script = enemy.GetComponent<EnemyScript>();
            // Each enemy's name, colour and parent are checked against its variant and against the
            // container.
            Assert.Equal("Enemy Variant(" + script.EnemyVariant + ")", enemy.name);
            Assert.Equal((Color)script.EnemyVariantColours[script.EnemyVariant], enemy.GetComponent<SpriteRenderer>().color);
            Assert.Equal(scene.Manager.EnemiesContainer.transform, enemy.transform.parent);
            // A y position below 9 puts the enemy under the soil.
            Assert.True(enemy.transform.position.y < 9f); //below the soil
        });
        // With seed 1 and 600 steps, the spawned enemies cover exactly variants 0 and 1.
        Assert.Equal(new[] { 0, 1 }, scene.Manager.AllEnemies.Select(e => e.GetComponent<EnemyScript>().EnemyVariant).Distinct().OrderBy(v => v));
    }

    [Fact]
    public void PlayerWalksJumpsFallsHoversHealsAndTurnsRagdoll()
    {
        // The first 60 steps let the player settle, and that height is recorded as ground.
        // Healthbars 0, 1 and 2 are used here as health, mana and oxygen.
        Scene scene = Start("60");
        Transform player = scene.Manager.Player.transform;
        float ground = player.position.y;
        scene.Step("right 30");
        Assert.True(player.position.x > 13f);
        scene.Step("jump 20");
        Assert.True(player.position.y > ground + 0.3f);
        scene.Step("down 10");
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y < -0.3f);
        // Jumping again while still airborne hovers, and this drains mana below 85.
        scene.Step("jump 30");
        Assert.True(scene.Healthbars[1].Health < 85f); //hovering burns mana
        scene.Step("60");
        // After 60 idle steps the player is back on the ground to two decimals and mana has
        // refilled to 100.
        Assert.Equal(ground, player.position.y, 2);
        Assert.Equal(100f, scene.Healthbars[1].Health);
        scene.Healthbars[0].Health = 50f;
        // The "f" step raises health by 10, from 50 to 60.
        scene.Step("f");
        Assert.Equal(60f, scene.Healthbars[0].Health);
        scene.Step("g");
        Assert.Null(player.GetComponent<PlayerScript>());
        Assert.True(player.GetComponent<RagdollTimer>().HasEnabledRagdollTimer);
    }

    [Fact]
    public void WaterDrainsOxygenLiftsAndDrownsThePlayer()
    {
        Scene scene = Start();
        // Water covering columns 40 to 60 and rows 51 to 66 surrounds the player.
        Set(scene, 4, 40, 60, 51, 66);
        scene.Step("10");
        Assert.True(scene.Healthbars[2].Health < 99f);
        Assert.True(scene.Manager.Player.GetComponent<Rigidbody2D>().velocity.y > 0f);
        // Oxygen is set just above zero, so within the next 62 steps it runs out. Health then ends
        // at 80, which is 20 lost.
        scene.Healthbars[2].Health = 0.1f;
        scene.Step("62");
        Assert.Equal(80f, scene.Healthbars[0].Health);
    }

    [Fact]
    public void HealthbarShowsWidthAndTextClampedToItsRange()
    {
        Scene scene = Start();
        HealthbarScript bar = scene.Healthbars[0];
        bar.Health = 50f;
        scene.Step("1");
        // Health 50 gives a front scale of 0.5 and the text "50 / 100", so the scale is health
        // divided by 100.
        Assert.Equal((0.5f, "50 / 100"), (bar.HealthbarFront.transform.localScale.x, bar.HealthText.text));
        bar.Health = -10f;
        scene.Step("2");
        // After steps run, out-of-range values show as 0 and 100.
        Assert.Equal("0 / 100", bar.HealthText.text);
        bar.Health = 150f;
        scene.Step("2");
        Assert.Equal("100 / 100", bar.HealthText.text);
    }

    [Fact]
    public void WeaponAimsFiresThrowsAndDropsWithTheRagdoll()
    {
        Scene scene = Start("30");
        scene.Step("mouse 600 300 fire");
        // With the mouse at screen (600,300), the weapon's up vector points along -x while the
        // shot flies along +x faster than 4.9.
        Assert.True(scene.Weapon.transform.up.x < -0.99f); //it points away from the mouse
        Assert.True(GameObject.FindGameObjectWithTag("PlayerProjectile").GetComponent<Rigidbody2D>().velocity.x > 4.9f);
        scene.Step("throw");
        Assert.Single(GameObject.FindGameObjectsWithTag("Explosive"));
        // Turning the player into a ragdoll removes the weapon script and gives the weapon gravity
        // scale 1.
        scene.Step("g");
        Assert.Null(scene.Weapon.GetComponent<PlayerWeaponScript>());
        Assert.Equal(1f, scene.Weapon.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void ShotsHurtEnemiesSetDirtOnFireAndExpire()
    {
        Scene scene = Start("60");
        GameObject enemy = AddEnemy(scene, new Vector3(13.3f, 12.9f), 0);
        scene.Step("mouse 480 300 fire 10");
        // Firing for 10 frames costs the enemy 35 health, from 100 to 65, which is what one
        // projectile deals in ProjectileHurtsOnlyTheOtherSide.
        Assert.Equal(65f, Health(enemy));
        // The player aims down while airborne and then fires, which sets a surface cell in columns
        // 45 to 54 on fire.
        scene.Step("mouse 400 0 jump 30");
        scene.Step("fire 5");
        Assert.Contains(Enumerable.Range(45, 10), x => At(scene, x, 50).GetIsOnFire());
        scene.Step("mouse 400 600 fire 100");
        Assert.NotNull(GameObject.FindGameObjectWithTag("PlayerProjectile"));
        // A shot aimed upward still exists at first, and it is gone after 30 more idle steps.
        scene.Step("30");
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerProjectile"));
    }

    [Fact]
    public void ProjectileHurtsOnlyTheOtherSide()
    {
        Scene scene = Start();
        GameObject enemy = AddEnemy(scene, new Vector3(15f, 14f), 0);
        GameObject player = scene.Manager.Player;
        // The projectile is spawned on the target itself, and its tag is set right after it is
        // created.
        void Shoot(string tag, GameObject target) => Object.Instantiate(scene.Weapon.GetComponent<PlayerWeaponScript>().ProjectilePrefab, target.transform.position, Quaternion.identity).tag = tag;
        Shoot("EnemyProjectile", enemy);
        Shoot("PlayerProjectile", player);
        scene.Step("1");
        Assert.Equal((100f, 100f), (Health(enemy), scene.Healthbars[0].Health));
        Shoot("PlayerProjectile", enemy);
        Shoot("EnemyProjectile", player);
        scene.Step("1");
        // Only the opposite tag does damage, 35 to each side.
        Assert.Equal((65f, 65f), (Health(enemy), scene.Healthbars[0].Health));
    }

    [Fact]
    public void GrenadeShakesHurtsBreaksTilesAndLeavesParticles()
    {
        Scene scene = Start("60");
        // The grenade is thrown and 62 steps run, so it explodes near the player. The assertions
        // check a camera shake, player damage, at least three cleared surface cells in columns 48
        // to 53, and leftover particles.
        scene.Step("mouse 450 150 throw 62");
        Assert.True(scene.Manager.MainCamera.GetComponent<CameraScript>().IsCameraShake);
        Assert.True(scene.Healthbars[0].Health < 90f);
        Assert.True(Enumerable.Range(48, 6).Count(x => At(scene, x, 50).GetBlockType() == 0) >= 3);
        Assert.NotEmpty(Particles());
    }

    [Fact]
    public void ExplosionBreaksTilesByHardnessWithinTheWorld()
    {
        Scene scene = Start();
        GameManager manager = scene.Manager;
        Set(scene, 6, 51, 51, 50, 50);
        // A blast at world position (12.6,12.6) with radius 1 clears cells (50,50) and (49,49). It
        // leaves the type-6 cell at (51,50) in place, since type 6 has hardness 2.
        manager.TryDestroyClosestTiles(new Vector3(12.6f, 12.6f), 1f);
        Assert.Equal((0, 0, 6), (At(scene, 50, 50).GetBlockType(), At(scene, 49, 49).GetBlockType(), At(scene, 51, 50).GetBlockType()));
        // Blasts with radius 10 near both corners of the grid run without error and give the cells
        // asserted below.
        manager.TryDestroyClosestTiles(new Vector3(0.1f, 0.1f), 10f);
        manager.TryDestroyClosestTiles(new Vector3(24.9f, 24.9f), 10f);
        Assert.Equal((0, 3, 3, 0), (At(scene, 1, 1).GetBlockType(), At(scene, 0, 1).GetBlockType(), At(scene, 1, 0).GetBlockType(), At(scene, 99, 98).GetBlockType()));
        // A point outside the grid returns false.
        Assert.False(manager.IsInLiquid(new Vector3(-1f, 30f)));
        var dirt = new Texture2D(3, 3);
        Enumerable.Range(0, 9).ToList().ForEach(p => dirt.SetPixel(p % 3, p / 3, manager.TexturePrefabColourCodes[2]));
        manager.AllPrefabTextures[0] = dirt;
        // Two 3 by 3 stamps overlap the grid edges. The in-range cells asserted below change, and
        // no stamp fails.
        manager.ReadPrefabTexture(0, new Vector2Int(98, 98));
        manager.ReadPrefabTexture(0, new Vector2Int(-1, -1));
        Assert.Equal((2, 2, 2, 3), (At(scene, 98, 98).GetBlockType(), At(scene, 1, 1).GetBlockType(), At(scene, 99, 99).GetBlockType(), At(scene, 0, 0).GetBlockType()));
    }

    [Theory]
    [InlineData(0, 0f, false)]
    [InlineData(2, 1f, true)]
    [InlineData(3, 4f, false)]
    [InlineData(4, 100f, false)]
    [InlineData(5, 1f, false)]
    [InlineData(6, 2f, true)]
    [InlineData(9, 1f, true)]
    public void BlockTypeSetsHardnessAndFlammability(int type, float hardness, bool flammable)
    {
        var block = new Block();
        // The block is set on fire first, so the assertion proves that SetBlockType clears the
        // fire. For example, type 3 gives hardness 4 and type 4 gives hardness 100.
        block.SetIsOnFire(true);
        block.SetBlockType(type);
        Assert.Equal((hardness, flammable, false), (block.GetBlockHardness(), block.GetIsFlammable(), block.GetIsOnFire()));
    }

    [Fact]
    public void ExplosionDamageFallsWithDistance()
    {
        Scene scene = Start();
        GameObject enemy = AddEnemy(scene, new Vector3(15f, 14f), 0);
        scene.Step("1");
        Vector2 player = scene.Manager.Player.transform.position, foe = enemy.transform.position;
        // The blasts are at distances 0, 1 and 3. Together they remove exactly 30 health from both
        // the player and the enemy, leaving 70.
        foreach (float distance in new[] { 0f, 1f, 3f })
        {
            scene.Manager.ExplosionDamagePlayer(player + new Vector2(distance, 0f));
            scene.Manager.ExplosionDamageEnemies(foe + new Vector2(0f, distance));
        }
        Assert.Equal(70f, scene.Healthbars[0].Health, 3);
        Assert.Equal(70f, Health(enemy), 3);
    }

    [Fact]
    public void EnemiesChaseJumpShootAndDieIntoRagdolls()
    {
        Scene scene = Start("60");
        // The gunner starts to the right of the player. Within 10 steps it has moved left and
        // jumped above y 13.1.
        GameObject gunner = AddEnemy(scene, new Vector3(14.5f, 12.9f), 0);
        scene.Step("10");
        Assert.True(gunner.transform.position.x < 14.5f && gunner.transform.position.y > 13.1f);
        scene.Step("130");
        Assert.True(scene.Healthbars[0].Health < 100f); //its bullets hit
        // An enemy placed far above the player is also turned into a ragdoll and removed from
        // AllEnemies in the same two steps as the gunner, whose health was set to zero.
        GameObject far = AddEnemy(scene, new Vector3(12.5f, 30f), 0);
        gunner.GetComponent<EnemyScript>().Healthbar.GetComponent<HealthbarScript>().Health = 0f;
        scene.Step("2");
        Assert.All(new[] { gunner, far }, enemy =>
        {
            Assert.Null(enemy.GetComponent<EnemyScript>());
            Assert.True(enemy.GetComponent<RagdollTimer>().HasEnabledRagdollTimer);
            Assert.DoesNotContain(enemy, scene.Manager.AllEnemies);
        });
    }

    [Fact]
    public void BombersThrowGrenadesThatEnemiesFlee()
    {
        Scene scene = Start("60");
        GameObject gunner = AddEnemy(scene, new Vector3(14.5f, 12.9f), 0);
        AddEnemy(scene, new Vector3(10.5f, 12.9f), 1);
        scene.Step("30");
        // The gunner first moves left, toward the player.
        Assert.True(gunner.GetComponent<Rigidbody2D>().velocity.x < 0f);
        scene.Step("60");
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Explosive"));
        // Once a bomber's grenade exists, the gunner moves right, away from it.
        Assert.True(gunner.GetComponent<Rigidbody2D>().velocity.x > 0f);
    }

    [Fact]
    public void RagdollFloatsInWaterAndVanishesLikeParticles()
    {
        Scene scene = Start("60");
        scene.Step("g");
        Transform player = scene.Manager.Player.transform;
        float ground = player.position.y;
        // The water is placed around the ragdoll after it has fallen, and within 30 steps it lifts
        // the ragdoll more than 0.1 above the ground.
        Set(scene, 4, 45, 55, 51, 56);
        scene.Step("30");
        Assert.True(player.position.y > ground + 0.1f);
        scene.Manager.SpawnExplosionParticles(0.5f, player.position);
        scene.Step("1");
        // One call to SpawnExplosionParticles leaves exactly one particle object, and it is gone
        // after 30 more steps.
        Assert.Single(Particles());
        scene.Step("30");
        Assert.Empty(Particles());
        scene.Step("1200");
        // Unity's overloaded == reports a destroyed object as null, so this checks that the
        // ragdoll has been destroyed after 1200 steps.
        Assert.True(scene.Manager.Player == null);
    }

    [Fact]
    public void CameraFollowsTheMouseShakesAndFollowsTheRagdoll()
    {
        Scene scene = Start("60");
        Transform camera = scene.Manager.MainCamera.transform, player = scene.Manager.Player.transform;
        scene.Step("mouse 700 300");
        // With the mouse at (700,300), the camera sits 0.3 to the right of the player, at the same
        // height and at z -10.
        Assert.Equal((player.position.x + 0.3f, player.position.y, -10f), (camera.position.x, camera.position.y, camera.position.z));
        scene.Manager.ExplosionShake(player.position, 0.5f);
        scene.Step("10");
        Assert.True((camera.position - new Vector3(player.position.x + 0.3f, player.position.y, camera.position.z)).magnitude > 0.005f);
        // After the ragdoll step the camera centres exactly on the player's position, with no
        // mouse offset.
        scene.Step("g 30");
        Assert.Equal((player.position.x, player.position.y), (camera.position.x, camera.position.y));
    }
}
