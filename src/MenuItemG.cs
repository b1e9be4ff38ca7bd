/*
 * Shows one weapon entry using a WeaponItems asset that OnEnable loads once into a static field.
 * Set fills the background, icon and name, and for selection items also a rarity label and the
 * damage. Inventory slots, where SelectItem is false, read their weapon id from the PlayerPrefs
 * key inventory plus index each time they are enabled, with -1 meaning empty. Select opens
 * WeaponDetails for the id last set.
 */
using UnityEngine;
using UnityEngine.UI;
public class MenuItemG : MonoBehaviour
{
    public int index;
    public bool SelectItem;
    public Image ItemImage;
    public Color notExistColor;
    public Image itembg;
    public Image itemsprite;
    public Text ButtonText;
    public Text ButtonText2;
    public Text ButtonText3;
    private int sid;
    public bool Exist = true;
    private static WeaponItems weaponItems;

    public void Set(int id)
    {
        sid = id;
        // An empty slot gets the first background and no icon, and returns before the Exist tint.
        if (id == -1)
        {
            itembg.GetComponent<Image>().sprite = weaponItems.ItemBgs[0];
            itemsprite.gameObject.SetActive(false);
            ButtonText.text = "空的";
            return;
        }
        if (!Exist)
        {
            ItemImage.color = notExistColor;
        }
        Item item = weaponItems.Items[id];
        itembg.sprite = weaponItems.GetItemBG(id);
        itemsprite.gameObject.SetActive(true);
        itemsprite.sprite = weaponItems.GetItemSprite(id);
        ButtonText.text = item.replacedName;
        if (SelectItem)
        {
            string t = item.rarity;
            // A rarity not listed here is shown unchanged.
            switch (t)
            {
                case "Common":
                    t = "低";
                    break;
                case "Uncommon":
                    t = "中等";
                    break;
                case "Rare":
                    t = "高";
                    break;
                case "Epic":
                    t = "过激";
                    break;
                case "Legendary":
                    t = "金色";
                    break;
            }
            ButtonText2.text = t;
            ButtonText3.text = "损坏: " + item.damage;
        }
    }
    private void OnEnable()
    {
        if (!weaponItems)
            weaponItems = Resources.Load("WeaponItems") as WeaponItems;
        if (!SelectItem)
        {
            int id = PlayerPrefs.GetInt("inventory" + index, -1);
            Set(id);
        }
    }
    public void Select()
    {
        WeaponDetails.Show(sid, Exist);
    }
}
