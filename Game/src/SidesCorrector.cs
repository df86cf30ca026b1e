/*
 * Drives the two side sprites of one line, or of a column when isColumn is set. Start sizes and
 * places both sprites from the camera size. SetLevelSides or GenerateWin decides which sides are
 * active or doubled, and SetLine draws that state. SetWin and SetLose update sprites and flags
 * after a swipe, and HideLine blanks both sides. Every sprite comes from
 * DesignManager.Instance.CurrentBGSDesign.
 */
using UnityEngine;

public class SidesCorrector : MonoBehaviour
{
    #region VARIABLES
    private static float bordersScaleX;
    public static float sideSpriteHalfSizeX = 0;

    [SerializeField] private SpriteRenderer leftSideRenderer;
    [SerializeField] private SpriteRenderer rightSideRenderer;

    [HideInInspector] public bool isRightActive;
    [HideInInspector] public bool isRightDoubled;
    [HideInInspector] public bool isLeftActive;
    [HideInInspector] public bool isLeftDoubled;
    [SerializeField] private bool isColumn;
    [HideInInspector] public bool isLose;
    #endregion

    #region BASIC
    private void Start()
    {
        // The scale is static, so only the first instance to start computes it and the rest reuse
        // it. The side width becomes the corner width divided by 1.4: a 0.5-wide side with a
        // 0.7-wide corner gives 0.7 / 1.4 / 0.5 = 1.
        if (bordersScaleX == 0)
        {
            sideSpriteHalfSizeX = leftSideRenderer.sprite.bounds.size.x / 2;
            bordersScaleX = DesignManager.Instance.cornerLT.sprite.bounds.size.x / 1.4f / (sideSpriteHalfSizeX * 2);
            sideSpriteHalfSizeX *= bordersScaleX;
        }
        var _spriteScale = new Vector3(bordersScaleX, 1, 1);
        leftSideRenderer.transform.localScale = _spriteScale;
        rightSideRenderer.transform.localScale = _spriteScale;

        // In a column the left side sits at the bottom camera edge, raised by the y value given
        // for the timer background, then half a side inward; otherwise it sits at the left edge
        // plus half a side.
        leftSideRenderer.transform.localPosition = Vector2.right *
            (isColumn? (-StaticValues.cameraHalfHeight + 
            UnityUtils.GetRealSizeOrPositionOfUI(DesignManager.Instance.timeBack.rectTransform, DesignManager.Instance.timeBack.canvas).y) +
            sideSpriteHalfSizeX
            : -StaticValues.cameraHalfWidth + sideSpriteHalfSizeX);
        rightSideRenderer.transform.localPosition = Vector2.right *
            (isColumn? StaticValues.cameraHalfHeight - sideSpriteHalfSizeX : StaticValues.cameraHalfWidth - sideSpriteHalfSizeX);
    }
    #endregion

    #region LOGIC
    /// <summary>
    /// обновляет информацию о столоронах линии.
    /// </summary>
    /// <param name="_leftNum">id левой стоорны (0 - глухая, ...)</param>
    /// <param name="_rightNum">id правой стороны (0 - глухая, ...)</param>
    public void SetLevelSides(int _leftNum, int _rightNum)
    {
        // Side codes: 0 closed, 1 active, above 1 doubled. Left 2 and right 0 make the left active
        // and doubled, leave the right inactive, and add 2 to the level score.
        isRightActive = _rightNum != 0;
        isLeftActive = _leftNum != 0;
        isRightDoubled = _rightNum > 1;
        isLeftDoubled = _leftNum > 1;
        Game.Game.currLevelScores += _leftNum + _rightNum;
        isLose = false;
    }

    /// <summary>
    /// Меняет спрайты краев на текущие настройки.
    /// </summary>
    public void SetLine()
    {
        // Each side gets sideDouble if active and doubled, sideRight if active only, and
        // sideHidden if inactive.
        leftSideRenderer.sprite = isLeftActive? (isLeftDoubled ? DesignManager.Instance.CurrentBGSDesign.sideDouble : DesignManager.Instance.CurrentBGSDesign.sideRight) : DesignManager.Instance.CurrentBGSDesign.sideHidden;
        rightSideRenderer.sprite = isRightActive? (isRightDoubled ? DesignManager.Instance.CurrentBGSDesign.sideDouble : DesignManager.Instance.CurrentBGSDesign.sideRight) : DesignManager.Instance.CurrentBGSDesign.sideHidden;
    }

    /// <summary>
    /// Скрывает линию.
    /// </summary>
    public void HideLine()
    {
        leftSideRenderer.sprite = DesignManager.Instance.CurrentBGSDesign.sideHidden;
        rightSideRenderer.sprite = DesignManager.Instance.CurrentBGSDesign.sideHidden;
    }

    /// <summary>
    /// Заставляет исчезать стороны (после победного свайпа)
    /// </summary>
    /// <param name="_isRightSwiped">Свайпнута ли правая сторона.</param>
    public void SetWin(bool _isRightSwiped)
    {
        // A doubled side needs two winning swipes. The first only clears the doubled flag and
        // leaves the sprite as it is. The second shows sideWin and deactivates the side.
        if (_isRightSwiped)
        {
            if (!isRightDoubled)
            {
				rightSideRenderer.sprite = DesignManager.Instance.CurrentBGSDesign.sideWin;
				isRightActive = false;
            }
            else
            {
                isRightDoubled = false;
            }
		}
		else
		{
			if (!isLeftDoubled)
			{
				leftSideRenderer.sprite = DesignManager.Instance.CurrentBGSDesign.sideWin;
				isLeftActive = false;
			}
			else
			{
                isLeftDoubled = false;
			}
		}
	}

    /// <summary>
    /// Заставляет исчезать(мигать) стороны (после проигрышного свайпа)
    /// </summary>
    /// <param name="_justSprites">Если задано true, установит спрайты, негде не записывая GameOver.</param>
    public void SetLose(bool _justSprites = false)
    {
        // Only active sides switch to sideLose. With _justSprites set, isLose stays unchanged.
        if (isRightActive)
        {
            rightSideRenderer.sprite = DesignManager.Instance.CurrentBGSDesign.sideLose;
        }
        if (isLeftActive)
        {
            leftSideRenderer.sprite = DesignManager.Instance.CurrentBGSDesign.sideLose;
        }
        if (!_justSprites)
        {
            isLose = true;
        }
    }

    /// <summary>
    /// generates only one active side
    /// </summary>
    public void GenerateWin()
    {
        // Exactly one side is active, each with a one-in-two chance. When doubling is allowed,
        // that side is doubled if Random.Range(0, 10) returns 8 or 9, so 2 times in 10. Unlike
        // SetLevelSides, no score is added.
        isRightDoubled = isLeftDoubled = false;
		isRightActive = Random.Range(0, 2) == 0;
        isLeftActive = !isRightActive;

        if (Game.Game.canDouble)
        {
            if (isLeftActive)
            {
                isLeftDoubled = Random.Range(0, 10) > 7;
            }
            else
            {
                isRightDoubled = Random.Range(0, 10) > 7;
            }
        }
        isLose = false;
    }
    #endregion
}
