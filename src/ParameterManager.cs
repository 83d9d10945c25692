using UnityEngine;

public class ParameterManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }
}
