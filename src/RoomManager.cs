/*
 * Loads the room prefabs under this object and switches the Cinemachine camera between them.
 * LoadAllRoom collects one virtual camera per room into cameraList. The indexes of that list are
 * the positions that CameraChange and SetCameraAdventure work with. Lookups by room or camera
 * number gather the Transforms tagged Room beneath this object and index them in hierarchy order,
 * so that order has to match RoomType and the camera numbers.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Cinemachine;

public class RoomManager : SingletonMonoBehaviour<RoomManager> {

  private List<string> roomList = new List<string> {"roomkitchen", "roomgarden", "roomprivate", "roomshop", "roomstreet"};
  [SerializeField]
  private List<CinemachineVirtualCamera> cameraList;

  private int prePosition;
  private int preAdventurePosition;

  public RoomManager() {
    this.cameraList = new List<CinemachineVirtualCamera>();
  }

  public void LoadAllRoom(Action onEnded) {
    SingleTask task = new SingleTask();
    for (int n = 0; n < roomList.Count; n++) {
      int index = n;
      // Each room name gets one task. index is copied so that each closure keeps its own value
      // rather than the shared loop variable.
      task.Add((ended) => {
        Action<GameObject> loadEnded = (obj) =>
        {
          // Cameras are appended in the order the load callbacks run.
          cameraList.Add(obj.GetComponentInChildren<CinemachineVirtualCamera>());
          ended();
        };
        PrefabLoader.Instance.LoadPrefab(transform, "_game/prefab/room/", roomList[index], null, loadEnded);
      });
    }
    task.Play(()=>
    {
      onEnded();
    });
  }

  public void LoadTitleRoom(Action onEnded) {
    SingleTask task = new SingleTask();
    task.Add((ended) => {
      Action<GameObject> loadEnded = (obj) =>
          {
            CinemachineVirtualCamera camera = obj.GetComponentInChildren<CinemachineVirtualCamera>();
            // The title screen loads only roomList[3] and places its camera at a fixed local
            // position with an orthographic size of 2.7.
            camera.transform.localPosition = new Vector3(0, -0.49f, -14);
            camera.m_Lens.OrthographicSize = 2.7f;
            ended();
          };
      PrefabLoader.Instance.LoadPrefab(transform, "_game/prefab/room/", roomList[3], null, loadEnded);
    });
    task.Play(() => {
      onEnded();
    });
  }

  public GameObject GetRoomObject(RoomType roomType) {
    List<Transform> allObject = new List<Transform>(GetComponentsInChildren<Transform>());
    // Transforms without the Room tag are dropped, and the roomType value is cast to an index into
    // the ones that remain.
    List<Transform> visibleRoom = allObject.FindAll((data) => (data.CompareTag("Room")));
    return visibleRoom[(int)roomType].gameObject;
  }

  public Vector3 GetRoomPosition() {
    RoomType roomType = SingletonMonoBehaviour<TestGameController>.Instance.Data.NowRoom;
    List<Transform> allObject = new List<Transform>(GetComponentsInChildren<Transform>());
    List<Transform> visibleRoom = allObject.FindAll((data) => (data.CompareTag("Room")));
    return visibleRoom[(int)roomType].position;
  }

  public Vector3 GetRoomPosition(int cameraNum) {
    List<Transform> allObject = new List<Transform>(GetComponentsInChildren<Transform>());
    List<Transform> visibleRoom = allObject.FindAll((data) => (data.CompareTag("Room")));
    return visibleRoom[cameraNum].position;
  }

  public DoorView GetDoor(int cameraNum, DoorType doorType) {
    List<Transform> allObject = new List<Transform>(GetComponentsInChildren<Transform>());
    List<Transform> visibleRoom = allObject.FindAll((data) => (data.CompareTag("Room")));
    List<DoorView> allDoor = new List<DoorView>(visibleRoom[cameraNum].GetComponentsInChildren<DoorView>());
    // Returns null when the room has no door of the requested type.
    return allDoor.Find(x => x.DoorType == doorType);
  }

  public void ChangeWindowTexture(int cameraNum, string imageName) {
    List<Transform> allObject = new List<Transform>(GetComponentsInChildren<Transform>());
    List<Transform> visibleRoom = allObject.FindAll((data) => (data.CompareTag("Room")));
    WindowView window = visibleRoom[cameraNum].GetComponentInChildren<WindowView>();
    // A WindowView takes priority. A TimeAndWeatherScript is used only when there is no
    // WindowView, and with neither nothing changes.
    if (window != null) {
      window.ChangeTexture(imageName);
    } else {
      TimeAndWeatherScript script = visibleRoom[cameraNum].GetComponentInChildren<TimeAndWeatherScript>();
      if (script != null) {
        script.ChangeTexture(imageName);
      }
    }
  }

  public void CameraChange(int position, bool isForce = false) {
    var brain = Camera.main.GetComponent<CinemachineBrain>();
    // Moving between cameras 0 and 1, in either direction, uses a Cut with a time of 0.4. Every
    // other change uses a one-second ease in and out.
    if ((prePosition == 0 && position == 1) || (prePosition == 1 && position == 0)) {
      brain.m_DefaultBlend.m_Style = CinemachineBlendDefinition.Style.Cut;
      brain.m_DefaultBlend.m_Time = 0.4f;
    } else {
      brain.m_DefaultBlend.m_Style = CinemachineBlendDefinition.Style.EaseInOut;
      brain.m_DefaultBlend.m_Time = 1.0f;

    }
    prePosition = position;
    if (isForce) {
      // A forced change switches with zero blend time. Half a second later the time chosen above
      // is put back, so later changes blend normally.
      float nowTime = brain.m_DefaultBlend.m_Time;
      brain.m_DefaultBlend.m_Time = 0.0f;
      float effecttime = 0.5f;
      this.UpdateAsObservable()
          .Select(_ => Time.deltaTime)
          .Scan((a, b) => (a + b))
          .TakeWhile(t => t <= effecttime)
          .Subscribe(
          t2 => { },
          () => {
            brain.m_DefaultBlend.m_Time = nowTime;
          })
          .AddTo(gameObject);
    }

    foreach (CinemachineVirtualCamera camera in cameraList) {
      // Cinemachine makes the highest-priority camera live. Setting every camera to 9 and the
      // target to 10 leaves exactly one room camera at the top.
      camera.Priority = 9;
    }
    cameraList[position].Priority = 10;
  }

  public void SetCameraAdventure(int position) {
    // -1 does nothing, and -99 returns to the saved camera. Any other value first saves the
    // current priority-10 camera and then forces the switch; if no camera is at 10, FindIndex
    // saves -1.
    switch (position) {
      case -1: break;
      case -99:
        CameraChange(preAdventurePosition, true);
        break;
      default:
        preAdventurePosition = cameraList.FindIndex((data) => (data.Priority == 10));
        CameraChange(position, true);
        break;
    }
  }

}
