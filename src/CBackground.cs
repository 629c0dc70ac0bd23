/*
 * Switches a UI image between two sprite and tint pairs according to a menu state code. Awake
 * finds the child that holds CMenuBackground, fixes that child's size, creates two CMenu instances
 * and hands itself to CGameManager.Inst. Start then puts it in the main state. SetState stores the
 * code; the mini, options and level-passed codes show _miniSprite in black, and the levels, main
 * and level-select codes show _backSprite in white.
 */
using UnityEngine;
using UnityEngine.UI;

public class CBackground : MonoBehaviour
{
    public static int STATE_MINI = 0;
    public static int STATE_OPTIONS = 1;
    public static int STATE_LEVELS = 2;
    public static int STATE_MAIN = 3;
    public static int STATE_LEVELSELECT = 4;
    public static int STATE_LEVEL_PASSED = 5;
    private int _levelCount = 10;
    public Sprite _miniSprite;
    public Sprite _backSprite;
    public Sprite _littleSprite;
    private int _state;
    private CMenu _menu;
    private CMenu _menuAux;
    private GameObject _img;

    public Font DefaultFont;

    private RectTransform trans;

    private void Awake()
    {
        trans = GetComponent<RectTransform>();
        _menu = new CMenu();
        _menuAux = new CMenu();
        // The child is looked up once here, so SetState depends on Awake having run first; if no
        // child carries CMenuBackground, the lookup returns null and reading gameObject throws.
        _img = GetComponentInChildren<CMenuBackground>().gameObject;
        (_img.transform as RectTransform).sizeDelta = new Vector2(43.8f, 33f);


        CGameManager.Inst.leaveBackground(this);
    }
    void Start()
    {
        SetState(STATE_MAIN);
    }
    public void SetState(int aState)
    {
        // A code outside 0 to 5 is still stored but leaves the image as it was.
        _state = aState;
        if(_state==STATE_MINI)
        {
            _img.GetComponent<Image>().sprite=_miniSprite;
            _img.GetComponent<Image>().color=Color.black;
        }
        else if(_state==STATE_OPTIONS)
        {
            _img.GetComponent<Image>().sprite=_miniSprite;
            _img.GetComponent<Image>().color=Color.black;
        }
        else if(_state==STATE_LEVELS)
        {
            _img.GetComponent<Image>().sprite=_backSprite;
            _img.GetComponent<Image>().color=Color.white;
        }
        else if(_state==STATE_MAIN)
        {
            _img.GetComponent<Image>().sprite=_backSprite;
            _img.GetComponent<Image>().color=Color.white;
        }
        else if(_state==STATE_LEVELSELECT)
        {
            _img.GetComponent<Image>().sprite=_backSprite;
            _img.GetComponent<Image>().color=Color.white;
        }
        else if(_state==STATE_LEVEL_PASSED)
        {
            _img.GetComponent<Image>().sprite=_miniSprite;
            _img.GetComponent<Image>().color=Color.black;
        }
    }
    
    void Update()
    {
    }


}
