using UnityEngine;

/// <summary>
/// The lid's script.
/// </summary>
public class OpenBox : MonoBehaviour
{
    public void OpenLid()
    {
    }
}
