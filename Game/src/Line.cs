using System.Collections;
using UnityEngine;

public class Line : MonoBehaviour
{
    #region VARIABLES
    #region CONSTANTS
    private const float CHANGE_SPEED = 10;
    public const float LERP_TIME = 0.5f;
    #endregion
    [HideInInspector]
    public Transform lineTransform; //Transform
    [HideInInspector]
    public SidesCorrector sidesCorrector;

    private static float boxRange = 0.5f;
    public static float boxHalfSizeX = 0f;

    private static Vector3 lineScale = Vector3.one;

    public Box box;
    public Box doubleBox;
    public Box tripleBox;
    private Vector3 boxPosition = Vector3.zero;
    #endregion

    #region BASIC
    private void Awake()
    {
        lineTransform = transform;
        sidesCorrector = GetComponent<SidesCorrector>();
    }

    private void Start()
    {
        // Start runs after every line's Awake, so this overwrites boxRange with a camera-based
        // value; ScaleLine later recomputes it from the game field width instead.
        boxRange = StaticValues.cameraHalfWidth - SidesCorrector.sideSpriteHalfSizeX * 3 - boxHalfSizeX;
    }
    #endregion

    #region LOGIC
    /// <summary>
    /// Меняет масштаб линии (но на 0.001 больше/меньше)
    /// </summary>
    /// <param name="_scale">Задаваемый масштаб</param>
    public void ScaleLine(float _scale)
    {
        // Size and range are recomputed only when the height scale actually changes; lineScale is
        // static, so the first line to change it updates boxHalfSizeX and boxRange for every line.
        if (_scale != lineScale.y)
        {
            lineScale.y = _scale;
            boxHalfSizeX = Box.boxHalfSpriteSize * _scale;
            boxRange = Game.Game.gameField.width / 2 - boxHalfSizeX;
        }

        // The line is scaled on y only, so the boxes would be squashed. Each box gets the scale on
        // x instead, which keeps its width and height proportional to the line height.
        lineTransform.localScale = lineScale;

        lineScale.y = 1;
        lineScale.x = _scale;
        box.boxTransform.localScale = lineScale;
        doubleBox.boxTransform.localScale = lineScale;
        tripleBox.boxTransform.localScale = lineScale;

        // Restores lineScale to (1, scale) so it again means the line's own scale; ChangeLine
        // reads it as the target for its grow phase.
        lineScale.y = _scale;
        lineScale.x = 1f;
    }

