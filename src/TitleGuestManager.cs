/*
 * Spawns one to three distinct random guests on the title screen. MakeRandomGuest picks the IDs,
 * MakeCreature queues one task per ID, and Make3D loads and places each prefab. The caller's
 * onEnded runs when the task list finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タイトルのゲストを管理するクラス
/// </summary>
public class TitleGuestManager : SingletonMonoBehaviour<TitleGuestManager>
{
    /// <summary>
    /// ランダムでゲストを発生
    /// </summary>
    public void MakeRandomGuest(Action onEnded)
    {
        List<int> list = new List<int>();
        // The int overload of Random.Range excludes its maximum, so this gives 1 to 3 guests.
        int num = UnityEngine.Random.Range(1, 4);
        for (int i = 0; i < num; i++)
        {
            // raceCode is 1000 to 6000 and sub is 0 to 5, e.g. 3000 + 2 gives guest 403002; with
            // 36 possible IDs, the retry for duplicates always finds a free one for up to 3
            // guests.
            int raceCode = 1000 * UnityEngine.Random.Range(1, 7);
            int sub = UnityEngine.Random.Range(0, 6);
            int guestId = 400000 + raceCode + sub;
            if (!list.Contains(guestId))
            {
                list.Add(guestId);
            }
            else
            {
                // A duplicate repeats this slot, so the list always ends with num distinct IDs.
                i--;
            }
        }
        MakeCreature(list, onEnded);
    }

    private void MakeCreature(List<int> idList, Action onEnded)
    {
        SingleTask tasks = new SingleTask();
        foreach (int id in idList)
        {
            // Each lambda gets its own id, because C# creates a fresh foreach variable per
            // iteration.
            tasks.Add((ended) =>
            {
                CreatureData guest = new CreatureData();
                guest.ID = id;
                Make3D(guest, ended);
            });
		}
		tasks.Play(() => 
		{
			onEnded();
		});
    }

    private void Make3D(CreatureData guest, Action onEnded)
    {
        SingleTask tasks = new SingleTask();

        // 3d表示
        tasks.Add((ended) =>
        {
            // Runs once the prefab exists: random local x in -5 to 5, room set to Shop, state
            // Move. ended is called only here, so the task list moves on after the guest is
            // placed.
            Action<GameObject> goact = new Action<GameObject>((obj) =>
            {
                Vector3 pos = new Vector3(0f, 0f, 0f);
                pos.x += UnityEngine.Random.Range(-5f, 5f);
                obj.transform.localPosition = pos;
                guest.NowRoom = RoomType.Shop;
                obj.GetComponent<CreatureView>().SetData(guest, CreatureState.Move, true);
                ended();
            });
            // The prefab name is built from the ID, e.g. creature_403002 under
            // _game/prefab/creature/.
            PrefabLoader.Instance.LoadPrefab(transform, "_game/prefab/creature/", "creature_" + guest.ID, null, goact);
        });

        tasks.Play(onEnded);
    }
}
