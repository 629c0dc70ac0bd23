using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A menu button: a UI object with an Image, a Button and a child Text. Create builds it and the
/// setters return the button, so that a menu can chain them. A button made with a release action
/// presses on pointer down and releases on pointer up instead of acting on the click.
/// </summary>
public class CMenuButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Image _image;
    private Button _button;
    private Text _text;
    private UnityAction _onPress;
    private UnityAction _onRelease;

    // The menu holding this button, told of each press so that it knows its current option.
    internal CMenu _menu;

    private Vector3 _animFrom;
    private Vector3 _animTo;
    private float _animTime;
    private float _animWait;
    private float _animElapsed;
    private bool _animating;

    public static CMenuButton Create(string aName, UnityAction aOnPress)
    {
        return Create(aName, aOnPress, null);
    }

    public static CMenuButton Create(string aName, UnityAction aOnPress, UnityAction aOnRelease)
    {
        GameObject go = new GameObject(aName, typeof(RectTransform), typeof(Image), typeof(Button));
        GameObject label = new GameObject("Text", typeof(RectTransform), typeof(Text));
        label.transform.SetParent(go.transform, false);

        CMenuButton menuButton = go.AddComponent<CMenuButton>();
        menuButton._onPress = aOnPress;
        menuButton._onRelease = aOnRelease;
        if (aOnRelease == null)
        {
            menuButton._button.onClick.AddListener(menuButton.Press);
        }
        return menuButton;
    }

    private void Awake()
    {
        _image = GetComponent<Image>();
        _button = GetComponent<Button>();
        _text = GetComponentInChildren<Text>();
    }

    private void Update()
    {
        if (_animating)
        {
            // Waits its delay at the offset, then slides to its place.
            _animElapsed += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(_animFrom, _animTo, (_animElapsed - _animWait) / _animTime);
            _animating = _animElapsed < _animWait + _animTime;
        }
    }

    private void Press()
    {
        if (_menu != null)
        {
            _menu._currentOption = this;
        }
        _onPress();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_onRelease != null && _button.interactable)
        {
            Press();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_onRelease != null && _button.interactable)
        {
            _onRelease();
        }
    }

    internal void AnimateFrom(Vector3 aOffset, float aTime, float aWait)
    {
        _animTo = transform.localPosition;
        _animFrom = _animTo + aOffset;
        _animTime = aTime;
        _animWait = aWait;
        _animElapsed = 0;
        _animating = true;
        transform.localPosition = _animFrom;
    }

    public CMenuButton SetParent(Transform aParent)
    {
        transform.SetParent(aParent, false);
        return this;
    }

    public CMenuButton SetSprite(Sprite aSprite)
    {
        _image.sprite = aSprite;
        return this;
    }

    public CMenuButton SetSize(Vector2 aSize)
    {
        (transform as RectTransform).sizeDelta = aSize;
        return this;
    }

    public CMenuButton SetAnchor(Vector2 aAnchor)
    {
        (transform as RectTransform).anchorMin = aAnchor;
        (transform as RectTransform).anchorMax = aAnchor;
        return this;
    }

    public CMenuButton SetType(Image.Type aType)
    {
        _image.type = aType;
        return this;
    }

    public CMenuButton SetText(string aText)
    {
        _text.text = aText;
        return this;
    }

    public CMenuButton SetFont(Font aFont)
    {
        _text.font = aFont;
        return this;
    }

    public CMenuButton SetFontSize(int aSize)
    {
        _text.fontSize = aSize;
        return this;
    }

    public CMenuButton SetTextColor(Color aColor)
    {
        _text.color = aColor;
        return this;
    }

    public CMenuButton SetPosition(Vector3 aPosition)
    {
        transform.localPosition = aPosition;
        return this;
    }

    /// <summary>
    /// A disabled button takes no presses.
    /// </summary>
    public CMenuButton SetEnabled(bool aEnabled)
    {
        _button.interactable = aEnabled;
        return this;
    }

    public string GetText()
    {
        return _text.text;
    }
}
