/*
 * Loads a UI canvas prefab under this manager, then gathers every active object tagged UIPanel,
 * hides it and keeps it in a list. Other panels join or leave that list through AddSelfToList and
 * RemoveSelfForList. GetForemostObj reads the list to report which shown panel is in front. The
 * list exists only once LoadUI or LoadTitleUI has reached its load callback, so the list methods
 * need one of those loads to have finished first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UIManager : SingletonMonoBehaviour<UIManager>
{
    List<GameObject> dialogList;

    [SerializeField]
    private Camera uiCamera;

    /// <summary>
    /// Set only by LoadTitleUI; GetSaveLoadWindow returns null until then.
    /// </summary>
    SaveLoadWindow saveloadWindow;

    GameObject titleCanvas;

    public void LoadUI(System.Action onEnded)
    {
        SingleTask st = new SingleTask();


        st.Add((ended) =>
        {
            System.Action<GameObject> onLoaded = (obj) =>
            {
                Canvas canvas = obj.GetComponent<Canvas>();

                canvas.worldCamera = uiCamera;

                // Searched in this manager's own hierarchy, where LoadPrefab was given transform
                // as parent.
                SaveLoadWindow window = GetComponentInChildren<SaveLoadWindow>();
                window.SetStartVolume();

                MakeDialogList();

                ended();
            };

            PrefabLoader.Instance.LoadPrefab(transform, "_game/prefab/", "uicanvas", null, onLoaded);
        });

        st.Play(() =>
        {
            onEnded();
        });
    }

    public void LoadTitleUI(System.Action onEnded)
    {
        SingleTask st = new SingleTask();


        st.Add((ended) =>
        {
            System.Action<GameObject> onLoaded = (obj) =>
            {
                SaveLoadWindow window = GetComponentInChildren<SaveLoadWindow>();
                window.SetStartVolume();
                saveloadWindow = window;
                titleCanvas = obj;

                MakeDialogList();

                ended();
            };

            PrefabLoader.Instance.LoadPrefab(transform, "_game/prefab/", "titlecanvas", null, onLoaded);
        });

        st.Play(() =>
        {
            onEnded();
        });
    }

    // UIPanelのタグを持つものを集める
    private void MakeDialogList()
    {
        // FindGameObjectsWithTag returns active objects only, and the new list replaces the old
        // one, so entries added earlier through AddSelfToList are dropped on each load.
        dialogList = new List<GameObject>(GameObject.FindGameObjectsWithTag("UIPanel"));

        foreach(GameObject panel in dialogList)
        {
            panel.SetActive(false);
        }
    }

    public SaveLoadWindow GetSaveLoadWindow()
    {
        return saveloadWindow;
    }

    //------

    public void HideTitleCanvas()
    {
        if (titleCanvas != null)
        {
            titleCanvas.gameObject.SetActive(false);
        }
    }

    public GameObject GetForemostObj()
    {
        List<GameObject> aliveList = new List<GameObject>();

        foreach(GameObject obj in dialogList)
        {
            // Candidates must be alive, active themselves (their parents' state is not checked)
            // and have a grandparent, whose sibling index decides the order below.
            if(obj != null && obj.activeSelf)
            {
                if(obj.transform.parent != null && obj.transform.parent.parent != null)
                {
                    aliveList.Add(obj);
                }
            }
        }

        if (aliveList.Count <= 0)
        {
            return null;
        }

        // DontDestroyOnLoadのものがあるならそれを取得
        GameObject dontDestroyUIObj = aliveList.Find(obj => obj.scene.name == "DontDestroyOnLoad");

        if(dontDestroyUIObj != null)
        {
            return dontDestroyUIObj;
        }

        // SiblingIndexが最大なものを出す
        int maxIndex = aliveList.Max(obj => obj.transform.parent.parent.transform.GetSiblingIndex());
        return aliveList.Find(obj => maxIndex == obj.transform.parent.parent.transform.GetSiblingIndex());
    }

    public void RemoveSelfForList(GameObject deleteObj)
    {
        if(dialogList.Contains(deleteObj))
        {
            dialogList.Remove(deleteObj);
        }
    }

    public void AddSelfToList(GameObject addObj)
    {
        if(!dialogList.Contains(addObj))
        {
            dialogList.Add(addObj);
        }
    }
}
