using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's money, XP and level panel. Money is saved as "Money" and XP as "XP"; every
/// XpPerLevel XP is one level, starting at level 1 (999 XP is level 1, 1000 is level 2).
/// </summary>
public class MoneyPanelScript : MonoBehaviour
{
    public static MoneyPanelScript instance;
    private const int XpPerLevel = 1000;

    [SerializeField] private Text MoneyText;
    [SerializeField] private Text XPText;
    [SerializeField] private Text LevelText;
    /// <summary>
    /// Played under the panel: AddMoneyAnim and AddXpAnim carry an AddmoneyAnim that shows the
    /// amount, and LevelUpAnim an AnimDestroyer. Their animations end in Destroyer, which
    /// refreshes the money, XP or level text.
    /// </summary>
    [SerializeField] private GameObject AddMoneyAnim;
    [SerializeField] private GameObject AddXpAnim;
    [SerializeField] private GameObject LevelUpAnim;

    private void Awake()
    {
        instance = this;
        RefreshMoneyText();
        RefreshXPText();
        RefreshLevelText();
    }

    private static int GetLevel()
    {
        return SaveSystem.GetInt("XP") / XpPerLevel + 1;
    }

    public static void AddMoney(int add)
    {
        SaveSystem.SetInt("Money", SaveSystem.GetInt("Money") + add);
        if (instance)
        {
            Instantiate(instance.AddMoneyAnim, instance.transform).GetComponent<AddmoneyAnim>().Set(add);
        }
    }

    public static void AddXp(int add)
    {
        int level = GetLevel();
        SaveSystem.SetInt("XP", SaveSystem.GetInt("XP") + add);
        if (instance)
        {
            Instantiate(instance.AddXpAnim, instance.transform).GetComponent<AddmoneyAnim>().Set(add);
            if (GetLevel() > level)
            {
                Instantiate(instance.LevelUpAnim, instance.transform);
            }
        }
    }

    public void RefreshMoneyText()
    {
        MoneyText.text = SaveSystem.GetInt("Money").ToString();
    }

    /// <summary>
    /// The XP within the current level, e.g. 1250 XP shows "250/1000".
    /// </summary>
    public void RefreshXPText()
    {
        XPText.text = SaveSystem.GetInt("XP") % XpPerLevel + "/" + XpPerLevel;
    }

    public void RefreshLevelText()
    {
        LevelText.text = GetLevel().ToString();
    }
}
