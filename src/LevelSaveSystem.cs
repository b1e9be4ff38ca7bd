/*
 * In mode 4, saves and restores a map's editable state as JSON in PlayerPrefs under "SaveLevel"
 * followed by the CurrentMap index. Save collects each BuildObjScript not marked noSave (id, vID,
 * grid cell and yaw snapped to a quarter turn), each MergeMesh that has destroyed parts, and the
 * assigned vehicle transforms. Load respawns the build objects through BuildSystem, replays house
 * damage by object name and moves the vehicles back. Start calls Load and then sets Loaded, and
 * Save does nothing until Loaded is set, so a pause or quit before Start cannot overwrite the
 * save. Save runs on pause and on quit.
 */
using UnityEngine;
using System.Collections;
using CoverShooter;
public class LevelSaveSystem : MonoBehaviour
{
    [SerializeField]
    private Transform[] Vehicles;
    /// <summary>
    /// These are the candidate yaw angles; Save stores the index of the nearest one, and Load turns
    /// that index back into degrees.
    /// </summary>
    float[] rns = new float[4] { 0, 90, 180, 270 };
    public static LevelSaveSystem instance;
    bool Loaded;
    public void Save()
    {
        if (PlayerPrefs.GetInt("Mode", 1) == 4 && Loaded)
        {
            BuildSystem bs = BuildSystem.instantiate;
            SaveClass sc = new SaveClass();
            var os = FindObjectsOfType<BuildObjScript>();
            // The array is sized for every object, but only the first number entries are filled,
            // and those point at the saved objects.
            int[] index = new int[os.Length];
            int number = 0;
            for (var i = 0; i < os.Length; i++)
            {
                if (!os[i].noSave)
                {
                    index[number++] = i;
                }

            }
            int[] BuildIDs = new int[number];
            int[] BuildvIDs = new int[number];
            int[] BuildPoses = new int[number * 3];
            int[] BuildRots = new int[number];
            for (var i = 0; i < number; i++)
            {
                var g = os[index[i]];
                BuildIDs[i] = g.id;
                BuildvIDs[i] = g.vID;
                // The position is shifted by posOffset before it is converted to a grid cell.
                Vector3Int pos = bs.PosToGrid(g.transform.position + bs.posOffset);
                BuildPoses[i * 3] = pos.x;
                BuildPoses[i * 3 + 1] = pos.y;
                BuildPoses[i * 3 + 2] = pos.z;
                float lastAbs = Mathf.Infinity;
                int lastI = 0;
                // DeltaAngle handles wrap-around: a yaw of 350 is 10 degrees from 0 and gives
                // index 0, and a yaw of 100 gives index 1.
                for (var ii = 0; ii < rns.Length; ii++)
                {
                    float delta = Mathf.Abs(Mathf.DeltaAngle(rns[ii], g.transform.eulerAngles.y));
                    if (delta < lastAbs)
                    {
                        lastAbs = delta;
                        lastI = ii;
                    }
                }
                BuildRots[i] = lastI;
            }

            var mergeMeshes = FindObjectsOfType<MergeMesh>();
            var houses = new System.Collections.Generic.List<House>();
            for (var i = 0; i < mergeMeshes.Length; i++)
            {
                // Meshes with nothing in Destroyed are left out of the save.
                if (mergeMeshes[i].Destroyed.Count > 0)
                    houses.Add(new House()
                    {
                        n = mergeMeshes[i].transform.name,
                        d = mergeMeshes[i].Destroyed.ToArray(),
                        c = mergeMeshes[i].DelayDestroy.ToArray()
                    });
            }
            // Positions and Euler angles are stored as integer thousandths, so an x of 12.3456 is
            // saved as 12346 and loaded back as 12.346.
            int[] PoseV = new int[Vehicles.Length * 3];
            int[] RotsV = new int[Vehicles.Length * 3];
            for (int i = 0; i < Vehicles.Length; i++)
            {
                Transform t = Vehicles[i];
                PoseV[i * 3] = Mathf.RoundToInt(t.position.x * 1000);
                PoseV[i * 3 + 1] = Mathf.RoundToInt(t.position.y * 1000);
                PoseV[i * 3 + 2] = Mathf.RoundToInt(t.position.z * 1000);
                RotsV[i * 3] = Mathf.RoundToInt((t.eulerAngles.x) * 1000);
                RotsV[i * 3 + 1] = Mathf.RoundToInt((t.eulerAngles.y) * 1000);
                RotsV[i * 3 + 2] = Mathf.RoundToInt((t.eulerAngles.z) * 1000);
            }
            sc.buildIDs = BuildIDs;
            sc.buildvIDs = BuildvIDs;
            sc.buildPoses = BuildPoses;
            sc.buildRotations = BuildRots;
            sc.houses = houses.ToArray();
            sc.VehiclePoses = PoseV;
            sc.VehiclesRotations = RotsV;
            string json = JsonUtility.ToJson(sc);
            // Each map has its own key, so CurrentMap 2 writes "SaveLevel2".
            PlayerPrefs.SetString("SaveLevel" + PlayerPrefs.GetInt("CurrentMap", 0), json);

        }
    }
    public void Load()
    {
        // Load runs only in mode 4 and only when a save for the current map exists.
        if (PlayerPrefs.GetInt("Mode", 1) == 4 && PlayerPrefs.HasKey("SaveLevel" + PlayerPrefs.GetInt("CurrentMap", 0)))
        {
            BuildSystem bs = BuildSystem.instantiate;
            SaveClass sc = JsonUtility.FromJson<SaveClass>(PlayerPrefs.GetString("SaveLevel" + PlayerPrefs.GetInt("CurrentMap", 0)));
            for (var i = 0; i < sc.buildIDs.Length; i++)
            {
                Vector3 pos = bs.GridToPos(new Vector3Int(sc.buildPoses[i * 3], sc.buildPoses[i * 3 + 1], sc.buildPoses[i * 3 + 2]));
                // A fixed offset is added to the grid position before spawning, and the saved
                // rotation index is multiplied by 90 degrees.
                pos.x += -2.5f;
                pos.y += -1.7f;
                pos.z += -2.5f;
                bs.SpawnObject(sc.buildIDs[i], 0, sc.buildvIDs[i], pos,
                    Quaternion.Euler(0, 90 * sc.buildRotations[i], 0)
                    );
            }
            var mergeMeshes = FindObjectsOfType<MergeMesh>();
            foreach (House h in sc.houses)
            {
                // Houses are matched to meshes by transform name, using the first match; a saved
                // house with no matching name is skipped.
                for (var i = 0; i < mergeMeshes.Length; i++)
                {
                    if (mergeMeshes[i].transform.name == h.n)
                    {
                        mergeMeshes[i].Load(h.c, h.d);
                        break;
                    }
                }
            }
            // Vehicles are restored by array index, so Vehicles must have the same order and count
            // it had when the save was written.
            for (int i = 0; i < Vehicles.Length; i++)
            {
                Vehicles[i].position = new Vector3(sc.VehiclePoses[i * 3] / 1000f, sc.VehiclePoses[i * 3 + 1] / 1000f, sc.VehiclePoses[i * 3 + 2] / 1000f);
                Vehicles[i].eulerAngles = new Vector3(sc.VehiclesRotations[i * 3] / 1000f, sc.VehiclesRotations[i * 3 + 1] / 1000f, sc.VehiclesRotations[i * 3 + 2] / 1000f);
            }
        }
    }
    [System.Serializable]
    public class SaveClass
    {
        public int[] buildIDs;
        public int[] buildvIDs;
        public int[] buildPoses;
        public int[] buildRotations;
        public House[] houses;
        public int[] VehiclePoses;
        public int[] VehiclesRotations;
        public Vector3 PlayerPos;
        public float PlayerRotations;
    }
    [System.Serializable]
    public class House
    {
        /// <summary>
        /// n holds the MergeMesh object name, d its Destroyed list and c its DelayDestroy list;
        /// Load receives them in the order (c, d).
        /// </summary>
        public string n;
        public int[] d;
        public int[] c;
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // The state is saved only when the app is being paused, not when it resumes.
        if (pauseStatus)
            Save();
    }
    void OnApplicationQuit()
    {
        Save();
    }
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        Load();
        Loaded = true;
    }
    System.Collections.IEnumerator Wait()
    {
        print(Time.time);
        yield return new WaitForSeconds(0.3f);
    }
}
