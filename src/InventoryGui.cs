/*
 * Shows six weapon slots, held as child images of this object, and fills each slot from an item
 * id. Pressing a slot switches the local player's weapon. On enable it loads the WeaponItems
 * resource into IngameScript.weaponItems, which SetItem reads for backgrounds and icons. In modes
 * 0, 4 and 9 it also refreshes from the PlayerPrefs keys "inventory0" to "inventory5". The other
 * RefreshInventory overload takes the ids from the caller, and an id of -1 always means an empty
 * slot.
 */
using CoverShooter;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InventoryGui : MonoBehaviour
{
    public static InventoryGui instatiate;
    private void Awake()
    {
        // The static field keeps whichever instance woke last.
        instatiate = this;
    }
    private void OnEnable()
    {
        IngameScript.weaponItems = Resources.Load("WeaponItems") as WeaponItems;
        if (PlayerPrefs.GetInt("Mode", 1) == 0 || PlayerPrefs.GetInt("Mode", 1) == 4 || PlayerPrefs.GetInt("Mode", 1) == 9)
        {
            RefreshInventory();
        }
    }
    private void SetItem(int id, int index)
    {
        // Slot i is child i of this transform, and its first child is the icon, so at least six
        // children are required.
        Transform slot = transform.GetChild(index);
        var icon = slot.GetChild(0);
        // An empty slot gets the first background sprite and a hidden icon.
        if (id == -1)
        {
            slot.GetComponent<Image>().sprite = IngameScript.weaponItems.ItemBgs[0];
            icon.gameObject.SetActive(false);
        }
        else
        {
            Item item = IngameScript.weaponItems.Items[id];
            slot.GetComponent<Image>().sprite = IngameScript.weaponItems.GetItemBG(id);
            icon.gameObject.SetActive(true);
            // Item 73's icon depends on the saved "ChainS" value: below 5 uses HandHeld_0, 5 to 9
            // uses HandHeld_1, and 10 or more uses HandHeld_2, so a value of 7 shows HandHeld_1.
            if (id == 73)
            {
                int chainsconmult = SaveSystem.GetInt("ChainS");
                Sprite spriteslot;
                if (chainsconmult < 5)
                {
                    spriteslot = IngameScript.weaponItems.GetItemSpritebyName("HandHeld_0");
                }
                else if (chainsconmult < 10)
                {
                    spriteslot = IngameScript.weaponItems.GetItemSpritebyName("HandHeld_1");
                }
                else
                {
                    spriteslot = IngameScript.weaponItems.GetItemSpritebyName("HandHeld_2");
                }
                icon.GetComponent<Image>().sprite = spriteslot;
            }
            else
            {
                icon.GetComponent<Image>().sprite = IngameScript.weaponItems.GetItemSprite(id);
            }
        }
    }

    public void Press(int index)
    {
        // Slots are zero-based but weapon numbers are one-based, so slot 0 selects weapon 1;
        // nothing is sent if that weapon is already current.
        if (CharacterMotor.myPlayer.CurrentWeapon != index + 1)
        {
            CharacterMotor.myPlayer.InputWeapon(index + 1);
        }
    }

    public void RefreshInventory()
    {
        for (int i = 0; i < 6; i++)
        {
            // A key that was never saved defaults to -1, so the slot shows as empty.
            int id = PlayerPrefs.GetInt("inventory" + i, -1);
            SetItem(id, i);
        }
    }
    public void RefreshInventory(int[] weapons)
    {
        for (int i = 0; i < 6; i++)
        { 
            // The array needs at least six entries, and only the first six are read.
            int id = weapons[i];
            SetItem(id,i);
        }
    }

    private void Update()
    {
        
    }
}
