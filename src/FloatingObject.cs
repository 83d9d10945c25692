/*
 * Makes an object float by moving and stretching it around its starting local position.
 * ChangeScale and MoveUpDown share Offset, dir and the two bounds. Both add to Offset.y in the
 * same direction each frame, so y moves at twice deltaTime while x moves at deltaTime. Each time
 * the motion turns, a new bound is picked at random: UpMax in [1, 2] and DownMax in [-2, -1].
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour
{
  private Vector3 BasePos;
  public float Rate = 0.05f;

  private Vector3 Offset = new Vector3(0f, 0f, 0f);
  private float dir = 1f;

  /// <summary>
  /// These ±2 bounds hold only for the first swing. After each turn, they are rerolled to between 1
  /// and 2 in size.
  /// </summary>
  private float UpMax = 2f;
  private float DownMax = -2f;

  // Use this for initialization
  void Start()
  {
    BasePos = transform.localPosition;
  }

  // Update is called once per frame
  void Update()
  {
    ChangeScale();
    MoveUpDown();
  }

  void ChangeScale()
  {
    if (dir > 0f)
    {
      Offset.x += Time.deltaTime;
      Offset.y += Time.deltaTime;
      if (Offset.y > UpMax)
      {
        dir = -1f;
        DownMax = -1f - Random.value;
      }
    }
    else
    {
      Offset.x -= Time.deltaTime;
      Offset.y -= Time.deltaTime;
      if (Offset.y < DownMax)
      {
        dir = 1f;
        UpMax = 1f + Random.value;
      }
    }

    // For example, an Offset of (1, 2, 0) with Rate 0.05 gives a scale of (1.05, 1.1, 1).
    transform.localScale = new Vector3(1f, 1f, 1f) + (Offset * Rate);



  }

  void MoveUpDown()
  {
    if (dir > 0f)
    {
      Offset.y += (Time.deltaTime);
      if (Offset.y > UpMax)
      {
        dir = -1f;
        DownMax = -1f - Random.value;
      }
    }
    else
    {
      Offset.y -= (Time.deltaTime);
      if (Offset.y < DownMax)
      {
        dir = 1f;
        UpMax = 1f + Random.value;
      }
    }

    // The full Offset is used, including the x that ChangeScale changes, so the object drifts
    // sideways as well as up and down.
    transform.localPosition = BasePos + Offset;
  }
}
