// Stand-in for the Unity engine, written from its callers: the camera, sprites, textures, UI and tilemaps.
// Nothing is drawn; the host reads the state (the tiles, the texts) to show the game.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // Orthographic, on an 800 x 600 pixel screen whose centre is the camera's x and y.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize / 300f;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - 400f) * unitsPerPixel, centre.y + (position.y - 300f) * unitsPerPixel, centre.z + position.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// An x past the width reads from the next row and coordinates outside the array throw,
        /// while Unity clamps or repeats them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class RawImage : Component { }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class TilemapCollider2D : Component { }

    public class Tilemap : Component
    {
        /// <summary>
        /// Settable per tilemap here; in Unity cellSize is read-only and comes from the parent
        /// Grid.
        /// </summary>
        public Vector3 cellSize = new Vector3(1f, 1f, 0f);
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position); else tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        public void ClearAllTiles() => tiles.Clear();

        public Vector3Int WorldToCell(Vector3 position) => new Vector3Int(
            (int)System.MathF.Floor((position.x - transform.position.x) / cellSize.x),
            (int)System.MathF.Floor((position.y - transform.position.y) / cellSize.y), 0);

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x * cellSize.x, cell.y * cellSize.y);

        // True when the box now covers a tile that the box before did not (boxes overlap cells, not touch them).
        internal bool Strikes((Vector2 min, Vector2 max) now, (Vector2 min, Vector2 max) before)
        {
            var (from, to) = Cells(now);
            var (fromBefore, toBefore) = Cells(before);
            for (int x = from.x; x <= to.x; x++)
            {
                for (int y = from.y; y <= to.y; y++)
                {
                    bool coveredBefore = x >= fromBefore.x && x <= toBefore.x && y >= fromBefore.y && y <= toBefore.y;
                    if (!coveredBefore && tiles.ContainsKey(new Vector3Int(x, y, 0))) return true;
                }
            }
            return false;
        }

        (Vector3Int, Vector3Int) Cells((Vector2 min, Vector2 max) box)
        {
            Vector3Int last = WorldToCell(box.max);
            Vector3 lastCorner = CellToWorld(last);
            return (WorldToCell(box.min), new Vector3Int(lastCorner.x == box.max.x ? last.x - 1 : last.x, lastCorner.y == box.max.y ? last.y - 1 : last.y, 0));
        }
    }
}
