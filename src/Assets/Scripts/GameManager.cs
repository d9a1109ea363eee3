using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// One map cell. SetBlockType resets hardness, flammability and fire before applying the type, so
/// any type change also puts out a fire. Types handled: 2 dirt, 3 border, 4 water, 5 cave dirt, 6
/// wood, 9 moss. Every other type, 0 included, has hardness 0 and is not flammable.
/// </summary>
public class Block
{
    public Vector2Int BlockPos;
    int BlockType;
    float BlockHardness;
    bool IsFlammable;
    bool IsOnFire;

    public void SetBlockType(int type)
    {
        BlockType = type;
        BlockHardness = 0f;
        IsFlammable = false;
        IsOnFire = false;

        //DIRT
        if (BlockType == 2) 
        { 
            BlockHardness = 1; 
            IsFlammable = true; 
        }

        //BORDER
        if (BlockType == 3) 
        {
            BlockHardness = 4f; 
        }

        //WATER
        if (BlockType == 4) 
        {
            BlockHardness = 100f;
        }

        //CAVEDIRT
        if (BlockType == 5)
        {            
            BlockHardness = 1;     
        }

        //WOOD
        if (BlockType == 6)
        {
            BlockHardness = 2;
            IsFlammable = true;
        }

        //MOSS
        if (BlockType == 9)
        {
            BlockHardness = 1;
            IsFlammable = true;
        }
    }

    public float GetBlockHardness()
    {
        return this.BlockHardness;
    }

    public bool GetIsFlammable()
    {
        return this.IsFlammable;
    }

    public bool GetIsOnFire()
    {
        return this.IsOnFire;
    }

    public void SetIsOnFire(bool b) 
    {
        this.IsOnFire = b;
    }

    public int GetBlockType()
    {
        return this.BlockType;
    }
}

/// <summary>
/// One map column, indexed as BlockArrays[x].Blocks[y].
/// </summary>
public class BlockArray
{
    public Block[] Blocks;
}



public class GameManager : MonoBehaviour
{
    public GameObject ExplosionParticlesPrefab;
    
    public GameObject Player;

    public GameObject MainCamera;

    public int Width = 100;
    public int Height = 100;
    public int HeightOffsetDown = 50;

    public GameObject TileMapBackLayer;
    public GameObject TileMap;

    public GameObject TileMapFrontLayer;

    public TileBase[] AllTileBases;

    public BlockArray[] BlockArrays;

    public Texture2D[] AllPrefabTextures;

    public Color32[] TexturePrefabColourCodes;

    float BlockLogicTimer = 0.2f;

    public GameObject EnemyPrefab;

    public List<GameObject> AllEnemies = new List<GameObject>();

    float AllEnemiesSetTimer = 1f;

    public GameObject EnemiesContainer;
    

    //FOR UTILITY 
    //BY PASSING PREFAB TEXTURES STRUCTURES CAN BE GENERATED 
    public void ReadPrefabTexture(int num, Vector2Int StartPosition)
    {
        // A pixel becomes the type equal to the index of its exactly matching colour in
        // TexturePrefabColourCodes; if several match, the last one wins. Unmatched pixels leave
        // the block unchanged. Pixel (g,i) lands at StartPosition + (g,i).
        for (int g = 0; g < AllPrefabTextures[num].width; g++)
        {
            for (int i = 0; i < AllPrefabTextures[num].height; i++)
            {
                int BlockType = -1;
                Color32 BlockColourCode = AllPrefabTextures[num].GetPixel(g, i);
                for (int j = 0; j < TexturePrefabColourCodes.Length; j++)
                {
                    if ((BlockColourCode.r == TexturePrefabColourCodes[j].r && BlockColourCode.g == TexturePrefabColourCodes[j].g && BlockColourCode.b == TexturePrefabColourCodes[j].b && BlockColourCode.a == TexturePrefabColourCodes[j].a))
                    {
                        BlockType = j;
                    }
                }
                if (BlockType != -1)
                {
                    Vector2Int ImagePos = new Vector2Int(StartPosition.x + g, StartPosition.y + i);
                    // Cells with x or y equal to 0 are skipped along with anything outside the
                    // map, so column 0 and row 0 are never overwritten here.
                    if (ImagePos.x > 0 && ImagePos.x < Width && ImagePos.y > 0 && ImagePos.y < Height)
                    {
                        BlockArrays[ImagePos.x].Blocks[ImagePos.y].SetBlockType(BlockType);
                        UpdateTile(BlockArrays, ImagePos.x, ImagePos.y);
                    }                    
                }                
            }
        }
        
    }

