/*
 * Freezes and later restores everything under this object: rigidbodies, enabled behaviours,
 * animators, navmesh agents and playing particle systems, skipping any on listed GameObjects.
 * StartPause sets a pausing flag, either after one frame or after a delay, and EndPause clears it.
 * Update turns each change of the flag into one Pause or Resume call. Pause records the components
 * it changed in arrays, and Resume walks those same arrays to undo only those changes.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Holds a rigidbody's linear and angular velocity, taken just before the body is put to sleep, so
/// Resume can give it its motion back.
/// </summary>
public class RigidbodyVelocity {
  public Vector3 velocity;
  public Vector3 angularVeloccity;

  public RigidbodyVelocity(Rigidbody rigidbody) {
    this.velocity = rigidbody.velocity;
    this.angularVeloccity = rigidbody.angularVelocity;
  }
}

public class PauseManager : SingletonMonoBehaviour<PauseManager> {

  private bool pausing;
  private bool prevPausing;
  private RigidbodyVelocity[] rigidbodyVelocities;
  private Rigidbody[] pausingRigidbodies;
  private MonoBehaviour[] pausingMonoBehaviours;
  private Animator[] pausingAnimators;
  private NavMeshAgent[] pausingAgents;
  private ParticleSystem[] pausingParticles;
  private bool isWaitDelay;
  private IDisposable waitDelay;

  public List<GameObject> IgnoreGameObjects = new List<GameObject>();

  public bool IsPause {
    get {
      return this.pausing;
    }
  }

  void Update() {
    // Acting only on a change means repeated StartPause calls cannot run Pause twice and overwrite
    // the saved arrays.
    if (prevPausing != pausing) {
      if (pausing) {
        Pause();
      } else {
        Resume();
      }

      prevPausing = pausing;
    }
  }

  private void Pause() {
    Predicate<Rigidbody> matchRigidbodies = (obj) => {
      // A body is paused only if it is awake and its GameObject is not in IgnoreGameObjects, which
      // is the case where FindIndex returns -1.
      return !obj.IsSleeping() && Array.FindIndex(IgnoreGameObjects.ToArray(), gameObject => gameObject == obj.gameObject) < 0;
    };

    pausingRigidbodies = Array.FindAll(transform.GetComponentsInChildren<Rigidbody>(), matchRigidbodies);
    // This array is filled in step with pausingRigidbodies, so index n in both arrays refers to
    // the same body.
    rigidbodyVelocities = new RigidbodyVelocity[pausingRigidbodies.Length];
    for (int n = 0; n < pausingRigidbodies.Length; n++) {
      rigidbodyVelocities[n] = new RigidbodyVelocity(pausingRigidbodies[n]);
      pausingRigidbodies[n].Sleep();
    }


    Predicate<MonoBehaviour> matchBehaviours = (obj) => {
      // Leaving this component out keeps PauseManager's own Update running, and that Update is
      // what later notices the unpause and calls Resume.
      return obj.enabled && obj != this && Array.FindIndex(IgnoreGameObjects.ToArray(), gameObject => gameObject == obj.gameObject) < 0;
    };
    pausingMonoBehaviours = Array.FindAll(transform.GetComponentsInChildren<MonoBehaviour>(), matchBehaviours);
    foreach (var item in pausingMonoBehaviours) {
      item.enabled = false;
    }

    Predicate<Animator> matchAnimators = (obj) => {
      return obj.enabled && obj != this && Array.FindIndex(IgnoreGameObjects.ToArray(), gameObject => gameObject == obj.gameObject) < 0;
    };
    pausingAnimators = Array.FindAll(transform.GetComponentsInChildren<Animator>(), matchAnimators);
    foreach (var item in pausingAnimators) {
      item.enabled = false;
    }

    Predicate<NavMeshAgent> matchAgents = (obj) => {
      return obj.enabled && obj != this && Array.FindIndex(IgnoreGameObjects.ToArray(), gameObject => gameObject == obj.gameObject) < 0;
    };
    pausingAgents = Array.FindAll(transform.GetComponentsInChildren<NavMeshAgent>(), matchAgents);
    foreach (var item in pausingAgents) {
      item.isStopped = true;
    }

    Predicate<ParticleSystem> matchParticle = (obj) => {
      return obj.isPlaying && obj != this && Array.FindIndex(IgnoreGameObjects.ToArray(), gameObject => gameObject == obj.gameObject) < 0;
    };
    pausingParticles = Array.FindAll(transform.GetComponentsInChildren<ParticleSystem>(), matchParticle);
    foreach (var item in pausingParticles) {
      var main = item.main;
      // Particles are frozen with a simulation speed of zero. Resume sets the speed back to 1, not
      // to the value it had before.
      main.simulationSpeed = 0;
    }
  }

  private void Resume() {
    try {
      for (int n = 0; n < pausingRigidbodies.Length; n++) {
        // NOTE: エラー対策
        if (pausingRigidbodies[n] == null) {
          continue;
        }
        pausingRigidbodies[n].WakeUp();
        // The body is woken first and then given its saved velocities, so it carries on with the
        // motion it had when paused.
        pausingRigidbodies[n].velocity = rigidbodyVelocities[n].velocity;
        pausingRigidbodies[n].angularVelocity = rigidbodyVelocities[n].angularVeloccity;
      }

      foreach (var item in pausingMonoBehaviours) {
        // NOTE: エラー対策
        if (item == null) {
          continue;
        }
        item.enabled = true;
      }

      foreach (var item in pausingAnimators) {
        // NOTE: エラー対策
        if (item == null) {
          continue;
        }
        item.enabled = true;
      }

      foreach (var item in pausingAgents) {
        // NOTE: エラー対策
        if (item == null) {
          continue;
        }
        // An agent whose path became invalid while paused stays stopped.
        if (item.pathStatus != NavMeshPathStatus.PathInvalid) {
          item.isStopped = false;
        }
      }

      foreach (var item in pausingParticles) {
        // NOTE: エラー対策
        if (item == null) {
          continue;
        }
        var main = item.main;
        main.simulationSpeed = 1.0f;
      }
    }
    catch {
      // Any exception ends the remaining restores for this call. The arrays keep their contents
      // until the next Pause replaces them.
      Debug.Log("エラー発生");
    }
  }

  public void StartPause(List<GameObject> ignoreList = null, float delay = 0.0f) {
    // While a delayed pause is still counting down, further calls are ignored, including their
    // ignore lists.
    if (isWaitDelay) {
      return;
    }

    isWaitDelay = delay > 0.0f;
    if (ignoreList != null) {
      foreach (var item in ignoreList) {
        // Ignored objects build up across calls and are cleared only by EndPause.
        IgnoreGameObjects.Add(item);
      }
    }
    // NOTE: delayがある場合はMove完了まで待つ
    float effecttime = delay;
    // Elapsed time is summed each frame and the stream completes once it passes the delay; with
    // zero delay it completes after the first frame. EndPause cancels a pause still waiting.
    waitDelay = this.UpdateAsObservable()
        .Select(_ => Time.deltaTime)
        .Scan((a, b) => (a + b))
        .TakeWhile(t => t <= effecttime)
        .Subscribe(
        t2 => { },
        () => {
          pausing = true;
          isWaitDelay = false;
        })
        .AddTo(gameObject);
  }

  public void EndPause() {
    IgnoreGameObjects.Clear();
    // Disposing the subscription stops a pending delayed pause from ever setting the flag. If the
    // pause had not yet taken effect, Update sees no change and Resume is not called.
    waitDelay?.Dispose();
    isWaitDelay = false;
    this.pausing = false;
  }
}
