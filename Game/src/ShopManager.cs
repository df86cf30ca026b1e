/*
 * Keeps the coin balance as a clamped static value and owns the shop items. It applies the designs
 * chosen in ShopItem at start and redraws the coin counter. Awake puts every item into its start
 * state before Start reads the used IDs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public static ShopManager Instance = null;

    private const uint MAX_COINS = 999999;

    private static uint m_coins = 0; // The current amount of a money
    public static uint Coins
    {
        get
        {
            return m_coins;
        }
        set
        {
            // Values above 999999 are stored as 999999, so 1,200,000 becomes 999999.
            m_coins = (value < MAX_COINS) ? value : MAX_COINS;
        }
    }

    [SerializeField] ShopItem[] items; // The total array of items
    [SerializeField] TextAnimationsController TACCoins; // The TAC of the coins amount
    [SerializeField] ScrollRect itemsScrollRect;

    public Image[] frames;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetToStart(); // Set all items to start state
        }
    }

    void Start()
    {
        UpdateText(false);

        ResetDesign();
    }

    public void BackToStartItemsSR()
    {
        itemsScrollRect.verticalNormalizedPosition = 1;
    }

    public void ResetDesign()
    {
        DesignManager.Instance.SetBoxDesign(ShopItem.GetUsedID(DesignManager.DesignType.BOX));
        DesignManager.Instance.SetTimeDesign(ShopItem.GetUsedID(DesignManager.DesignType.TIME));
        DesignManager.Instance.SetBGSDesign(ShopItem.GetUsedID(DesignManager.DesignType.BGS));
    }

    public void UpdateText(bool _withRecount)
    {
        // Stops any running count animation first so it cannot overwrite the new value.
        TACCoins.StopAllCoroutines();

        if (_withRecount)
        {
            TACCoins.UseTextRecount((int)Coins);
        }
        else
        {
            TACCoins.text.text = Coins.ToString();
        }
    }

    public void CheckAll() // This method calls when shop screen was shown
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Check();
        }
    }

    public ShopItem GetShopItem(int _id, DesignManager.DesignType _designType)
    {
        // Items must be stored grouped by design type. For example, if TIME items start at index
        // 5, TIME id 2 is items[7].
        return items[ShopItem.GetFirstIndexOfItemType(_designType) + _id];
    }
}