    //this will try to destroy the 9 closests tiles based on a damage hardness (how hard the tile is to break)
    public void TryDestroyClosestTiles(Vector3 Position, float DamageHardness)
    {
        // Tiles are placed at (i,j), so cell coordinates double as array indices.
        Vector3Int BlockPosition = TileMap.GetComponent<Tilemap>().WorldToCell(Position);
        for (int g = -1; g < 2; g++)
        {
            for (int i = -1; i < 2; i++)
            {
                Vector3Int FindTiles = new Vector3Int(BlockPosition.x + g, BlockPosition.y + i, 0);
                if ((FindTiles.x < Width && FindTiles.x > 0) && (FindTiles.y < Height && FindTiles.y > 0))
                {
                    // The block breaks when DamageHardness is at least its hardness. For example,
                    // damage 1 breaks type 0, dirt, cave dirt and moss, but not wood (2), border
                    // (4) or water (100).
                    if (DamageHardness >= BlockArrays[FindTiles.x].Blocks[FindTiles.y].GetBlockHardness())
                    {
                        BlockArrays[FindTiles.x].Blocks[FindTiles.y].SetBlockType(0);
                        UpdateTile(BlockArrays, FindTiles.x, FindTiles.y);
                    }                    
                }                
            }
        }
    }

    //this will damage the player
    public void ExplosionDamagePlayer(Vector2 BombPosition)
    {
        if (Player.GetComponent<PlayerScript>())
        {
            Vector2 RelativeDistance = BombPosition - new Vector2(Player.transform.position.x, Player.transform.position.y);
            float DistanceMultiplier = 1;
            // Falls linearly to zero at 2 units. At 1 unit, 20 * 0.5 = 10 damage.
            DistanceMultiplier -= RelativeDistance.magnitude * 0.5f;
            if (DistanceMultiplier <= 0)
            {
                DistanceMultiplier = 0;
            }
            Player.GetComponent<PlayerScript>().Healthbar.GetComponent<HealthbarScript>().Health -= 20 * DistanceMultiplier;            
        }
    }

    //this will damage all the enemies where there are enemies
    //the damage will lower if the enemy is more far away from the bomb
    public void ExplosionDamageEnemies(Vector2 BombPosition)
    {
        // Null entries are skipped, not removed. Ragdolls have lost their EnemyScript, so they
        // take no damage.
        for (int i = 0; i < AllEnemies.Count; i++)
        {
            //checks if AllEnemies[i] still exists and checks if there is an enemy script
            if (AllEnemies[i] != null && AllEnemies[i].GetComponent<EnemyScript>())
            {         
                Vector2 RelativeDistance = BombPosition - new Vector2(AllEnemies[i].transform.position.x, AllEnemies[i].transform.position.y);
                float DistanceMultiplier = 1;
                DistanceMultiplier -= RelativeDistance.magnitude * 0.5f;
                if (DistanceMultiplier <= 0)
                {
                    DistanceMultiplier = 0;
                }
                AllEnemies[i].GetComponent<EnemyScript>().Healthbar.GetComponent<HealthbarScript>().Health -= 20 * DistanceMultiplier;
            }
        }
        
    }
    
