/*
 * Shop designs: Design holds a save name, an opened flag and a shop sprite, and ToString gives
 * just the opened flag as text. Its serializable subclasses add sprites for backgrounds and sides,
 * the timer, and the box.
 */
using UnityEngine;

public abstract class Design
{
    public string name; //used for saving
    [HideInInspector]
    public bool isOpened;
    public Sprite shopSprite;

    public override string ToString()
    {
        return isOpened.ToString();
    }
}

[System.Serializable]
public class BackgroundAndSidesDesign : Design
{
    public Sprite background;
    public Sprite side;
    public Sprite corner;
    public Sprite sideWin;
    public Sprite sideLose;
    public Sprite sideRight;
    public Sprite sideHidden;
    public Sprite sideDouble;
}

[System.Serializable]
public class TimeDesign : Design
{
    public Sprite timeBack;
    public Sprite timeFront;
    public Sprite timeHatch;
    public bool isBlackText;
}

[System.Serializable]
public class BoxDesign : Design
{
    public Sprite box;
}
