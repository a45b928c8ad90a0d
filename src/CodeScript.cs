using UnityEngine;
using TMPro;

/// <summary>
/// Only holds state for other scripts; Start and Update do nothing.
/// </summary>
public class CodeScript : MonoBehaviour
{
    public TextMeshPro text;
    public string[] options;
    public int pos;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