    //this will determine the camera shake based on the bombs position
    public void ExplosionShake(Vector2 BombPosition, float Duration)
    {
        Vector2 RelativeDistance = BombPosition - new Vector2(Player.transform.position.x, Player.transform.position.y);
        float DistanceMultiplier = 1;
        // Fades to zero at 5 units. At 2 units, the magnitude is 0.6 * 0.2 = 0.12.
        DistanceMultiplier -= RelativeDistance.magnitude * 0.2f;
        if (DistanceMultiplier <= 0)
        {
            DistanceMultiplier = 0;
        }
        MainCamera.GetComponent<CameraScript>().SetCameraShakeTimer(Duration, DistanceMultiplier*0.2f, 0.2f);
    }

    //spawns explosion particles 
    public void SpawnExplosionParticles(float Duration, Vector3 ObjectPosition)
    {
        GameObject spawnParticle = Instantiate(ExplosionParticlesPrefab, ObjectPosition, Quaternion.identity);
        spawnParticle.GetComponent<ExplosionParticlesScript>().DestroyTimer = Duration;
    }

    //sets the individual block
    private Block SetBlock(int i, int j)
    {
        Block NewBlock = new Block();
        NewBlock.BlockPos = new Vector2Int(i, j);
        // The border covers the left and right columns and row 0. The top row is not border.
        if ((i == 0 || i == Width - 1 || (j == 0 && j < Height - HeightOffsetDown))) // checks if border
        {
            NewBlock.SetBlockType(3);
        }
        else if (j > Height - HeightOffsetDown)
        {
            NewBlock.SetBlockType(0);
        }
        else if (j > Height - Random.Range(8 + HeightOffsetDown, 15 + HeightOffsetDown)) //checks if soil
        {
            NewBlock.SetBlockType(2);
        }
        else if (Random.Range(0, 100) > 60)
        {
            if (Random.Range(0, 100) > 4)
            {
                NewBlock.SetBlockType(2);
            }
            else
            {
                NewBlock.SetBlockType(6);
            }
        }
        else if (Random.Range(0, 100) > 80)
        {
            NewBlock.SetBlockType(4);
        }
        else
        {
            NewBlock.SetBlockType(0);
        }
        return NewBlock;
    }

    //generates the initial whole the tilemap
    private void GenerateTileMap()
    {
        // Only the main tilemap is cleared; the back and front layers keep their tiles.
        TileMap.GetComponent<Tilemap>().ClearAllTiles();
        BlockArrays = new BlockArray[Width];

        for (int i = 0; i < Width; i++)
        {
            BlockArrays[i] = new BlockArray();
            BlockArrays[i].Blocks = new Block[Height];

            for (int j = 0; j < Height; j++)
            {
                BlockArrays[i].Blocks[j] = new Block();
                BlockArrays[i].Blocks[j].BlockPos = new Vector2Int(i, j);
                BlockArrays[i].Blocks[j] = SetBlock(i, j);
                UpdateTile(BlockArrays, i, j);
                // The back-layer tile is placed only below the surface line.
                if (BlockArrays[i].Blocks[j].BlockPos.y < Height - HeightOffsetDown)
                {
                    TileMapBackLayer.GetComponent<Tilemap>().SetTile(new Vector3Int(BlockArrays[i].Blocks[j].BlockPos.x, BlockArrays[i].Blocks[j].BlockPos.y, 0), AllTileBases[3]);
                }
                
            }
        }
    }

    //UPDATED IN 20 03 24 - draws a tile
    void UpdateTile(BlockArray[] TheBlockArrays, GameObject Tilemap, int i, int j)
    {
        Tilemap.GetComponent<Tilemap>().SetTile(new Vector3Int(TheBlockArrays[i].Blocks[j].BlockPos.x, TheBlockArrays[i].Blocks[j].BlockPos.y, 0), AllTileBases[TheBlockArrays[i].Blocks[j].GetBlockType()]);

    }

