/*
 * Draws a player-centred minimap, or a full-screen map centred on MapCenter, by turning world XZ
 * offsets times Zoom into UI positions. These cover the player arrow, the map image, enemy dots
 * and, in battle royale, the storm circle. Enemies join and leave through the static Register and
 * UnRegister, which reach the single instance set in Awake. ShowMap switches between the two
 * layouts by reparenting and rescaling the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoverShooter;

public class MiniMapScript : MonoBehaviour
{

    public List<Transform> enemies = new List<Transform>();
    /// <summary>
    /// Dots are matched to enemies by list position, not by identity. They exist only in mode 0,
    /// and UnRegister removes the last dot whichever enemy left.
    /// </summary>
    List<Transform> enemyPoints = new List<Transform>();
    [SerializeField]
    private float Zoom = 0.1f;
    [SerializeField]
    private RectTransform Arrow;
    [SerializeField]
    private GameObject EnemyPoint;
    static MiniMapScript instance;
    public SpawnEnemies spawnEnemies;
    Vector3 rotation = Vector3.zero;
    Vector3 pos = Vector3.zero;
    Vector3 pos2 = Vector3.zero;
    Vector3 spos = Vector3.zero;
    Vector3 MapCenter = new Vector3(0, 0, 0);
    [SerializeField]
    float mapRadius = 60;
    [SerializeField]
    RectTransform stormCircle;
    [SerializeField]
    GameObject stormBG;
    [SerializeField]
    Transform StormCylinder;
    [SerializeField]
    RectTransform Map;

    RectTransform rt;
    float mapX;
    float mapY;
    bool StormAvailable;
    CoverShooter.ThirdPersonCamera tpc;
    Transform enemy;
    float scale;
    Transform Target;
    bool fullMap = false;
    Transform MapMask;
    Vector3 rtPos, t_localScale;
    [SerializeField]
    GameObject FullMapOff;
    Sprite CircleSprite;
    Vector3 TargetPos;
    void Awake()
    {

        instance = this;
        rt = GetComponent<RectTransform>();
        var rtSize = rt.sizeDelta;
        // Half the rect size, less a 5-unit margin.
        mapX = rtSize.x / 2 - 5;
        mapY = rtSize.y / 2 - 5;
    }
    
    public static void Register(Transform enemy)
    {
        if (instance)
        {
            instance.enemies.Add(enemy);
            instance.spawnEnemies.enemiesCM.Add(enemy.GetComponent<CharacterMotor>());
            // Dots are only created when the Mode preference, which defaults to 1, is 0.
            if (PlayerPrefs.GetInt("Mode", 1) == 0)
                instance.enemyPoints.Add( Instantiate(instance.EnemyPoint, instance.transform).transform);
        }
    }
    public static void UnRegister(Transform enemy)
    {
        if (instance.enemies.Contains(enemy))
        {
            instance.enemies.Remove(enemy);
            instance.spawnEnemies.enemiesCM.Remove(enemy.GetComponent<CharacterMotor>());
            if (PlayerPrefs.GetInt("Mode", 1) == 0)
            {
                var d = instance.enemyPoints[instance.enemyPoints.Count - 1];
                instance.enemyPoints.RemoveAt(instance.enemyPoints.Count - 1);
                Destroy(d.gameObject);
            }
        }
    }
    void Start()
    {
        tpc = IngameManager.instance.Camera;
        if (IngameManager.isBattleRoyale)
        {
            stormCircle.gameObject.SetActive(true);
            stormBG.SetActive(true);
            StormCylinder = IngameManager.instance.StormCylinder;
            StormAvailable = true;
        }
        else
        {
            stormCircle.gameObject.SetActive(false);
            stormBG.SetActive(false);
        }
    }

    public void ShowMap()
    {

        // Entering the full map saves the anchored position, mask parent and scale that the other
        // branch restores. It lifts the map out of its mask to this object's parent, scales both
        // to 2/3, makes the map opaque and this background transparent, and centres it on screen
        // in front of its siblings.
        if (!fullMap)
        {
            fullMap = true;
            IngameManager.instance.Camera.IsCrosshairEnabled = false;
            rtPos = rt.anchoredPosition;
            FullMapOff.transform.SetAsLastSibling();
            FullMapOff.SetActive(true);
            MapMask = Map.parent;
            Map.SetParent(transform.parent);
            var scale = 0.6666667f;
            Map.localScale = new Vector3(scale, scale, scale);
            var tColor = Map.GetComponent<Image>().color;
            tColor.a = 1;
            Map.GetComponent<Image>().color = tColor;
            t_localScale = transform.localScale;
            transform.localScale = new Vector3(scale, scale, scale);
            rt.sizeDelta = new Vector2(720, 720);
            tColor = GetComponent<Image>().color;
            tColor.a = 0;
            GetComponent<Image>().color = tColor;
            stormBG.transform.localScale = Vector3.one;
            var im = stormBG.GetComponent<Image>();
            CircleSprite = im.sprite;
            im.sprite = null;
            Arrow.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            transform.position = new Vector3(Screen.width / 2, Screen.height / 2);
            transform.SetAsLastSibling();
            
        }
        else
        {
            // Restores the minimap layout: a 118-unit size, the map back under its mask at 0.45
            // alpha, and the background at 0.18.
            IngameManager.instance.Camera.IsCrosshairEnabled = true;
            rt.anchoredPosition = rtPos;
            Arrow.localScale = new Vector3(1f, 1f, 1f);
            rt.sizeDelta = new Vector2(118, 118);
            Map.SetParent(MapMask);
            Map.localScale = Vector3.one;
            var tColor = Map.GetComponent<Image>().color;
            tColor.a = 0.45f;
            Map.GetComponent<Image>().color = tColor;
            transform.localScale = t_localScale;
            tColor = GetComponent<Image>().color;
            tColor.a = 0.18f;
            stormBG.transform.localScale = new Vector3(0.917f, 0.917f, 0.917f);
            stormBG.GetComponent<Image>().sprite = CircleSprite;
            GetComponent<Image>().color = tColor;
            FullMapOff.SetActive(false);
            fullMap = false;
        }
    }
    void Update()
    {

        // Keeps the last known target when the camera has none; nothing is drawn until one has
        // been seen.
        if (tpc.Target)
        {
            Target = tpc.Target.transform;
        }
        if (!Target)
            return;
        // The minimap centres on the player, and the full map centres on MapCenter.
        if (!fullMap)
        {
            TargetPos = Target.position;
        }
        else
        {
           TargetPos = MapCenter;
        }
        if (StormAvailable)
        {
            // World x and z become UI x and y. With Zoom 0.1, a storm centre 200 units east of the
            // player sits 20 units to the right.
            pos = (StormCylinder.transform.position - TargetPos) * Zoom;
            spos.x = pos.x;
            spos.z = 0;
            spos.y = pos.z;
            stormCircle.localPosition = spos;
            // The circle scales with the cylinder's x scale.
            scale = StormCylinder.localScale.x;
            stormCircle.localScale = Vector3.one * scale;
        }
        // UI rotation about z runs opposite to world yaw, hence the sign.
        rotation.z = -Target.rotation.eulerAngles.y;
        Arrow.rotation = Quaternion.Euler(rotation);

        // In the minimap this offset is zero, so the arrow stays centred; in the full map it
        // places the player relative to MapCenter.
        pos = ((Target.position - TargetPos) * Zoom);
        pos2.x = pos.x;
        pos2.z = pos.y;
        pos2.y = pos.z;
        Arrow.localPosition = pos2;
        // The map image moves opposite to the player, so the view follows them.
        pos = ((MapCenter-TargetPos) * Zoom);
        pos2.x = pos.x;
        pos2.z = pos.y;
        pos2.y = pos.z;
        Map.localPosition = pos2;

        // The loop runs over dots, so no enemies are drawn outside mode 0; in mode 0, enemies and
        // enemyPoints must stay the same length.
        for (int i = 0; i < enemyPoints.Count; i++)
        {

            enemy = enemies[i];
            pos = ((enemy.transform.position - TargetPos) * Zoom);
            pos2.x = pos.x;
            pos2.z = pos.y;
            pos2.y = pos.z;
            // In the minimap, far enemies sit on the edge: with Zoom 0.1, one 800 units away is 80
            // out and is pulled to 60 along the same direction.
            if (!fullMap && (pos2.magnitude > mapRadius))
            {
                pos2 = pos2.normalized * mapRadius;
            }

            enemyPoints[i].localPosition = pos2;


        }
    }
}
