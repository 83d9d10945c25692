/*
 * While the weather value is 0, gives each of two birds a random chance every frame to fly along
 * its own path of waypoint transforms. On a launch the bird is tweened along the path for 20
 * seconds and starts flapping. Its moveFlag then blocks further launches until the ResetPos or
 * ResetPos2 callback puts it back on its first waypoint and stops the flapping. Update only gates
 * new launches, so a bird already in flight finishes its path even if the weather changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyingBirdScript : MonoBehaviour
{
    [SerializeField]
    List<Transform> movePosList1 = new List<Transform>();
    [SerializeField]
    List<Transform> movePosList2 = new List<Transform>();

    [SerializeField]
    private iTween.EaseType easeType;

    //スタート地点へ移動中かどうか
    private bool moveFlag1 = false;
    //スタート地点へ移動中かどうか
    private bool moveFlag2 = false;

    [SerializeField]
    private BirdView targetObj1;
    [SerializeField]
    private BirdView targetObj2;
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (WeatherCheck())
        {
            FlyingBirdCheck();
        }
    }

    /// <summary>
    /// True only when the shared weather value is exactly 0.
    /// </summary>
    private bool WeatherCheck()
    {
        if (SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather != 0)
        {
            //Weather = 0以外
            return false;
        }
        else
        {
            return true;
        }
    }

    public void FlyingBirdCheck()
    {
        bool launchBird1 = false;
        if(!moveFlag1)
        {
            //ランダム
            int ranNum = UnityEngine.Random.Range(0, 100);
            // The integer Range excludes the upper bound, so values run 0 to 99 and the chance is
            // 1 in 100 per frame. At 60 frames per second that averages one launch about every 1.7
            // seconds.
            if (ranNum == 10)
            {
                launchBird1 = true;
            }
        }
        
        bool launchBird2 = false;
        if (!moveFlag2)
        {
            //ランダム
            int ranNum = UnityEngine.Random.Range(0, 250);
            // Range 0 to 249, so bird 2 launches about 2.5 times less often than bird 1.
            if (ranNum == 10)
            {
                launchBird2 = true;
            }
        }

        // Path rebuilt on every call from the waypoints' current positions.
        Vector3[] posArray1 = movePosList1.ConvertAll(data => data.transform.position).ToArray();
        //フラグが立ってたら実行
        if (launchBird1 == true)
        {
            // oncompletetarget makes iTween call ResetPos on this script rather than on the bird.
            iTween.MoveTo(targetObj1.gameObject, iTween.Hash("path", posArray1,
                                                       "time", 20f,
                                                       "easetype", easeType,
                                                       "oncomplete", "ResetPos",
                                                       "oncompletetarget", this.gameObject));
            targetObj1.FlappingStart();
            launchBird1 = false;
            // Set after the launch so later frames skip the random roll for this bird.
            moveFlag1 = true;
        }

        Vector3[] posArray2 = movePosList2.ConvertAll(data => data.transform.position).ToArray();
        if (launchBird2 == true)
        {
            iTween.MoveTo(targetObj2.gameObject, iTween.Hash("path", posArray2,
                                                       "time", 20f,
                                                       "easetype", easeType,
                                                       "oncomplete", "ResetPos2",
                                                       "oncompletetarget", this.gameObject));
            targetObj2.FlappingStart();
            launchBird2 = false;
            moveFlag2 = true;
        }
    }
    public void ResetPos()
    {
        // The first waypoint doubles as the rest position, so movePosList1 needs at least one
        // entry.
        targetObj1.GetComponent<Transform>().position = movePosList1[0].position;
        moveFlag1 = false;

        targetObj1.FlappingStop();
    }
    public void ResetPos2()
    {
        // Same reset for bird 2, using the first entry of movePosList2.
        targetObj2.GetComponent<Transform>().position = movePosList2[0].position;
        moveFlag2 = false;

        targetObj2.FlappingStop();
    }
}