    //UPDATED IN 20 03 24 - draws a tile
    public void UpdateTile(BlockArray[] TheBlockArrays, int i, int j)
    {
        // Both layers are first reset to tile 0, so a cell that changes layer (water lives on the
        // front layer) leaves no stale tile.
        TileMap.GetComponent<Tilemap>().SetTile(new Vector3Int(i, j, 0), AllTileBases[0]);
        TileMapFrontLayer.GetComponent<Tilemap>().SetTile(new Vector3Int(i, j, 0), AllTileBases[0]);

        if (TheBlockArrays[i].Blocks[j].GetIsOnFire())
        {
            if (!TheBlockArrays[i].Blocks[j].GetIsFlammable())
            {
                TheBlockArrays[i].Blocks[j].SetIsOnFire(false);
            } else
            {
                // A burning block gets AllTileBases[7] on the front layer, on top of its own tile.
                TileMapFrontLayer.GetComponent<Tilemap>().SetTile(new Vector3Int(TheBlockArrays[i].Blocks[j].BlockPos.x, TheBlockArrays[i].Blocks[j].BlockPos.y, 0), AllTileBases[7]);
                if (TheBlockArrays[i].Blocks[j].GetBlockType() == 4)
                {
                    TheBlockArrays[i].Blocks[j].SetBlockType(0);
                }
            }
        }
        //water is drawn on the front layer, every other block on the main tilemap
        if (TheBlockArrays[i].Blocks[j].GetBlockType() == 4)
        {
            TileMapFrontLayer.GetComponent<Tilemap>().SetTile(new Vector3Int(TheBlockArrays[i].Blocks[j].BlockPos.x, TheBlockArrays[i].Blocks[j].BlockPos.y, 0), AllTileBases[TheBlockArrays[i].Blocks[j].GetBlockType()]);
        } else
        {
            // AllTileBases is indexed by block type, so it needs an entry for every type in use,
            // up to 9.
            TileMap.GetComponent<Tilemap>().SetTile(new Vector3Int(TheBlockArrays[i].Blocks[j].BlockPos.x, TheBlockArrays[i].Blocks[j].BlockPos.y, 0), AllTileBases[TheBlockArrays[i].Blocks[j].GetBlockType()]);
        }
        
        
    }

