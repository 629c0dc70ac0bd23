/*
 * Builds and swaps the game's on-screen menus, one screen per integer state. SetState clears both
 * button lists, hides the backdrop, forwards the state to the registered background and then calls
 * one Create method. That method fills _menu, and for the level-select, win and lose screens also
 * _menuAux, with buttons whose callbacks call CGameManager and often SetState again. Awake must
 * run before any SetState call, because it creates both menus and finds the backdrop image. Start
 * then opens the main screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CMainMenu : MonoBehaviour
{

	public Sprite _miniSprite, _backSprite, _avatarSprite, _confirmSprite, _restartSprite, _accelerateSprite;
	public Sprite _customButtonSprite, _littleSprite, _TitleSprite;

	/// <summary>
	/// Anchor for the in-game menus (mini bar, options, level row). _mainMenuPosition is never
	/// reassigned here, so the main-style screens are always laid out around the zero vector.
	/// </summary>
	public Vector3 _menuPosition = Vector3.zero;
	private Vector3 _mainMenuPosition = Vector3.zero;

	/// <summary>
	/// Base size for main-screen buttons, e.g. "Start New Game" is 30 * 1.5 = 45 wide and 30 / 3.5
	/// ≈ 8.57 high.
	/// </summary>
	public float _mainMenuButtonSize = 30.0f;
	public float _mainMenuOffset = 75.0f;
	public float _menuOffset = 30.0f;
	/// <summary>
	/// Size of the small in-game buttons: 20x20 squares, or 30x16 on the options menu (1.5 and 0.8
	/// times this value).
	/// </summary>
	public float _buttonSize = 20.0f;

	/// <summary>
	/// Start offsets handed to AnimateIn: the options menu uses (0,-20,0), the level row uses the
	/// sideways (-20,0,0).
	/// </summary>
	public Vector3 _animOffset = Vector3.up * -20;
	public Vector3 _lateralAnimOffset = Vector3.right * -20;

	public float _animTime = 0.5f;
	public float _animDelay = 0.1f;

	private int _levelCount = 10;

	/// <summary>
	/// State codes passed to SetState and on to the background; a value not listed here leaves the
	/// screen with no buttons.
	/// </summary>
	public static int STATE_MINI = 0, STATE_OPTIONS = 1, STATE_LEVELS = 2, STATE_MAIN = 3, STATE_LEVELSELECT = 4, STATE_LEVEL_PASSED = 5, STATE_LOST_LEVEL = 6;

	private int _state;
	/// <summary>
	/// _menu holds the screen's main buttons; _menuAux holds only the separately positioned "Main
	/// Menu" button of the level-select, win and lose screens.
	/// </summary>
	private CMenu _menu;
	private CMenu _menuAux;

	private CBackground _backG;
	/// <summary>
	/// Backdrop found on this object or a child; only the win and lose screens show it.
	/// </summary>
	private Image _backImage;

	public Font DefaultFont;

	/// <summary>
	/// Cached only for the canvas-size log in Update.
	/// </summary>
	private RectTransform trans;

	private void Awake()
	{
		trans = GetComponent<RectTransform>();

		_menu = new CMenu();
		_menuAux = new CMenu();

		// The backdrop starts hidden, and SetState hides it again on every change.
		_backImage = GetComponentInChildren<Image>();
		_backImage.sprite = _littleSprite;
		_backImage.enabled = false;
		(_backImage.transform as RectTransform).sizeDelta = new Vector2(600, 500);

		// Registers this menu with the game manager during Awake, before Start shows the first
		// screen.
		CGameManager.Inst.leaveMenu(this);
	}

	/// <summary>
	/// Stores the background that later SetState calls forward each state to, replacing any
	/// previous one.
	/// </summary>
	public void leaveBk(CBackground bk)
	{
		if (_backG != null)
		{
			_backG = null;
		}

		_backG = bk;
	}

	private void Start()
	{
		// STATE_MAIN also calls goToMenu on the game manager before building the main screen.
		SetState(STATE_MAIN);
	}

	/// <summary>
	/// Clearing both lists first means no button from the previous screen survives. The backdrop is
	/// hidden here, and the win and lose builders re-enable it after this point.
	/// </summary>
	public void SetState(int aState)
	{
		_backImage.enabled = false;
		_menuAux.Clear();
		_menu.Clear();
		_state = aState;

		if (_backG != null)
		{
			// The background receives the new state before the buttons are rebuilt.
			_backG.SetState(aState);
		}

		if (_state == STATE_MINI)
		{
			_menuAux.Clear();
			CreateMiniMenu();
		}
		else if (_state == STATE_OPTIONS)
		{
			_menuAux.Clear();
			CreateOptionsMenu();
		}
		else if (_state == STATE_LEVELS)
		{
			_menuAux.Clear();
			CreateLevelMenu();
		}
		else if (_state == STATE_MAIN)
		{
			_menuAux.Clear();
			CGameManager.Inst.goToMenu();
			CreateMainMenu();
		}
		else if (_state == STATE_LEVELSELECT)
		{
			// _menuAux was already emptied at the top, and these three screens refill it with
			// their own "Main Menu" button.
			CreateSelectLevelMenu();
		}
		else if (_state == STATE_LEVEL_PASSED)
		{
			CreateWinMenu();
		}
		else if (_state == STATE_LOST_LEVEL)
		{
			CreateLoseMenu();
		}
	}

	private void Update()
	{
		// Pressing Space logs the canvas size, which helps when tuning the pixel sizes and offsets
		// above.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log("Canvas Width: " + trans.rect.width + " & Heigth: " + trans.rect.height);
		}
	}

	/// <summary>
	/// In-game bar: three square buttons in a horizontal row anchored to the top-right corner
	/// (1,1), spaced 30 * 2 = 60 apart.
	/// </summary>
	private void CreateMiniMenu()
	{
		_menu.Clear();

		CMenuButton miniButton = CMenuButton.Create("mini", OnMiniPressed).SetParent(transform).SetSprite(_miniSprite).SetSize(Vector2.one * _buttonSize).SetAnchor(new Vector2(1, 1));
		CMenuButton reload = CMenuButton.Create("restart", OnRestartPressed).SetParent(transform).SetSprite(_restartSprite).SetSize(Vector2.one * _buttonSize).SetAnchor(new Vector2(1, 1));
		// This is the only button given a release callback as well, so the golem is accelerated
		// while the button is held and decelerated when it is let go.
		CMenuButton accelerate = CMenuButton.Create("accelerate", OnAcceleratePressed, OnAccelerateReleased)
			.SetParent(transform).SetSprite(_accelerateSprite).SetSize(Vector2.one * _buttonSize).SetAnchor(new Vector2(1, 1));

		_menu.SetHorizontal(true);

		_menu.AddOption(miniButton);
		_menu.AddOption(reload);
		_menu.AddOption(accelerate);

		_menu.RecalculatePosition(_menuPosition, _menuOffset * 2);
	}

	/// <summary>
	/// Vertical options list spaced 30 * 1.1 = 33 apart and animated in from _animOffset. The last
	/// AnimateIn argument is false here and true for the level row.
	/// </summary>
	private void CreateOptionsMenu()
	{
		_menu.Clear();

		_menu.SetHorizontal(false);

		CMenuButton back = CMenuButton.Create("back", OnBackPressed).SetParent(transform).SetSprite(_backSprite).SetSize(new Vector2(_buttonSize * 1.5f, _buttonSize * 0.8f)).SetAnchor(new Vector2(1, 1));
		// All text buttons share the same RGB color, built from 0–255 channel values divided by
		// 255.
		CMenuButton mainMenu = CMenuButton.Create("avatar", OnMainMenuPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_buttonSize * 1.5f, _buttonSize * 0.8f)).SetAnchor(new Vector2(1, 1)).SetText("Main Menu").SetFont(DefaultFont).SetFontSize(12).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));
		CMenuButton levels = CMenuButton.Create("confirm", OnChangeLevelPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_buttonSize * 1.5f, _buttonSize * 0.8f)).SetAnchor(new Vector2(1, 1)).SetText("Level Select").SetFont(DefaultFont).SetFontSize(12).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));

		_menu.AddOption(back);
		_menu.AddOption(mainMenu);
		_menu.AddOption(levels);

		_menu.RecalculatePosition(_menuPosition, _menuOffset * 1.1f);

		_menu.AnimateIn(_animOffset, _animTime, _animDelay, false);
	}

	/// <summary>
	/// Vertical main list spaced 75 apart. The buttons shrink down the list: about 45x8.6, 27x6.9
	/// and 18x5.1. The fourth button is a plain square that calls setCheatMode.
	/// </summary>
	private void CreateMainMenu()
	{
		_menu.Clear();
		_menu.SetHorizontal(false);

		CMenuButton begin = CMenuButton.Create("newGame", OnNewGamePressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_mainMenuButtonSize * 1.5f, _mainMenuButtonSize / 3.5f)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Start New Game").SetFont(DefaultFont).SetFontSize(25).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));
		CMenuButton levelSelect = CMenuButton.Create("levelSelect", OnLevelSelectPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_mainMenuButtonSize * 0.9f, _mainMenuButtonSize / 3.5f * 0.8f)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Select Level").SetFont(DefaultFont).SetFontSize(20).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));
		CMenuButton exit = CMenuButton.Create("levelSelect", OnExitPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_mainMenuButtonSize * 0.6f, _mainMenuButtonSize / 3.5f * 0.6f)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Exit").SetFont(DefaultFont).SetFontSize(18).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));
		CMenuButton unlockAll = CMenuButton.Create("accelerate", OnUnlockAllPressed).SetParent(transform).SetSprite(_accelerateSprite).SetSize(Vector2.one * _buttonSize).SetAnchor(new Vector2(1, 1));

		_menu.AddOption(begin);
		_menu.AddOption(levelSelect);
		_menu.AddOption(exit);
		_menu.AddOption(unlockAll);

		_menu.RecalculatePosition(_mainMenuPosition, _mainMenuOffset);
	}

	/// <summary>
	/// Horizontal row with a back button followed by one button per level from getLevelAmount,
	/// labelled from 1 ("Level 1", "Level 2", …).
	/// </summary>
	private void CreateLevelMenu()
	{
		_menu.Clear();

		_menu.SetHorizontal(true);

		CMenuButton back = CMenuButton.Create("back", OnBackPressed).SetParent(transform).SetSprite(_backSprite).SetSize(Vector2.one * _buttonSize).SetAnchor(new Vector2(1, 1));
		_menu.AddOption(back);

		for (int i = 0; i < CGameManager.Inst.getLevelAmount(); i++)
		{
			// OnLevelPressed reads the number back from this label, so the label must stay in the
			// form "Level <number>".
			CMenuButton levels = CMenuButton.Create("select", OnLevelPressed).SetParent(transform).SetSize(Vector2.one * _buttonSize).SetAnchor(new Vector2(1, 1)).SetText("Level " + (i + 1)).SetFont(DefaultFont).SetFontSize(12).SetTextColor(Color.black);
			_menu.AddOption(levels);
		}

		_menu.RecalculatePosition(_menuPosition, _menuOffset);

		_menu.AnimateIn(_lateralAnimOffset, _animTime, _animDelay, true);
	}

	/// <summary>
	/// Grid-style level picker. The "Main Menu" button goes into _menuAux so that it is positioned
	/// on its own, and the level buttons are centered starting 75 below _mainMenuPosition.
	/// </summary>
	private void CreateSelectLevelMenu()
	{
		_menu.Clear();
		CMenuButton mainButton = CMenuButton.Create("mainMenu", OnMainMenuPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_mainMenuButtonSize * 1.5f, _mainMenuButtonSize / 3.5f)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Main Menu").SetFont(DefaultFont).SetFontSize(25).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f)).SetPosition(_mainMenuPosition);
		_menuAux.AddOption(mainButton);
		_menuAux.RecalculatePosition(_mainMenuPosition, _mainMenuOffset);

		for (int i = 0; i <= CGameManager.Inst.getLevelAmount() - 1; i++)
		{
			// Index i is level i + 1, so with 3 unlocked levels, Levels 1–3 are colored and
			// enabled, and Level 4 onward is black and disabled.
			CMenuButton levels = CMenuButton.Create("select", OnLevelPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_mainMenuButtonSize * 0.3f, _mainMenuButtonSize / 3.5f * 0.3f)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Level " + (i + 1)).SetFont(DefaultFont).SetFontSize(12).SetTextColor(i < CGameManager.Inst.getUnlockedLevels() ? new Color(234f / 255f, 208f / 255f, 92f / 255f) : Color.black).SetEnabled(i < CGameManager.Inst.getUnlockedLevels());
			_menu.AddOption(levels);
		}

		// The layout flag only needs to be set before RecalculateCenterPosition; it does not
		// matter that it comes after the buttons were added.
		_menu.SetHorizontal(true);

		Debug.Log("Initial position = " + (_mainMenuPosition + Vector3.down * _mainMenuOffset));

		_menu.RecalculateCenterPosition(_mainMenuPosition + Vector3.down * _mainMenuOffset, _mainMenuOffset, _mainMenuOffset * 0.5f, 5);
	}

	/// <summary>
	/// Win screen: "Main Menu" goes in _menuAux, and the two buttons are centered 75 * 2 = 150
	/// below the origin with 225 spacing.
	/// </summary>
	private void CreateWinMenu()
	{
		_menu.Clear();

		CMenuButton mainButton = CMenuButton.Create("mainMenu", OnMainMenuPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_mainMenuButtonSize * 1.5f, _mainMenuButtonSize / 3.5f)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Main Menu").SetFont(DefaultFont).SetFontSize(25).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f)).SetPosition(_mainMenuPosition);
		_menuAux.AddOption(mainButton);
		_menuAux.RecalculatePosition(_mainMenuPosition, _mainMenuOffset);

		CMenuButton restart = CMenuButton.Create("restart", OnRestartPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(140, 50)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Restart Level").SetFont(DefaultFont).SetFontSize(18).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));
		CMenuButton nextLevel = CMenuButton.Create("continue", OnContinuePressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(140, 50)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Next Level").SetFont(DefaultFont).SetFontSize(18).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));

		_menu.AddOption(restart);
		_menu.AddOption(nextLevel);

		_menu.RecalculateCenterPosition(_mainMenuPosition + Vector3.down * _mainMenuOffset * 2, _mainMenuOffset * 3, 0, 2);

		// The backdrop is enabled last, because SetState had hidden it before this method ran.
		_backImage.enabled = true;
	}

	/// <summary>
	/// Lose screen with the same layout as the win screen, but with "Change Level" in place of
	/// "Next Level".
	/// </summary>
	private void CreateLoseMenu()
	{
		_menu.Clear();

		CMenuButton mainButton = CMenuButton.Create("mainMenu", OnMainMenuPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(_mainMenuButtonSize * 1.5f, _mainMenuButtonSize / 3.5f)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Main Menu").SetFont(DefaultFont).SetFontSize(25).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f)).SetPosition(_mainMenuPosition);
		_menuAux.AddOption(mainButton);
		_menuAux.RecalculatePosition(_mainMenuPosition, _mainMenuOffset);

		CMenuButton changeLevel = CMenuButton.Create("continue", OnChangeLevelPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(140, 50)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Change Level").SetFont(DefaultFont).SetFontSize(18).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));
		CMenuButton restart = CMenuButton.Create("restart", OnRestartPressed).SetParent(transform).SetSprite(_customButtonSprite).SetSize(new Vector2(140, 50)).SetAnchor(new Vector2(0.5f, 0.5f)).SetType(Image.Type.Sliced).SetText("Restart Level").SetFont(DefaultFont).SetFontSize(18).SetTextColor(new Color(234f / 255f, 208f / 255f, 92f / 255f));

		_menu.AddOption(changeLevel);
		_menu.AddOption(restart);

		_menu.RecalculateCenterPosition(_mainMenuPosition + Vector3.down * _mainMenuOffset * 2, _mainMenuOffset * 3, 0, 2);

		_backImage.enabled = true;
	}

	private void OnNewGamePressed()
	{
		// A new game always starts at level 1 and switches to the in-game bar.
		CGameManager.Inst.changeLevel(1);
		SetState(STATE_MINI);
	}

	private void OnLevelSelectPressed()
	{
		SetState(STATE_LEVELSELECT);
	}

	private void OnExitPressed()
	{
		Application.Quit();
	}

	private void OnMainMenuPressed()
	{
		SetState(STATE_MAIN);
	}

	private void OnMiniPressed()
	{
		SetState(STATE_OPTIONS);
	}

	private void OnBackPressed()
	{
		SetState(STATE_MINI);
	}

	private void OnChangeLevelPressed()
	{
		// The STATE_LEVELSELECT branch of SetState does not call goToMenu, so it is called here
		// first.
		CGameManager.Inst.goToMenu();
		SetState(STATE_LEVELSELECT);
	}

	/// <summary>
	/// Takes the level number from the pressed button's label: "Level 4" splits into ["Level","4"],
	/// so result is 4.
	/// </summary>
	private void OnLevelPressed()
	{
		string[] words = _menu.GetCurrentOption().GetText().Split(' ');
		int result;
		int.TryParse(words[1], out result);

		// Unlocked counts are 1-based: with N unlocked, levels 1..N load, which matches the
		// enabling rule in CreateSelectLevelMenu.
		if (CGameManager.Inst.getUnlockedLevels() >= result)
		{
			CGameManager.Inst.changeLevel(result);
			SetState(STATE_MINI);
		}
	}

	private void OnUnlockAllPressed()
	{
		CGameManager.Inst.setCheatMode();
	}

	/// <summary>
	/// Reloads the current level. Only from the win or lose screens does it switch back to the
	/// in-game bar, since from the bar itself that screen is already showing.
	/// </summary>
	private void OnRestartPressed()
	{
		CGameManager.Inst.changeLevel(CGameManager.Inst.getCurrentLevel());
		if (_state == STATE_LEVEL_PASSED || _state == STATE_LOST_LEVEL)
		{
			SetState(STATE_MINI);
		}
	}

	private void OnContinuePressed()
	{
		// The menu state is reset before advancing, in the same order as OnChangeLevelPressed.
		CGameManager.Inst.goToMenu();
		CGameManager.Inst.continueNextLevel();
		// Returns to the in-game bar once the next level has been requested.
		SetState(STATE_MINI);
	}

	private void OnAcceleratePressed()
	{
		CGameManager.Inst.accelerateGolem();
	}

	private void OnAccelerateReleased()
	{
		CGameManager.Inst.decelerateGolem();
	}
}
