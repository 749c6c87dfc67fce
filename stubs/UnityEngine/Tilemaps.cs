// Stand-in for UnityEngine.Grid/GridLayout and UnityEngine.Tilemaps: rectangular cells, tiles kept as a serialized cell list.
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class GridLayout : Behaviour
    {
        public Vector3 cellSize => LayoutCellSize;
        public Vector3 cellGap => LayoutCellGap;
        internal virtual Vector3 LayoutCellSize => new Vector3(1f, 1f, 0f);
        internal virtual Vector3 LayoutCellGap => Vector3.zero;

        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 local = transform.InverseTransformPoint(worldPosition);
            Vector3 pitch = cellSize + cellGap;
            return new Vector3Int(Cell(local.x, pitch.x), Cell(local.y, pitch.y), Cell(local.z, pitch.z));
        }

        public Vector3 CellToWorld(Vector3Int cellPosition)
        {
            return transform.TransformPoint(CellToLocal(cellPosition));
        }

        public Vector3 CellToLocal(Vector3Int cellPosition)
        {
            Vector3 pitch = cellSize + cellGap;
            return new Vector3(cellPosition.x * pitch.x, cellPosition.y * pitch.y, cellPosition.z * pitch.z);
        }

        public Vector3 GetCellCenterWorld(Vector3Int position)
        {
            Vector3 size = cellSize;
            return transform.TransformPoint(CellToLocal(position) + new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f));
        }

        private static int Cell(float value, float pitch)
        {
            return pitch > 0f ? Mathf.FloorToInt(value / pitch + 1e-5f) : 0;
        }
    }

    public class Grid : GridLayout
    {
        [SerializeField] private Vector3 m_CellSize = new Vector3(1f, 1f, 0f);
        [SerializeField] private Vector3 m_CellGap = Vector3.zero;

        public new Vector3 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public new Vector3 cellGap { get => m_CellGap; set => m_CellGap = value; }
        internal override Vector3 LayoutCellSize => m_CellSize;
        internal override Vector3 LayoutCellGap => m_CellGap;
    }
}

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// Empty in this stub. Unity's TileBase has the virtual RefreshTile, GetTileData and StartUp
    /// methods, which Tilemap calls when tiles are set, so tile subclasses get no such callbacks
    /// here.
    /// </summary>
    public abstract class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    /// <summary>
    /// Prefab JSON fills m_Cells (cell positions, e.g. [[0,0,0],[1,0,0]]) and optionally m_CellTiles (the tile at the
    /// same index; missing entries get one shared blank Tile). cellBounds starts compressed around the listed cells,
    /// grows with SetTile and shrinks only on CompressBounds, as in Unity.
    /// </summary>
    public sealed class Tilemap : GridLayout
    {
        private static Tile s_BlankTile;

        [SerializeField] private List<Vector3Int> m_Cells = new List<Vector3Int>();
        [SerializeField] private List<TileBase> m_CellTiles = new List<TileBase>();

        private Dictionary<Vector3Int, TileBase> _index;
        private List<Vector3Int> _indexedList;
        private int _indexedCount = -1;
        private BoundsInt _bounds;

        public Grid layoutGrid => GetComponentInParent<Grid>();
        internal override Vector3 LayoutCellSize => layoutGrid != null ? layoutGrid.cellSize : new Vector3(1f, 1f, 0f);
        internal override Vector3 LayoutCellGap => layoutGrid != null ? layoutGrid.cellGap : Vector3.zero;

        public BoundsInt cellBounds
        {
            get
            {
                Index();
                return _bounds;
            }
        }

        public bool HasTile(Vector3Int position)
        {
            return Index().ContainsKey(position);
        }

        public TileBase GetTile(Vector3Int position)
        {
            return Index().TryGetValue(position, out TileBase tile) ? tile : null;
        }

        public T GetTile<T>(Vector3Int position) where T : TileBase
        {
            return GetTile(position) as T;
        }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            Dictionary<Vector3Int, TileBase> index = Index();
            int at = m_Cells.IndexOf(position);
            if (tile == null)
            {
                if (at >= 0)
                {
                    m_Cells.RemoveAt(at);
                    if (at < m_CellTiles.Count)
                    {
                        m_CellTiles.RemoveAt(at);
                    }
                    index.Remove(position);
                }
            }
            else
            {
                while (m_CellTiles.Count < m_Cells.Count)
                {
                    m_CellTiles.Add(null);
                }
                if (at >= 0)
                {
                    m_CellTiles[at] = tile;
                }
                else
                {
                    m_Cells.Add(position);
                    m_CellTiles.Add(tile);
                    Grow(position);
                }
                index[position] = tile;
            }
            _indexedCount = m_Cells.Count;
        }

        public void CompressBounds()
        {
            Index();
            _bounds = Compressed();
        }

        // Rebuilds the lookup when the serialized list was replaced or refilled (loader, Instantiate).
        private Dictionary<Vector3Int, TileBase> Index()
        {
            if (_index != null && ReferenceEquals(_indexedList, m_Cells) && _indexedCount == m_Cells.Count)
            {
                return _index;
            }
            _index = new Dictionary<Vector3Int, TileBase>();
            for (int i = 0; i < m_Cells.Count; i++)
            {
                TileBase tile = i < m_CellTiles.Count ? m_CellTiles[i] : null;
                _index[m_Cells[i]] = tile != null ? tile : Blank();
            }
            _indexedList = m_Cells;
            _indexedCount = m_Cells.Count;
            _bounds = Compressed();
            return _index;
        }

        private BoundsInt Compressed()
        {
            if (_index.Count == 0)
            {
                return new BoundsInt(Vector3Int.zero, Vector3Int.zero);
            }
            Vector3Int min = new Vector3Int(int.MaxValue, int.MaxValue, int.MaxValue);
            Vector3Int max = new Vector3Int(int.MinValue, int.MinValue, int.MinValue);
            foreach (Vector3Int c in _index.Keys)
            {
                min = MinCell(min, c);
                max = MaxCell(max, c);
            }
            return new BoundsInt(min, max - min + Vector3Int.one);
        }

        private void Grow(Vector3Int cell)
        {
            if (_bounds.size.x == 0 || _bounds.size.y == 0 || _bounds.size.z == 0)
            {
                _bounds = new BoundsInt(cell, Vector3Int.one);
                return;
            }
            Vector3Int min = MinCell(_bounds.min, cell);
            Vector3Int max = MaxCell(_bounds.max, cell + Vector3Int.one);
            _bounds = new BoundsInt(min, max - min);
        }

        private static Vector3Int MinCell(Vector3Int a, Vector3Int b)
        {
            return new Vector3Int(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
        }

        private static Vector3Int MaxCell(Vector3Int a, Vector3Int b)
        {
            return new Vector3Int(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
        }

        private static Tile Blank()
        {
            if (s_BlankTile == null)
            {
                s_BlankTile = ScriptableObject.CreateInstance<Tile>();
                s_BlankTile.name = "Tile";
            }
            return s_BlankTile;
        }
    }
}
