/*
 * Singleton holding the salaryman's requested reaction and animation, which the rig view polls and
 * plays, and placing the character beside a room for an adventure. Whenever Anim changes to None,
 * EndAction runs if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;



public class SalarymanManager : SingletonMonoBehaviour<SalarymanManager>
{
    
    public CharacterReaction AdvReaction;
    public SalarymanAnim Anim;


    public System.Action EndAction;

    void Start()
    {
        gameObject.ObserveEveryValueChanged(_ => Anim)
            .Subscribe(x => {
                
                if (x == SalarymanAnim.None) 
                {
                    if (EndAction != null)
                    {
                        EndAction();
                    }
                }
            }).AddTo(gameObject);
    }

    public void SetAdventurePosition(AdventurePosition pos, int cameraNum, System.Action onEnded)//観測時位置設定
    {
        float xPos = GetAdventurePos(pos);
        Vector3 setAdvPos = RoomManager.Instance.GetRoomPosition(cameraNum);
        setAdvPos.x += xPos;
        setAdvPos.y = -1.47f;


        transform.localPosition = setAdvPos;

        // Faces 180 degrees for every offset below 1, so all Left positions, Right0 (0.6) and
        // unmapped positions (0) turn around, while Right1 to Right3 face 0.
        transform.localRotation = Quaternion.Euler(0, xPos < 1 ? 180 : 0, 0);


        // onEnded runs at once, after the transform is set, and must not be null.
        onEnded();
    }

    float GetAdventurePos(AdventurePosition pos)
    {
        // Unmapped positions keep an offset of 0, which is the room's own x.
        float ret = 0;

        switch (pos)
        {
            case AdventurePosition.Left0:
                ret = -0.6f;
                break;
            case AdventurePosition.Left1:
                ret = -2.1f;
                break;
            case AdventurePosition.Left2:
                ret = -3.6f;
                break;
            case AdventurePosition.Left3:
                ret = -5.1f;
                break;


            case AdventurePosition.Right0:
                ret = 0.6f;
                break;
            case AdventurePosition.Right1:
                ret = 2.1f;
                break;
            case AdventurePosition.Right2:
                ret = 3.6f;
                break;
            case AdventurePosition.Right3:
                ret = 5.1f;
                break;
            default:
                break;
        }

        return ret;
    }



    public void Return()
    {
        GameObject.Destroy(gameObject);
    }
}
