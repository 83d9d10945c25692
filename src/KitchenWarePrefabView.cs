/*
 * Animates the spawned cookware as one group from their parent object. It tints all their
 * renderers through ColorChange, slides the parent in and out with iTween, and destroys the
 * objects after they fade out. SetPrefab must run first, because ColorChange and ListReset walk
 * the Renderers list.
 */
using UnityEngine;
using System.Collections.Generic;

public class KitchenWarePrefabView : MonoBehaviour
{
    [SerializeField] List<SpriteRenderer> Renderers;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetPrefab(List<GameObject> list)
    {
        // Replaces the list each time, so renderers from an earlier call are forgotten.
        Renderers = new List<SpriteRenderer>();
        for (int i=0; i<list.Count; i++)
        {
            Renderers.Add(list[i].GetComponent<SpriteRenderer>());
        }
    }

    public void MoveObject()
    {
        iTween.MoveTo(this.gameObject,
            iTween.Hash("y", 0,
            "islocal", true,
            "time", 0.25,
            "easetype", iTween.EaseType.linear
            )
        );

        // The 0.075 s delay plus the 0.175 s fade ends at 0.25 s, together with the slide.
        iTween.ValueTo(this.gameObject,
            iTween.Hash("from", new Color(1f, 1f, 1f, 0f),
            "to", new Color(1f, 1f, 1f, 1f),
            "time", 0.175,
            "delay", 0.075,
            "onupdate", "ColorChange"
            )
        );
    }

    public void FadeOutObject()
    {
        // The 0.4 s delay lets the fade finish before the drop to y -1.5, which is also where the
        // next MoveObject slides up from; ListReset runs when the drop ends.
        iTween.MoveTo(this.gameObject,
            iTween.Hash("y", -1.5,
            "islocal", true,
            "time", 0.1,
            "delay", 0.4,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "ListReset",
            "oncompletetarget", this.gameObject
            )
        );

        iTween.ValueTo(this.gameObject,
           iTween.Hash("from", new Color(1f, 1f, 1f, 1f),
            "to", new Color(1f, 1f, 1f, 0f),
            "time", 0.4,
            "onupdate", "ColorChange"
            )
        );
    }

    public void ColorChange(Color value)
    {
        foreach(var renderer in Renderers)
        {
            renderer.color = value;
        }
    }

    public void ListReset()
    {
        foreach(var renderer in Renderers)
        {
            Destroy(renderer.gameObject);
        }
        Renderers.Clear();
    }
}
