using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of menu buttons that lays them out one spacing apart, down or sideways, or in a centred
/// grid, and remembers the button last pressed.
/// </summary>
public class CMenu
{
    private List<CMenuButton> _options = new List<CMenuButton>();
    private bool _horizontal;
    internal CMenuButton _currentOption;

    public void AddOption(CMenuButton aOption)
    {
        aOption._menu = this;
        _options.Add(aOption);
    }

    /// <summary>
    /// Destroys the buttons; the destroy takes effect at the end of the frame.
    /// </summary>
    public void Clear()
    {
        foreach (CMenuButton option in _options)
        {
            Object.Destroy(option.gameObject);
        }
        _options.Clear();
        _currentOption = null;
    }

    public void SetHorizontal(bool aHorizontal)
    {
        _horizontal = aHorizontal;
    }

    /// <summary>
    /// The first button at aPosition, each next one aSpacing further down, or to the right when
    /// horizontal.
    /// </summary>
    public void RecalculatePosition(Vector3 aPosition, float aSpacing)
    {
        Vector3 step = (_horizontal ? Vector3.right : Vector3.down) * aSpacing;
        for (int i = 0; i < _options.Count; i++)
        {
            _options[i].SetPosition(aPosition + step * i);
        }
    }

    /// <summary>
    /// A grid of aPerLine buttons a row, each row centred on aPosition's x and aSpacingY below the
    /// last. When not horizontal the grid runs in columns: aPerLine buttons a column, each column
    /// centred on aPosition's y and aSpacingX right of the last.
    /// </summary>
    public void RecalculateCenterPosition(Vector3 aPosition, float aSpacingX, float aSpacingY, int aPerLine)
    {
        for (int i = 0; i < _options.Count; i++)
        {
            int line = i / aPerLine;
            int inLine = System.Math.Min(aPerLine, _options.Count - line * aPerLine);
            float place = i % aPerLine - (inLine - 1) / 2f;
            Vector3 offset = _horizontal ? new Vector3(place * aSpacingX, -line * aSpacingY, 0) : new Vector3(line * aSpacingX, -place * aSpacingY, 0);
            _options[i].SetPosition(aPosition + offset);
        }
    }

    /// <summary>
    /// Each button slides in from aOffset away from its place over aTime, aDelay after the one
    /// before it; the last button comes first when aReverse is set.
    /// </summary>
    public void AnimateIn(Vector3 aOffset, float aTime, float aDelay, bool aReverse)
    {
        for (int i = 0; i < _options.Count; i++)
        {
            int order = aReverse ? _options.Count - 1 - i : i;
            _options[i].AnimateFrom(aOffset, aTime, aDelay * order);
        }
    }

    public CMenuButton GetCurrentOption()
    {
        return _currentOption;
    }
}
