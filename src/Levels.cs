/*
 * Builds levels from images. Each pixel's colour is matched to the nearest Bloc prefab and
 * instantiated at (column, row, 0) as a child of this object. A START pixel also spawns the hero
 * and records its spawn spot. LoadLevel clears the previous children, loads the numbered texture
 * from Resources, builds it and hands control to Game.startGame. DestroyLevel and RespawnHero let
 * Game restart or advance without rebuilding the prefab tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Levels : MonoBehaviour {
    public static Levels instance = null;
    public Object[] blocsPrefabs;
    /// <summary>
    /// Filled once in Awake, with one prefab per Bloc type.
    /// </summary>
    private Dictionary<Bloc.BLOC_TYPE, Object> blocsHashtable;
    private Dictionary<char, Bloc.BLOC_TYPE> blocsTypeHashtable;
    private Dictionary <string, int> repertoire;
    [HideInInspector]
    public bool loadingInProgress = false;
    [HideInInspector]
    public int currentLevel = 1;

    private string BASE_URL = "http://levels.example/GAME/Cube/Levels/";
    private Vector3 spawnSpot = Vector3.zero;
    
    private void Start() {
        instance = this;
    }

    private void Awake() {
        instance = this;
        InitHashTable();
    }

    private void InitHashTable() {
        blocsHashtable = new Dictionary<Bloc.BLOC_TYPE, Object>();
        Bloc element = null;
        foreach (Object objet in blocsPrefabs) {
            if (objet is GameObject) {
                element = (objet as GameObject).GetComponent<Bloc>();
                if (element != null) {
                    // Dictionary.Add throws if two prefabs share a type, so each type may appear
                    // only once in blocsPrefabs.
                    blocsHashtable.Add(element.type, objet);
                }
            }
        }
    }

    public void LoadLevel(int numLevel) {
        instance.DestroyLevel();
        currentLevel = numLevel;
        loadingInProgress = true;
        // The level number is padded to two digits, so 3 loads "level03" and 12 loads "level12".
        Texture2D level = Resources.Load("level" + numLevel.ToString("00"), typeof(Texture2D)) as Texture2D;
        if (level != null)
        {
            CreateLevel(level);
        }
        else
        {
            Debug.LogError("ERROR : png null");
        }
        loadingInProgress = false;
        Camera.main.backgroundColor = Game.instance.gameBG;
        Game.instance.startGame();
    }

    private IEnumerator DownloadLevel(string url) {
        WWW www = new WWW(url);
        yield return www;
        if (www.texture != null)
        {
            CreateLevel(www.texture);
        }
    }

    private void CreateLevel(Texture2D texture) {
        Color[] pixels = texture.GetPixels();
        GameObject bloc;
        Color pixColor;
        GameObject blocPrefab;
        Bloc blocScript;
        int percent = 0;
        for (int i=0;i<texture.width;i++) {
            for (int j=0;j<texture.height;j++)
            {
                // Unity's GetPixels lays rows out from the bottom upward, so this index is column
                // i, row j. Row 0 is the bottom of the image and becomes world y = 0.
                pixColor = pixels[i + j*texture.width];
                blocPrefab = FindGoodBloc(pixColor) as GameObject;
                blocScript = blocPrefab.GetComponent<Bloc>();
                // Every pixel gets some prefab, because the nearest one always wins. WHITE matches
                // leave the cell empty.
                if (blocScript.type != Bloc.BLOC_TYPE.WHITE)
                {
                    if (blocScript.type == Bloc.BLOC_TYPE.START)
                    {
                        // The hero is spawned in addition to the START block, at the same cell,
                        // and parented here so DestroyLevel removes it too.
                        GameObject hero = Instantiate(Game.instance.herosPrefab, new Vector3(i, j, 0), Quaternion.identity) as GameObject;
                        hero.transform.parent = transform;
                        spawnSpot = hero.transform.position;
                    }
                    bloc = Instantiate(blocPrefab, new Vector3(i, j, 0), Quaternion.identity) as GameObject;
                    bloc.transform.parent = transform;
                    percent = (i * texture.width + j) * 100 / (texture.width * texture.height);
                }
            }
        }
    }

    public void NextLevel()
    {
        DestroyLevel();
        LoadLevel(currentLevel + 1);
    }

    public void DestroyLevel() {
        // The camera is a child of the hero, which is a child of this object. Detaching it first
        // keeps it from being destroyed along with the level.
        Camera.main.transform.parent = null;
        foreach (Transform child in transform)
        {
            // Destroy takes effect at the end of the frame, so the loop still sees every child.
            Destroy(child.gameObject);
        }
    }

    public void RespawnHero()
    {
        // Reuses the spawn spot from the last CreateLevel and clears momentum so the hero does not
        // keep falling.
        Hero.instance.rigidbody.velocity = Vector3.zero;
        Hero.instance.transform.position = spawnSpot;
        Camera.main.backgroundColor = Game.instance.gameBG;
        Game.instance.startGame();
    }

    public Object FindGoodBloc(Color color) {
        Object res = null;
        // Squared RGB distances never exceed 3, so the first prefab with a Bloc always replaces
        // this start value.
        float minDistance = 10000;

        Bloc bloc;
        Color c;
        Vector3 difference;

        foreach (Object objet in blocsPrefabs) {
            if (objet is GameObject) {
                bloc = (objet as GameObject).GetComponent<Bloc>();
                if (bloc != null) {
                    c = bloc.typeColor;
                    difference = new Vector3(c.r - color.r, c.g - color.g, c.b - color.b);
                    // Example: pixel (1, 0, 0) against a prefab colour (1, 0.2, 0) gives 0.04. The
                    // strict comparison keeps the earlier prefab on ties.
                    if (minDistance > difference.sqrMagnitude) {
                        minDistance = difference.sqrMagnitude;
                        res = objet;
                    }
                }
            }
        }
        return res;
    }

}