    //generates instances of a texture (which someone draws) around the world
    private void GenerateRandomPrefabs(int min, int max, int[] PrefabTextures, int MinWidthOffset, int MaxWidthOffset, int MinHeightOffset, int MaxHeightOffset)
    {
        int randomX;
        int randomY;
        // Random.Range with ints excludes the max, so (2,4) gives 2 or 3, and (1,1) gives 1.
        int PrefabCount = Random.Range(min,max);
        for (int i = 0; i < PrefabCount; i++)
        {
            int PrefabTextureChoose = Random.Range(0, PrefabTextures.Length);
            int PrefabTexture = PrefabTextures[PrefabTextureChoose];
            // Keeps the whole texture inside the map: x runs from MinWidthOffset to below Width -
            // texture width - MaxWidthOffset.
            randomX = Random.Range(MinWidthOffset, Width - AllPrefabTextures[PrefabTexture].width - MaxWidthOffset);
            randomY = Random.Range(MinHeightOffset, Height - AllPrefabTextures[PrefabTexture].height - MaxHeightOffset);
            ReadPrefabTexture(PrefabTexture, new Vector2Int(randomX, randomY));
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Terrain must exist before textures are stamped onto it. Later calls overwrite earlier
        // ones where they overlap.
        GenerateTileMap();
        int[] AllTreeTextures = { 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 };
        int[] AllBushTextures = { 7, 8 ,9, 10, 11};
        int[] AllGrassTextures = { 0, 1, 3, 4, 5, 6};
        int[] AllMossTextures = { 2};
        int[] AllCageTextures = {32, 33};
        int[] AllCactusTextures = {34, 35, 36, 37, 38, 39, 40};
        int[] TrunkTextures = { 41 };
        // With the defaults, cacti start at y 38 up to below 62 - texture height, the tree to moss
        // calls below 50 - height, cages at 70 up to below 100 - height, and the trunk at 16 up to
        // below 84 - height.
        GenerateRandomPrefabs(2, 4, AllCactusTextures, 0, 0, Height-HeightOffsetDown-12, HeightOffsetDown-12);
        GenerateRandomPrefabs(80, 140, AllTreeTextures, 0, 0, 0, HeightOffsetDown);
        GenerateRandomPrefabs(10, 30, AllBushTextures, 0, 0, 0, HeightOffsetDown);
        GenerateRandomPrefabs(20, 30, AllGrassTextures, 0, 0, 0, HeightOffsetDown);
        GenerateRandomPrefabs(0, 2, AllMossTextures, 0, 0, 0, HeightOffsetDown);
        GenerateRandomPrefabs(2, 5, AllCageTextures, 0, 0, Height-HeightOffsetDown + 20, 0);
        GenerateRandomPrefabs(1, 1, TrunkTextures, 0, 0, Height - HeightOffsetDown -34, HeightOffsetDown - 34);
    }

    //this function will include the logic of how the tiles will behave depending time passing
    //behaviours: liquids will fall, cave blocks will fall, fire will spread
    void BlockLogic()
    {
        // Every cell is checked on each tick (10000 with the defaults), updated in place, rows
        // bottom-up within columns left to right. A change is therefore seen by cells later in the
        // same pass.
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                Vector3 CellWorldPos = TileMap.GetComponent<Tilemap>().CellToWorld(new Vector3Int(i, j, 0));
                Vector3 disToPlayer = CellWorldPos - Player.transform.position;
                //spawn enemy
                SpawnEnemies(i, j, CellWorldPos, disToPlayer);

                //liquid logic
                CycleLiquids(i, j, CellWorldPos, disToPlayer);

                //cave dirt falling logic
                CycleBlocks(i, j, CellWorldPos, disToPlayer);
            }

        }
    }

    //remove all the null objects from the all enemies list
    public void RemoveAllEmptyIndexFromAllEnemiesList()
    {
        // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
        // Destroyed Unity objects compare equal to null.
        for (int i = AllEnemies.Count-1; i > -1; i--)
        {
            if (AllEnemies[i] == null)
            {
                AllEnemies.RemoveAt(i);
            }
        }
    }

    //this function will handle how the enemies spawn around the map
    void SpawnEnemies(int i, int j, Vector3 CellWorldPos, Vector3 DispToPlayer)
    {
        // With the defaults, only rows below 20.
        if (j < Height-HeightOffsetDown-30)
        {
            if (DispToPlayer.magnitude < 15f && DispToPlayer.magnitude > 8f && AllEnemies.Count < 40 && BlockArrays[i].Blocks[j].GetBlockType() == 0) //checks if distance to player is close enough, checks if enemy count is less than 40, and finally checks if the current block is air
            {
                if (Random.Range(0, 1000) > 998) // 1/1000 chance to spawn at any particular block that meets the other conditions
                {
                    // Purges destroyed entries so the cap of 40 counts only live enemies on later
                    // checks.
                    RemoveAllEmptyIndexFromAllEnemiesList();

                    GameObject enemy = Instantiate(EnemyPrefab, CellWorldPos, Quaternion.identity, EnemiesContainer.transform);
                    int NewEnemyVariant;
                    // 85% variant 0, 15% variant 1.
                    if (Random.Range(0,100) < 85)
                    {
                        NewEnemyVariant = 0;
                    } else
                    {
                        NewEnemyVariant = 1;
                    }
                    enemy.GetComponent<EnemyScript>().EnemyVariant = NewEnemyVariant;
                    enemy.name = "Enemy Variant(" + enemy.GetComponent<EnemyScript>().EnemyVariant + ")";
                    AllEnemies.Add(enemy);
                }
            }
        }
        
    }

    //this function will handle how the blocks behave
    void CycleBlocks(int i, int j, Vector3 CellWorldPos, Vector3 DispToPlayer)
    {
        //dirt logic
        
        // True if there is anything other than air or water above
        bool loose = false;
        if (j + 1 > 0 && j + 1 < Height &&
            BlockArrays[i].Blocks[j + 1].GetBlockType() != 0 && BlockArrays[i].Blocks[j + 1].GetBlockType() != 4)
        {
            // This makes sure the current block is dirt and not cave dirt. If it's already cave dirt we want to avoid reassigning it (even though it'd be no change)
            loose = true;
            // Dirt under any block other than 0 or water becomes cave dirt, which is not
            // flammable.
            if (BlockArrays[i].Blocks[j].GetBlockType() == 2)
            {
                BlockArrays[i].Blocks[j].SetBlockType(5);
                UpdateTile(BlockArrays, i, j);
            }
        }

        if (DispToPlayer.magnitude < 10f)
        {
            bool WaterBlockAbove = false;
            bool MossBlockAround = false;
            bool FireBlockAround = false;

            for (int a = -1; a < 2; a++)
            {
                for (int b = -1; b < 2; b++)
                {
                    // Index 0 is skipped here as well. The centre cell is included, so a block's
                    // own fire or moss counts as "around".
                    if (i + a > 0 && i + a < Width && j + b > 0 && j + b < Height)
                    {
                        //cave dirt block with no support has a chance to regain support if a dirt block is next to it
                        if (BlockArrays[i].Blocks[j].GetBlockType() == 5 && !loose && BlockArrays[i + a].Blocks[j + b].GetBlockType() == 2)
                        {
                            // 4% for each matching neighbour on each tick.
                            if (Random.Range(0, 100) > 95)
                            {
                                BlockArrays[i].Blocks[j].SetBlockType(2);
                                UpdateTile(BlockArrays, i, j);
                            }
                        }

                        //check if there is water above
                        if (BlockArrays[i + a].Blocks[j + b].GetBlockType() == 4 && a == 0 && b == 1)
                        {
                            WaterBlockAbove = true;
                        }

                        //check if there is fire around (for fire)
                        if (BlockArrays[i + a].Blocks[j + b].GetIsOnFire())
                        {
                            FireBlockAround = true;
                        }

                        //check if there is moss around (for moss)
                        if (BlockArrays[i + a].Blocks[j + b].GetBlockType() == 9)
                        {
                            MossBlockAround = true;
                        }
                    }
                }
            }

            //if a block is on fire and there is water above it, extinguish the fire first
            if (BlockArrays[i].Blocks[j].GetIsOnFire() & WaterBlockAbove)
            {
                BlockArrays[i].Blocks[j].SetIsOnFire(false);
                UpdateTile(BlockArrays, i, j);
            }

            //if there is moss around at least a tile
            if (MossBlockAround)
            {
                if (BlockArrays[i].Blocks[j].GetBlockType() == 2 || BlockArrays[i].Blocks[j].GetBlockType() == 5)
                {
                    // A 29% chance per tick.
                    if (Random.Range(0, 100) > 70)
                    {
                        BlockArrays[i].Blocks[j].SetBlockType(9);
                        UpdateTile(BlockArrays, i, j);
                    }
                }

            }

            //try to spread towards all the adjacent ones
            if (FireBlockAround && BlockArrays[i].Blocks[j].GetIsFlammable())
            {
                // A 9% chance per tick.
                if (Random.Range(0, 100) > 90)
                {
                    BlockArrays[i].Blocks[j].SetIsOnFire(true);
                    UpdateTile(BlockArrays, i, j);
                }
            }

            //if the block is on fire, i.e. there is a fire in the coord, try to destroy itself
            if (BlockArrays[i].Blocks[j].GetIsOnFire())
            {
                // A 4% chance per tick. Dirt and moss turn to cave dirt and wood burns away;
                // SetBlockType also clears the fire.
                if (Random.Range(0, 100) > 95)
                {
                    if (BlockArrays[i].Blocks[j].GetBlockType() == 2 || BlockArrays[i].Blocks[j].GetBlockType() == 9)
                    {
                        BlockArrays[i].Blocks[j].SetBlockType(5);
                    }

                    if (BlockArrays[i].Blocks[j].GetBlockType() == 6)
                    {
                        BlockArrays[i].Blocks[j].SetBlockType(0);
                    }
                    UpdateTile(BlockArrays, i, j);
                }
            }
        }
    }

    //this function handles how liquids behave
    void CycleLiquids(int i, int j, Vector3 CellWorldPos, Vector3 DispToPlayer)
    {
        //liquids logic
        if (DispToPlayer.magnitude < 40f)
        {
            //check if the current block is air
            if (BlockArrays[i].Blocks[j].GetBlockType() == 0)
            {
                // About 49% of the time it pulls water from above, about 25% from the right, and
                // about 26% from the left.
                if (Random.Range(0, 100) > 50) //this is so that if there are many liquids around, it won't all go in one side but in a more dispersed fashion
                {
                    // A swap with the cell above. Because rows are scanned bottom-up, a falling
                    // column drops one row per tick.
                    if (j + 1 > 0 && j + 1 < Height && BlockArrays[i].Blocks[j + 1].GetBlockType() == 4) //check if there is any water block above and check if it is water
                    {
                        BlockArrays[i].Blocks[j].SetBlockType(4);
                        BlockArrays[i].Blocks[j + 1].SetBlockType(0);
                        UpdateTile(BlockArrays, i, j);
                        UpdateTile(BlockArrays, i, j + 1);
                    }
                }
                else if (Random.Range(0, 100) > 50)
                {
                    if (i + 1 > 0 && i + 1 < Width && BlockArrays[i + 1].Blocks[j].GetBlockType() == 4) //check if there is any water on the right
                    {
                        BlockArrays[i].Blocks[j].SetBlockType(4);
                        BlockArrays[i + 1].Blocks[j].SetBlockType(0);
                        UpdateTile(BlockArrays, i, j);
                        UpdateTile(BlockArrays, i + 1, j);
                    }
                }
                else
                {
                    if (i - 1 > 0 && i - 1 < Width && BlockArrays[i - 1].Blocks[j].GetBlockType() == 4) //check if there is any water on the left
                    {
                        BlockArrays[i].Blocks[j].SetBlockType(4);
                        BlockArrays[i - 1].Blocks[j].SetBlockType(0);
                        UpdateTile(BlockArrays, i, j);
                        UpdateTile(BlockArrays, i - 1, j);
                    }
                }
            }
            
        }
    }

    //function to check if the input vector3 is in a "liquid"
    public bool IsInLiquid(Vector3 Pos)
    {
        // The front layer shares cell coordinates with the block array.
        Vector3Int CurrentCell = TileMapFrontLayer.GetComponent<Tilemap>().WorldToCell(Pos); //this will return the coord that the input is in relation to the tilemap
        bool Inliquid = false;
        if (CurrentCell.x > 0 && CurrentCell.x < Width && CurrentCell.y > 0 && CurrentCell.y < Height && BlockArrays[CurrentCell.x].Blocks[CurrentCell.y].GetBlockType() == 4)
        {
            Inliquid = true;
        }

        return Inliquid;

    }

    // Update is called once per frame
    void Update()
    {
        //BlockLogicTimer is to increase performance of the block logic
        BlockLogicTimer -= Time.deltaTime;
        // Block logic runs at most five times a second. Any leftover time is dropped when the
        // timer resets.
        if (BlockLogicTimer <= 0)
        {
            BlockLogicTimer = 0.2f;
            BlockLogic();
        }

        AllEnemiesSetTimer -= Time.deltaTime;
        if (AllEnemiesSetTimer <= 0)
        {
            AllEnemiesSetTimer = 1f;
        }

    }
}
