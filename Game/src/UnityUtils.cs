using UnityEngine;

public static class UnityUtils
{
    /// <summary>
    /// True while _value lies between -_bound and _bound.
    /// </summary>
    public static bool InBounds(float _value, float _bound)
    {
        return _value >= -_bound && _value <= _bound;
    }

    /// <summary>
    /// The size of a UI rect in world units.
    /// </summary>
    public static Vector2 GetRealSizeOrPositionOfUI(RectTransform _rectTransform, Canvas _canvas)
    {
        return _rectTransform.sizeDelta * (_canvas.scaleFactor * StaticValues.cameraHeight / StaticValues.screenHeight);
    }
}
