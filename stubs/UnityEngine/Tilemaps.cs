// Stand-in for the Unity engine: Grid and Tilemap, cell size 1, cell swizzle XZY (cell x is
// world x, cell y is world z). A Tilemap's cells come from its "rows" data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GridLayout : Behaviour
    {
        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 p = worldPosition - transform.position;
            return new Vector3Int((int)Math.Floor(p.x), (int)Math.Floor(p.z), (int)Math.Floor(p.y));
        }

        // The cell's corner.
        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x, cell.z, cell.y);
    }

    public class Grid : GridLayout { }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tilemap : GridLayout
    {
        private static readonly Dictionary<string, TileBase> _named = new Dictionary<string, TileBase>();

        // The first row is the highest cell y, the last row y = 0; "." is an empty cell.
        public string[] rows = new string[0];
        [NonSerialized] private Dictionary<(int, int), TileBase> _tiles;

        private Dictionary<(int, int), TileBase> Tiles
        {
            get
            {
                if (_tiles != null) return _tiles;
                _tiles = new Dictionary<(int, int), TileBase>();
                for (int r = 0; r < rows.Length; r++)
                {
                    string[] cells = rows[r].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    for (int x = 0; x < cells.Length; x++)
                    {
                        if (cells[x] == ".") continue;
                        if (!_named.TryGetValue(cells[x], out TileBase tile))
                            _named[cells[x]] = tile = new TileBase { name = cells[x] };
                        _tiles[(x, rows.Length - 1 - r)] = tile;
                    }
                }
                return _tiles;
            }
        }

        public TileBase GetTile(Vector3Int position) => Tiles.TryGetValue((position.x, position.y), out TileBase tile) ? tile : null;
        public bool HasTile(Vector3Int position) => Tiles.ContainsKey((position.x, position.y));

        // From the lowest painted cell to one past the highest, as a compressed Unity tilemap.
        public BoundsInt cellBounds => new BoundsInt
        {
            xMin = Tiles.Keys.Select(k => k.Item1).DefaultIfEmpty(0).Min(),
            yMin = Tiles.Keys.Select(k => k.Item2).DefaultIfEmpty(0).Min(),
            xMax = Tiles.Keys.Select(k => k.Item1 + 1).DefaultIfEmpty(0).Max(),
            yMax = Tiles.Keys.Select(k => k.Item2 + 1).DefaultIfEmpty(0).Max()
        };
    }
}
