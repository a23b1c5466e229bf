/*
 * Holds shared static state for locating a scene's asset pool: the scene name, the derived prefab
 * name, the selected game and language, and the folders used for data and asset bundles.
 * SetScenePath or SetPrefabPath fills in the names and paths and creates the Data/ and
 * PrefabToAssetBundle/ folders. _AssetsPool then builds the pool object from m_AssetPrefab under
 * m_sPrefabName, so m_AssetPrefab must be assigned before it is read. All members are static, so
 * every caller sees and changes the same values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoaderParameters : MonoBehaviour
{
    public static string m_sSceneName;
    public static string m_sScenePath;
    public static string m_sDataPath;
    public static string m_sPrefabAssetBundlePath;

    /// <summary>
    /// Starts as "gameresources"; SetScenePath and SetPrefabPath replace it with a lowercase name
    /// ending in "resources.prefab".
    /// </summary>
    public static string m_sPrefabName = "gameresources";

    

    public static UnityEngine.SceneManagement.Scene currentScene;

    public static GameObject m_AssetPrefab = null;

    public static List<string> m_sListGameName = new List<string>();
    public static string m_sCurrentPrefabName = String.Empty;
    public static string[] sArrayLanguageName = null;

    public static int m_iGameRoomIndex = 1;
    public static int m_iLanguageIndex = 0;

    public static GameObject m_goAssetsPool = null;

    private static AssetsPool m_AssetsPool = null;

    /// <summary>
    /// The getter builds the pool only while nothing is cached and m_AssetPrefab is set; otherwise
    /// it returns the cached pool, which may be null. The setter ignores the assigned value and
    /// only clears the cache, so the next get creates a new instance.
    /// </summary>
    public static AssetsPool _AssetsPool
    {
        get
        {
            GameObject AssetsPoolGameObject = null;
            GameObject prefab = m_AssetPrefab;
            if (m_AssetsPool == null)
            {
                if (prefab != null)
                {
                    // Any scene object that already has the target name is destroyed first, so
                    // only the new instance carries that name.
                    AssetsPoolGameObject = GameObject.Find(m_sPrefabName);
                    if (AssetsPoolGameObject != null)
                        DestroyImmediate(AssetsPoolGameObject);

                    AssetsPoolGameObject = (GameObject) Instantiate(prefab);
                    AssetsPoolGameObject.transform.position = new Vector3(0, 0, 0);
                    AssetsPoolGameObject.transform.localScale = new Vector3(1, 1, 1);
                    AssetsPoolGameObject.name = m_sPrefabName;
                    m_AssetsPool = AssetsPoolGameObject.GetComponent<AssetsPool>();
                    m_goAssetsPool = AssetsPoolGameObject;
                    return m_AssetsPool;
                }
            }
            return m_AssetsPool;
        }
        set { m_AssetsPool = null; }
    }

    public static Dictionary<string, int> m_dictionarySprite = new Dictionary<string, int>();
    

    public static void generateNewPublicPrefabName()
    {
        // {0:000} has no effect on a string argument, so scene "Lobby" with language "en" gives
        // "LobbyResources.en". This throws if sArrayLanguageName is null or m_iLanguageIndex is
        // outside its range.
        m_sCurrentPrefabName = String.Format("{0:000}Resources.{1}", m_sSceneName, sArrayLanguageName[m_iLanguageIndex]);
    }

    public static void generateNewPrefabName()
    {
        // If either index is out of range, the previous m_sCurrentPrefabName is kept.
        // m_iGameRoomIndex starts at 1, so by default the second game name is used.
        if (m_iGameRoomIndex < m_sListGameName.Count) {
            if (m_iLanguageIndex < sArrayLanguageName.Length) {
                m_sCurrentPrefabName = String.Format("{0:000}Resources.{1}", m_sListGameName[m_iGameRoomIndex], sArrayLanguageName[m_iLanguageIndex]);
            }
        }
    }

    

    public static void SetScenePath()
    {
        Canvas.ForceUpdateCanvases();
        m_sSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        m_sScenePath = currentScene.path;

        // For a scene named "Game.v2", the text before the last dot gives "gameresources.prefab".
        // A name with no dot, or one that starts with a dot, uses the whole name.
        int position = m_sSceneName.LastIndexOf('.');

        if (position > 0)
        {
            m_sPrefabName = m_sSceneName.Substring(0, position).ToLower() + "resources.prefab";
        }
        else
        {
            m_sPrefabName = m_sSceneName.ToLower() + "resources.prefab";
        }
        

        // For the path "Assets/Scenes/Main.unity", this keeps "Assets/Scenes/", so m_sDataPath
        // becomes "Assets/Scenes/Data/".
        int l_iFilePathPos = m_sScenePath.LastIndexOf('/');
        if (l_iFilePathPos != -1)
            m_sScenePath = m_sScenePath.Substring(0, l_iFilePathPos + 1);
        else
            m_sScenePath += "/";

        m_sDataPath = m_sScenePath + "Data/";
        ;
        if (!System.IO.Directory.Exists(m_sDataPath))
        {
            System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(m_sDataPath);
        }

        m_sPrefabAssetBundlePath = m_sScenePath + "PrefabToAssetBundle/";

        if (!System.IO.Directory.Exists(m_sPrefabAssetBundlePath))
        {
            System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(m_sPrefabAssetBundlePath);
        }

    }


    public static string sPublicPrefabFoldName = "PublicPrefab";

    public static string sGameServiceFoldName = "GameService";


    /// <summary>
    /// prefabName must contain a dot; "Poker.prefab" sets m_sSceneName to "Poker" and m_sPrefabName
    /// to "pokerresources.prefab". path should end in '/' because "Data/" is appended to it
    /// directly.
    /// </summary>
    public static void SetPrefabPath(string path, string prefabName)
    {
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

        m_sScenePath = GetAssetPath(path); ;


        int position = prefabName.IndexOf('.');

        string sceneNameWithoutDotsuffix = prefabName.Substring(0, position);

        m_sPrefabName = sceneNameWithoutDotsuffix.ToLower() + "resources.prefab";

        m_sSceneName = sceneNameWithoutDotsuffix;

        m_sDataPath = m_sScenePath + "Data/";

        //再加Data作為保存 music effect image 等 scriptableobject

        if (!System.IO.Directory.Exists(m_sDataPath))
        {
            System.IO.Directory.CreateDirectory(m_sDataPath);
        }


        m_sPrefabAssetBundlePath = m_sScenePath + "PrefabToAssetBundle/";

        if (!System.IO.Directory.Exists(m_sPrefabAssetBundlePath))
        {
            System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(m_sPrefabAssetBundlePath);
        }

    }

    /// <summary>
    /// Always returns an empty string; only the side effects of SetScenePath matter to callers.
    /// </summary>
    public static string GeneratePrefabName()
    {
        string l_sName = String.Empty;
        SetScenePath();
        return l_sName;
    }

    
    public static AssetsPool GenerateNewAssetPool()
    {
        // Looks for the name with "1" appended and, if none exists, creates an empty object
        // holding a new AssetsPool. The result is not stored in the _AssetsPool cache.
        GameObject AssetsPoolGameObject = GameObject.Find(m_sPrefabName + "1");
        AssetsPool l_AssetPool = null;
        if (AssetsPoolGameObject == null)
        {
            AssetsPoolGameObject = new GameObject();
            AssetsPoolGameObject.transform.position = new Vector3(0, 0, 0);
            AssetsPoolGameObject.transform.localScale = new Vector3(1, 1, 1);
            AssetsPoolGameObject.name = m_sPrefabName + "1";
            l_AssetPool = AssetsPoolGameObject.AddComponent<AssetsPool>();
        }
        else
        {
            l_AssetPool = AssetsPoolGameObject.GetComponent<AssetsPool>();
        }

        return l_AssetPool;
    }

    /// <summary>
    /// Cuts everything before the first "Assets", so "C:/Proj/Assets/Games/" becomes
    /// "Assets/Games/". Without "Assets", IndexOf returns -1 and Substring throws.
    /// </summary>
    public static string GetAssetPath(string fullPath)
    {
        String newPath = String.Empty;

        newPath = fullPath;

        int l_iPositon = newPath.IndexOf("Assets");
        newPath = newPath.Substring(l_iPositon,newPath.Length - l_iPositon);

        return newPath;
    }

}
