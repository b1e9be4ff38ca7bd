/*
 * Fills a weapon details panel from the WeaponItems asset and stores the player's choice in
 * PlayerPrefs under the inventory slot MenuScript.ChangeItemIndex. The static instance, set in
 * Awake, lets Show be called from anywhere. Show opens the panel, Set fills its texts, and Select
 * saves the id being shown. Show with id -1 clears the slot instead and returns to the
 * SelectWeapons menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponDetails : MonoBehaviour
{
    int sid;
    public int index;
    public GameObject panel;
    /// <summary>
    /// This holds the last instance to wake, and Show and Hide need it to exist.
    /// </summary>
    static WeaponDetails instance;
    static WeaponItems weaponItems;
    public Image itembg;
    public Image itemsprite;
    public Text Name;
    [SerializeField] Text Rank;
    [SerializeField] Text Damage;
    [SerializeField] Text ClipSize;
    [SerializeField] Text FireRate;
    public Text Details;
    public GameObject Comingsoon;
    public Button SelectBtn;
    public void Awake()
    {
        instance = this;
    }
    public void Set(int id)
    {
        sid = id;
        // Loaded once on first use, then shared by every instance.
        if (!weaponItems)
        {
            weaponItems = Resources.Load("WeaponItems") as WeaponItems;
        }
        Item i = weaponItems.Items[id];
        itembg.sprite = weaponItems.GetItemBG(id);
        itemsprite.sprite = weaponItems.GetItemSprite(id);
        Name.text = i.replacedName;
        string rarity = i.rarity;
        // Known rarity names are mapped to display labels, and any other value is shown as it is.
        switch (rarity)
        {
            case "Common":
                rarity = "低";
                break;
            case "Uncommon":
                rarity = "中等";
                break;
            case "Rare":
                rarity = "高";
                break;
            case "Epic":
                rarity = "过激";
                break;
            case "Legendary":
                rarity = "金色";
                break;
        }
        Rank.text="等级: "+rarity;
        Damage.text = "破坏: " + i.damage;
        ClipSize.text = "弹夹容量: " + i.magsize;
        FireRate.text= "燃烧: " + i.firerate;
    }

    public static void Show(int id, bool Exist)
    {
        if (id == -1)
        {
            PlayerPrefs.SetInt("inventory" + MenuScript.ChangeItemIndex, -1);
            FindObjectOfType<MenuScript>().ShowMenu("SelectWeapons");
            instance.Hide();
        }
        else
        {
            instance.panel.SetActive(true);
            // Weapons that are not yet available show the coming-soon marker and cannot be
            // selected.
            if (Exist)
            {
                instance.Comingsoon.SetActive(false);
                instance.SelectBtn.interactable = true;
            }
            else
            {
                instance.Comingsoon.SetActive(true);
                instance.SelectBtn.interactable = false;
            }
            instance.Set(id);
        }
    }

    public void Hide()
    {
        instance.panel.SetActive(false);
    }
    public void Select()
    {
        Hide();
        // sid is the id last passed to Set.
        PlayerPrefs.SetInt("inventory" + MenuScript.ChangeItemIndex, sid);
    }
}
