using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match HUD's shared parts: timer and wave texts, the build tick, menu and reset buttons, the
/// vehicle enter prompt, damage numbers, the health bar of a hit tree, house or zombie, the end
/// screen and the winner banner.
/// </summary>
public class GuiManager : MonoBehaviour
{
    public static GuiManager instance;
    public Text TimeText;
    public Transform StartWaveText;
    public Transform BuildTick;
    public GameObject MenuButton;
    public GameObject ResetButton;
    public GameObject EndRevival;
    [SerializeField] private GameObject ButtonBlocker;
    [SerializeField] private GameObject EnterButton;
    [SerializeField] private EndScreenGui EndScreen;
    /// <summary>The button that folds the end screen away so the kill cam can be watched.</summary>
    [SerializeField] private Button EndHider;
    [SerializeField] private Text WinnerText;
    /// <summary>A Text prefab; one copy per damage number, gone after DamageTime.</summary>
    [SerializeField] private Text DamageText;
    [SerializeField] private float DamageTime = 1f;
    [SerializeField] private Image TreeHealth;
    [SerializeField] private Color EnemyHealthColor = new Color(1f, 0.2f, 0.2f, 1f);
    [SerializeField] private Color TreeHealthColor = new Color(0.3f, 1f, 0.3f, 1f);
    [SerializeField] private float TreeHealthTime = 2f;
    private Coroutine treeHealthHide;

    void Awake()
    {
        instance = this;
        EndHider.onClick.AddListener(HideEndScreen);
    }

    /// <summary>Covers the HUD buttons while a build piece is being drawn.</summary>
    public void ShowButtonBlocker(bool show)
    {
        ButtonBlocker.SetActive(show);
    }

    public void ShowEnter()
    {
        EnterButton.SetActive(true);
    }

    public void HideEnter()
    {
        EnterButton.SetActive(false);
    }

    /// <summary>
    /// A damage number at the hit point, which is relative to the target's position.
    /// </summary>
    public void ShowDamage(string damage, Transform target, Vector3 hitpoint)
    {
        Text t = Instantiate(DamageText, target.position + hitpoint, Quaternion.identity, transform);
        t.text = damage;
        t.gameObject.SetActive(true);
        Destroy(t.gameObject, DamageTime);
    }

    /// <summary>
    /// Shows health (0 to 1) over target at position: red for an enemy, green for a tree or house.
    /// Unless stay, the bar hides TreeHealthTime seconds after the last hit.
    /// </summary>
    public void ShowTreeHealth(float health, Transform target, Vector3 position, bool isEnemy, bool stay)
    {
        TreeHealth.gameObject.SetActive(true);
        TreeHealth.transform.position = position;
        TreeHealth.fillAmount = Mathf.Clamp01(health);
        TreeHealth.color = isEnemy ? EnemyHealthColor : TreeHealthColor;
        if (treeHealthHide != null)
        {
            StopCoroutine(treeHealthHide);
            treeHealthHide = null;
        }
        if (!stay)
        {
            treeHealthHide = StartCoroutine(HideTreeHealth());
        }
    }

    IEnumerator HideTreeHealth()
    {
        yield return new WaitForSeconds(TreeHealthTime);
        TreeHealth.gameObject.SetActive(false);
        treeHealthHide = null;
    }

    /// <summary>
    /// The end screen takes the place of the HUD's menu and reset buttons (Respawn brings them
    /// back); its OnEnable ranks the player.
    /// </summary>
    public void ShowEndScreen()
    {
        MenuButton.SetActive(false);
        ResetButton.SetActive(false);
        EndScreen.gameObject.SetActive(true);
    }

    public void HideEndScreen()
    {
        EndScreen.gameObject.SetActive(false);
        EndHider.gameObject.SetActive(false);
    }

    /// <summary>Offers the button that hides the end screen, for a player who has others to watch.</summary>
    public void EndScreenHider()
    {
        EndHider.gameObject.SetActive(true);
    }

    public void ShowWinner(string name)
    {
        WinnerText.text = name;
        WinnerText.gameObject.SetActive(true);
    }
}