    /// <summary>
	/// Быстро генерирует линию.
	/// </summary>
	public void GenerateLine()
    {
        box.reachedEnd = false;
        sidesCorrector.GenerateWin();
        box.boxSwipeController.oneLocked = false;
        if (sidesCorrector.isRightDoubled || sidesCorrector.isLeftDoubled)
        {
            // Splits the free width into three equal gaps around two boxes. Example: width 8, half
            // size 0.5 gives (8 - 2) / 3 = 2, so box centres sit at x + 2.5 and x + 5.5.
            float _boxOffset = (Game.Game.gameField.width - boxHalfSizeX * 4) / 3;
            boxPosition.x = Game.Game.gameField.x + _boxOffset + boxHalfSizeX;
            // The box toward the active side is drawn at z 1 and the other at z 0, which decides
            // which one renders on top.
            boxPosition.z = sidesCorrector.isRightActive ? 1 : 0;
            box.boxTransform.localPosition = boxPosition;
            boxPosition.x += _boxOffset + boxHalfSizeX * 2;
            boxPosition.z = sidesCorrector.isRightActive ? 0 : 1;
            doubleBox.boxTransform.localPosition = boxPosition;
            doubleBox.boxSwipeController.oneLocked = false;
            doubleBox.reachedEnd = false;
            doubleBox.gameObject.SetActive(true);
        }
        else
        {
            boxPosition.z = 0;
            boxPosition.x = Random.Range(-boxRange, boxRange);
            box.boxTransform.localPosition = boxPosition;
            // The single-box layout marks the hidden second box as already finished, so it is
            // never waited on.
            doubleBox.reachedEnd = true;
            doubleBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Обратно инициализирует линию после Game Over.
    /// </summary>
    public void Normalize()
    {
        // Stops any running shrink or lerp so it cannot rescale or regenerate the line after the
        // reset.
        StopAllCoroutines();
        NormalizeBoxes();
        sidesCorrector.HideLine();
        ScaleLine(1f);
        box.gameObject.SetActive(true);
        doubleBox.gameObject.SetActive(false);
        tripleBox.gameObject.SetActive(false);
    }

    public void NormalizeBoxes()
    {
        box.Normalize();
        doubleBox.Normalize();
        tripleBox.Normalize();
    }

    /// <summary>
    /// Запускает плавную смену линии (от масштаба >0 до новых сторон).
    /// </summary>
    public void UpdateLine()
    {
        StartCoroutine(ChangeLine());
    }

    /// <summary>
    /// Запускает лерп смену линии (от нынешнего масштаба до новых сторон).
    /// </summary>
    /// <param name="_newPosY">Новая позиция линии.</param>
    /// <param name="_newScale">Новый масштаб линии.</param>
    public void LerpLine(float _newPosY, float _newScale)
    {
        StartCoroutine(LerpLineIE(_newPosY, _newScale));
    }
    #endregion

    #region IENUMERATORS
    /// <summary>
    /// Плавно убирает линию и после чего генерирует новую
    /// </summary>
    /// <returns>null</returns>
    private IEnumerator ChangeLine()
    {
        // Both boxes are locked while the line shrinks and regrows, so no swipe lands on a
        // half-built line; they are unlocked only after the final scale is set.
        box.boxSwipeController.oneLocked = true;
        doubleBox.boxSwipeController.oneLocked = true;
		Vector2 _tempScale = lineScale;
        while (_tempScale.y > 0.01f)
        {
            _tempScale.y -= CHANGE_SPEED * Time.deltaTime;
            lineTransform.localScale = _tempScale;
            yield return null; //wait for 1 frame
		}

        // The loop can overshoot below zero, so y is clamped to 0 before the new sides are
        // generated and shown.
        _tempScale.y = 0;
        lineTransform.localScale = _tempScale;
        GenerateLine();
        // GenerateLine unlocks the boxes; they stay locked until the line has regrown.
        box.boxSwipeController.oneLocked = true;
        doubleBox.boxSwipeController.oneLocked = true;
        sidesCorrector.SetLine();
		while (_tempScale.y < lineScale.y)
		{
			_tempScale.y += CHANGE_SPEED * Time.deltaTime;
			lineTransform.localScale = _tempScale;
			yield return null; //wait for 1 frame
		}
        // Snaps to the exact target because the grow loop can overshoot it.
        lineTransform.localScale = lineScale;
        box.boxSwipeController.oneLocked = false;
        doubleBox.boxSwipeController.oneLocked = false;
	}

    /// <summary>
    /// Лерп устновка линии НЕ в масштабе от 0 (для смены склона времени).
    /// </summary>
    /// <param name="_newPosY">Новое положение линии. Высота линии НЕ в кадрах, а в игровых единицах.</param>
    /// <param name="_newScale">Новый масштаб линии.</param>
    /// <returns>null</returns>
    private IEnumerator LerpLineIE(float _newPosY, float _newScale)
    {
        float _passedTime = 0;

		float _oldScale = lineTransform.localScale.y;
        float _oldPos = lineTransform.localPosition.y;
        GenerateLine();
        // Time is accumulated before the check, so the last in-loop step stays below LERP_TIME.
        // The exact target scale and position are then set after the loop.
        while ((_passedTime += Time.deltaTime) < LERP_TIME)
        {
            float _tempSpeed = _passedTime / LERP_TIME;
            ScaleLine(Mathf.Lerp(_oldScale, _newScale, _tempSpeed));
            // Only y is lerped; the line's x and z are reset to 0 every frame.
            lineTransform.localPosition = Vector2.up * Mathf.Lerp(_oldPos, _newPosY, _tempSpeed);
            yield return null;
        }
        ScaleLine(_newScale);
        lineTransform.localPosition = Vector2.up * _newPosY;
    }
    #endregion
}
