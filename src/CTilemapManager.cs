/*
 * Builds each level from tilemap data and answers grid questions about the current level. Awake
 * loads every level Grid prefab from Resources, reports how many there are to CGameManager and
 * keeps the list. changeLevel clears the previous level, instantiates the chosen prefab, turns
 * each tile whose name matches a BlockType into a block through CBlockManager, hides the clone and
 * moves the main camera. The lookup methods then convert world positions to cells of that clone,
 * check the four neighbouring cells of its tilemap and return world positions to the golem. A
 * static instance is shared by all callers, and changeLevel must run before the lookups or
 * getCurrent have a tilemap to read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class CTilemapManager : MonoBehaviour
{
    public int _level = 2;

    //Golem references
    private CGolem _golem;

    //Block Managment
    private static CTilemapManager _inst;
    /// <summary>
    /// Lazily creates the manager when none exists. AddComponent runs Awake at once, and Awake
    /// stores the new component in _inst, so later calls return the same object.
    /// </summary>
    public static CTilemapManager Inst { 
        get
        {
            if (_inst == null)
            {
                GameObject _newManager = new GameObject("TilemapManager");
                CTilemapManager manager = _newManager.AddComponent<CTilemapManager>();
                return manager;
            }
            else
                return _inst;
        }
    }

    /// <summary>
    /// Taken from CBlockManager.Inst in Awake and used by generateWorld to spawn blocks.
    /// </summary>
    private CBlockManager _blockManager;

    //Tilemap
    private Tilemap _myTilemap;

    //Grid Managment
    private List<Grid> _allGrids;

    /// <summary>
    /// The live clone of the current level's prefab, not the prefab itself. It is null before the
    /// first changeLevel and after deleteLevel.
    /// </summary>
    private Grid _currentLevelGrid;
    /// <summary>
    /// Scratch target for the Enum.TryParse in generateWorld. It is overwritten for every tile.
    /// </summary>
    private BlockType _thisBlock;

    /// <summary>
    /// The main camera's rotation as it was in Awake. adjustCamera resets to it before each level
    /// and uses it for levels without their own entry.
    /// </summary>
    private Quaternion _initialRotation;

    void Awake()
    {
        // Read before the duplicate check, so a duplicate manager also touches Camera.main before
        // it destroys itself.
        _initialRotation = Camera.main.transform.rotation;
        // A second manager destroys its whole GameObject and returns early, so it never loads
        // levels or replaces _inst.
        if(_inst != null && _inst != this)
        {
            Destroy(gameObject);
            return;
        }

        _inst = this;
        _blockManager = CBlockManager.Inst;
        _allGrids = new List<Grid>();
        
        //Grids
        Grid[] _loadedLevels = Resources.LoadAll<Grid>("Levels");
        // The level count comes from the number of Grid assets found in the Levels resource
        // folder.
        CGameManager.Inst.setLevelAmount(_loadedLevels.Length);
        foreach (Grid level in _loadedLevels)
        {
            _allGrids.Add(level);
        }  

    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public Tilemap getCurrent()
    {
        // Reads through the static instance. It is null until changeLevel has set a tilemap.
        return _inst._myTilemap;
    }

    private Grid getCurrentLevelGrid(int aLevel)
    {
        // Level numbers are 1-based, so level 1 maps to index 0. A level of 0 or above the loaded
        // count throws from the List indexer.
        return _allGrids[aLevel-1];
        
    }

    /// <summary>
    /// Every place comes from loadMap, so each one has a tile and GetTile returns a tile whose name
    /// can be parsed.
    /// </summary>
    private void generateWorld(List<Vector3> aAvailablePlaces, Tilemap aTileMap)
    {
        for (int i = 0; i < aAvailablePlaces.Count; i++)
        {
            Vector3 place = aAvailablePlaces[i];
            // The tile's asset name must match a BlockType member exactly, case included. Tiles
            // with other names are skipped and spawn nothing.
            if(System.Enum.TryParse(aTileMap.GetTile(aTileMap.WorldToCell(place)).name,out _thisBlock))
            {
                _blockManager.generateBlock(_thisBlock, place);
            }
        }
    }

    /// <summary>
    /// Stored only so that deleteLevel can destroy this golem when the level changes.
    /// </summary>
    public void leaveGolem(CGolem golem)
    {
        _golem = golem;
    }

    /// <summary>
    /// Destroys the level clone, the golem and all blocks. Each reference is cleared, so a second
    /// call only repeats the CBlockManager call.
    /// </summary>
    public void deleteLevel()
    {
        if(_currentLevelGrid != null)
        {
            Destroy(_currentLevelGrid.gameObject);
            _currentLevelGrid = null;
        }

        if(_golem != null)
        {
            Destroy(_golem.gameObject);
            _golem = null;
        }

        CBlockManager.Inst.destroyAll();
    }

    public void changeLevel(int aLevel)
    {
        // Clears the old level first so its blocks and golem are gone before the new level's
        // blocks are generated.
        deleteLevel();

        _currentLevelGrid = getCurrentLevelGrid(aLevel);
        if(_currentLevelGrid != null)
        {
            // Replaces the prefab reference with a scene clone, so deleteLevel later destroys only
            // the clone.
            _currentLevelGrid = Instantiate(_currentLevelGrid);
            Tilemap tilemap = _currentLevelGrid.transform.GetComponentInChildren<Tilemap>();
            // Stored before the world is generated because the lookup methods read the tilemap
            // through _inst.
            _inst._myTilemap = tilemap;
            generateWorld(loadMap(tilemap), tilemap);
            // The clone is hidden after its tiles have been turned into blocks. It stays
            // referenced, because the lookup methods convert positions through it.
            _currentLevelGrid.gameObject.SetActive(false);
        }

        //Camera Positions
        adjustCamera(aLevel);
    }

    /// <summary>
    /// Places the main camera with hand-tuned values for levels 1 to 10. Any other level gets the
    /// default position and the rotation captured in Awake.
    /// </summary>
    private void adjustCamera(int aLevel)
    {
        //Better to do this per level not splitting it
        Camera.main.transform.rotation = _initialRotation;
        //Second try using manual angle
        
        
        switch (aLevel)
        {
            case 1:
                Camera.main.transform.position = new Vector3(89, 11, 120.5f);
                Camera.main.transform.rotation = new Quaternion(0.3f, -0.7f, 0.3f, 0.7f);
                break;
            case 2:
                Camera.main.transform.position = new Vector3(85, 10, 120);
                Camera.main.transform.rotation = new Quaternion(0.3f, -0.6f, 0.3f, 0.6f);
                break;
            case 3:
                Camera.main.transform.position = new Vector3(104.03f, 14.14f, 122.42f);
                Camera.main.transform.rotation = new Quaternion(0.3f, -0.7f, 0.3f, 0.7f);
                break;
            case 4:
                Camera.main.transform.position = new Vector3(90f, 10.37f, 121.61f);
                Camera.main.transform.rotation = new Quaternion(0.3f, -0.7f, 0.3f, 0.7f);
                break;
            case 5:
                Camera.main.transform.position = new Vector3(86.51f, 13.62f, 124f);
                Camera.main.transform.rotation = new Quaternion(0.4f, -0.6f, 0.4f, 0.6f);
                break;
            case 6:
                Camera.main.transform.position = new Vector3(87.2f, 13.75f, 121.5f);
                Camera.main.transform.rotation = new Quaternion(0.4f, -0.6f, 0.4f, 0.6f);
                break;
            case 7:
                Camera.main.transform.position = new Vector3(87.76f, 14.47f, 123.41f);
                Camera.main.transform.rotation = new Quaternion(0.3f, -0.6f, 0.3f, 0.6f);
                break;
            case 8:
                Camera.main.transform.position = new Vector3(86.82f, 15.43f, 127.75f);
                Camera.main.transform.rotation = new Quaternion(0.4f, -0.6f, 0.4f, 0.6f);
                break;
            case 9:
                Camera.main.transform.position = new Vector3(85.3f, 16.64f, 125.54f);
                Camera.main.transform.rotation = new Quaternion(0.4f, -0.6f, 0.4f, 0.6f);
                break;
            case 10:
                Camera.main.transform.position = new Vector3(84.09f, 21.54f, 129.86f);
                Camera.main.transform.rotation = new Quaternion(0.4f, -0.6f, 0.4f, 0.6f);
                break;
            default:
                Camera.main.transform.position = new Vector3(92, 11, 120.5f);
                Camera.main.transform.rotation = _initialRotation;
                break;
        }
        
    }

    /// <summary>
    /// Get position of direction tile next to the passed tile and return it's position to Golem
    /// </summary>
    /// <param name="aPos"></param>
    /// <returns></returns>
    public Vector3 getDirectionTilePosition(Vector3 aPos)
    {
        // The cell of aPos is checked in the order right, left, up, down, and the first neighbour
        // holding a Direction tile wins. For example, in cell (3,5) with Direction tiles at (4,5)
        // and (3,6), the result is (4,5).
        Vector3Int _posToCheck = Vector3Int.zero;
        _posToCheck = _inst._currentLevelGrid.WorldToCell(aPos);
        Vector3Int _posRight = new Vector3Int(_posToCheck.x + 1, _posToCheck.y, _posToCheck.z);
        Vector3Int _posLeft = new Vector3Int(_posToCheck.x - 1, _posToCheck.y, _posToCheck.z);
        Vector3Int _posUp = new Vector3Int(_posToCheck.x, _posToCheck.y + 1, _posToCheck.z);
        Vector3Int _posDown = new Vector3Int(_posToCheck.x, _posToCheck.y - 1, _posToCheck.z);
        // An empty cell is parsed as "None". If a parse fails, the out value is the enum's zero
        // value.
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posRight))? _inst._myTilemap.GetTile(_posRight).name : "None" ), out BlockType _rightBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posLeft)) ? _inst._myTilemap.GetTile(_posLeft).name : "None"), out BlockType _leftBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posUp)) ? _inst._myTilemap.GetTile(_posUp).name : "None"), out BlockType _upBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posDown)) ? _inst._myTilemap.GetTile(_posDown).name : "None"), out BlockType _downBlock);
        BlockType _dirBlock = BlockType.Direction;

        // When no neighbour matches, the cell of aPos itself is returned.
        Vector3Int _dirPos = (_rightBlock == _dirBlock) ? _posRight : (_leftBlock == _dirBlock) ? _posLeft : (_upBlock == _dirBlock) ? _posUp : (_downBlock == _dirBlock) ? _posDown : _posToCheck;
        
        // CellToWorld gives the cell's origin corner, not its centre.
        return _inst._myTilemap.CellToWorld((_dirPos));        
    }

    /// <summary>
    /// Get position of Hole Direction tile next to the passed tile and return it's position to Golem
    /// </summary>
    /// <param name="aPos"></param>
    /// <returns></returns>
    public Vector3 getHoleDirectionTilePosition(Vector3 aPos)
    {
        // Same neighbour search as getDirectionTilePosition, but it matches HoleDirection tiles.
        Vector3Int _posToCheck = Vector3Int.zero;
        _posToCheck = _inst._currentLevelGrid.WorldToCell(aPos);
        Vector3Int _posRight = new Vector3Int(_posToCheck.x + 1, _posToCheck.y, _posToCheck.z);
        Vector3Int _posLeft = new Vector3Int(_posToCheck.x - 1, _posToCheck.y, _posToCheck.z);
        Vector3Int _posUp = new Vector3Int(_posToCheck.x, _posToCheck.y + 1, _posToCheck.z);
        Vector3Int _posDown = new Vector3Int(_posToCheck.x, _posToCheck.y - 1, _posToCheck.z);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posRight)) ? _inst._myTilemap.GetTile(_posRight).name : "None"), out BlockType _rightBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posLeft)) ? _inst._myTilemap.GetTile(_posLeft).name : "None"), out BlockType _leftBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posUp)) ? _inst._myTilemap.GetTile(_posUp).name : "None"), out BlockType _upBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posDown)) ? _inst._myTilemap.GetTile(_posDown).name : "None"), out BlockType _downBlock);
        BlockType _dirBlock = BlockType.HoleDirection;

        Vector3Int _dirPos = (_rightBlock == _dirBlock) ? _posRight : (_leftBlock == _dirBlock) ? _posLeft : (_upBlock == _dirBlock) ? _posUp : (_downBlock == _dirBlock) ? _posDown : _posToCheck;

        return _inst._myTilemap.CellToWorld((_dirPos));
    }

    /// <summary>
    /// Get position of right tile next to the passed tile and return it's position to Golem
    /// </summary>
    /// <param name="aPos"></param>
    /// <returns></returns>
    public Vector3 getRightSideTile(Vector3 aPos, Vector3 aDir)
    {
        Vector3Int _posToCheck = Vector3Int.zero;
        // A direction along the world x axis is reversed, and any other direction is kept.
        // Vector3's == is Unity's approximate comparison.
        Vector3 dirFixed = ((Vector3.right.normalized == aDir) || (Vector3.right.normalized == - aDir)) ?  - aDir : aDir;
        // Steps two units back along dirFixed and snaps that point to a cell. For aDir (1,0,0),
        // dirFixed is (-1,0,0) and the point is aPos + (2,0,0). For aDir (0,0,1), the point is
        // aPos - (0,0,2).
        _posToCheck = _inst._currentLevelGrid.WorldToCell(aPos - dirFixed.normalized *2);
        return _inst._myTilemap.CellToWorld((_posToCheck));
    }

    public Vector3 getHoleTilePosition(Vector3 aPos)
    {
        // The search matches HoleDirection tiles in the same right, left, up, down order as
        // getHoleDirectionTilePosition.
        Vector3Int _posToCheck = Vector3Int.zero;
        _posToCheck = _inst._currentLevelGrid.WorldToCell(aPos);
        Vector3Int _posRight = new Vector3Int(_posToCheck.x + 1, _posToCheck.y, _posToCheck.z);
        Vector3Int _posLeft = new Vector3Int(_posToCheck.x - 1, _posToCheck.y, _posToCheck.z);
        Vector3Int _posUp = new Vector3Int(_posToCheck.x, _posToCheck.y + 1, _posToCheck.z);
        Vector3Int _posDown = new Vector3Int(_posToCheck.x, _posToCheck.y - 1, _posToCheck.z);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posRight)) ? _inst._myTilemap.GetTile(_posRight).name : "None"), out BlockType _rightBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posLeft)) ? _inst._myTilemap.GetTile(_posLeft).name : "None"), out BlockType _leftBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posUp)) ? _inst._myTilemap.GetTile(_posUp).name : "None"), out BlockType _upBlock);
        System.Enum.TryParse(((_inst._myTilemap.HasTile(_posDown)) ? _inst._myTilemap.GetTile(_posDown).name : "None"), out BlockType _downBlock);
        BlockType _dirBlock = BlockType.HoleDirection;

        Vector3Int _dirPos = (_rightBlock == _dirBlock) ? _posRight : (_leftBlock == _dirBlock) ? _posLeft : (_upBlock == _dirBlock) ? _posUp : (_downBlock == _dirBlock) ? _posDown : _posToCheck;

        return _inst._myTilemap.CellToWorld((_dirPos));
    }

    /// <summary>
    /// Collects the world position of every occupied cell within the tilemap's cellBounds. x runs
    /// in the outer loop and y in the inner loop, both with an exclusive upper bound. For bounds x
    /// 0..2 and y 0..1, cells (0,0) and (1,0) are checked.
    /// </summary>
    private List<Vector3> loadMap(Tilemap aTilemap)
    {
        List<Vector3> _possibleTiles = new List<Vector3>();
		int _yMax = aTilemap.cellBounds.yMax;
		int _xMax = aTilemap.cellBounds.xMax;
		for (int _x = aTilemap.cellBounds.xMin; _x < _xMax; _x++)
		{
		    for (int _y = aTilemap.cellBounds.yMin; _y < _yMax; _y++)
		    {
                // The z index is taken from the tilemap transform's y position, truncated toward
                // zero by the int cast, so a y of 1.7 gives z 1.
                Vector3Int _pos = new Vector3Int(_x, _y, (int)aTilemap.transform.position.y);
                Vector3 _place = aTilemap.CellToWorld(_pos);
                if (aTilemap.HasTile(_pos))
                {
                    _possibleTiles.Add(_place);
                }
            }
        }
        return _possibleTiles;
    }
}
