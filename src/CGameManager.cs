/*
 * Keeps one shared instance of the game state. It tracks the current, unlocked and total level
 * counts and holds the scene's door, golem, menu and background once they register. It opens the
 * door when no villagers remain, and drives level changes, wins and losses through the tilemap
 * manager, the mouse controller, the menu and Time.timeScale.
 */
using System.Collections.Generic;
using UnityEngine;

public class CGameManager : MonoBehaviour
{
    public static CGameManager Inst
    {

        // With no instance yet, a new GameObject gets this component; AddComponent runs Awake at
        // once, which stores it in _inst, so later reads return that same object.
        get
        {
            if (_inst == null)
            { return new GameObject("GameManager").AddComponent<CGameManager>(); }
            else
            { return _inst; }

        }
    }

    private int _currentLevel = 1;
    private int _levelAmount;
    private int _levelsUnlocked = 1;

    List<GameObject> _villagers = new List<GameObject>();
    private bool _villagersExist;
    private static CGameManager _inst;

    private CEndDoorBlock _door;
    private CGolem _golem;
    private CMainMenu _menu;
    private CBackground _bckGround;

    void Awake()
    {
        // A second manager destroys its own object, so only the first registered one survives.
        if (_inst != null && _inst != this)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }

        _inst = this;

        Application.targetFrameRate = 60;
    }

    void Start()
    {
    }

    public void newVillagerCreated(GameObject vil)
    {
        _villagers.Add(vil);
        _villagersExist = true;
    }

    public void leaveDoor(CEndDoorBlock door)
    {
        if (_door != null)
        {
            _door = null;
        }

        _door = door;
    }

    public void leaveGolem(CGolem golem)
    {
        if (_golem != null)
        {
            _golem = null;
        }

        _golem = golem;
    }

    public void leaveMenu(CMainMenu menu)
    {
        if (_menu != null)
        {
            _menu = null;
        }

        _menu = menu;

        // Menu and background can register in either order: whichever arrives second hands the
        // background to the menu.
        if (_bckGround != null)
        {
            _menu.leaveBk(_bckGround);
        }
    }

    public void leaveBackground(CBackground bckGround)
    {
        if (_bckGround != null)
        {
            _bckGround = null;
        }

        _bckGround = bckGround;

        if (_menu != null) 
        {
            _menu.leaveBk(_bckGround);
        }
    }

    public void villagerPickedUp(GameObject vil)
    {
        _villagers.Remove(vil);
    }

    // Update is called once per frame
    void Update()
    {
        // Once every registered villager has been picked up, the door is opened and then
        // forgotten, so the open state is set only once per registered door.
        if (_villagers.Count == 0)
        {
            if (_door != null)
            {
                _door.setState(CEndDoorBlock.STATE_OPEN);
            }
            _door = null;
        }
    }


    public void setLevelAmount(int aLvl)
    {
        _levelAmount = aLvl;
    }

    public int getLevelAmount()
    {
        return _levelAmount;
    }

    private void unlockNewLevel()
    {
        // Only passing the newest unlocked level unlocks the next one, up to the level total.
        if (_currentLevel == _levelsUnlocked && _levelsUnlocked < _levelAmount)
        { _levelsUnlocked++; }
    }

    public int getUnlockedLevels()
    {
        return _levelsUnlocked;
    }

    public void setCheatMode()
    {
        _levelsUnlocked = _levelAmount;
    }

    public void setCurrent(int aLevel)
    {
        _currentLevel = aLevel;
    }

    public void changeLevel(int aLevel)
    {
        CMouseController.Inst.enableDoors();
        Time.timeScale = 1;
        _villagers.Clear();
        Inst.setCurrent(aLevel);
        CTilemapManager.Inst.changeLevel(aLevel);
    }

    public void golemEscaped()
    {
        Time.timeScale = 0;
        CMouseController.Inst.disableDoors();
        // This runs before continueNextLevel advances the counter: with 5 levels, 3 unlocked and
        // level 3 passed, unlocked becomes 4, so the next call loads level 4.
        unlockNewLevel();

        _menu.SetState(CMainMenu.STATE_LEVEL_PASSED);
    }

    public void golemFell()
    {
        Time.timeScale = 0f;
        CMouseController.Inst.disableDoors();

        _menu.SetState(CMainMenu.STATE_LOST_LEVEL);
    }

    public void continueNextLevel()
    {
        CMouseController.Inst.enableDoors();
        _currentLevel++;
        // Past the total or the unlocked count, the counter is still advanced, but no level loads
        // and the time scale is left as it was.
        if (_currentLevel <= _levelAmount && _currentLevel <= _levelsUnlocked)
        {
            Time.timeScale = 1;
            CTilemapManager.Inst.changeLevel(_currentLevel);
        }
    }

    public int getCurrentLevel()
    {
        return _currentLevel;
    }

    public void accelerateGolem()
    {
        Time.timeScale = 2;
    }

    public void decelerateGolem()
    {
        Time.timeScale = 1;
    }

    public void goToMenu()
    {
        _villagers.Clear();
        CTilemapManager.Inst.deleteLevel();
    }




}
