using UnityEngine;

/// <summary>
/// An arrow beside a dial. A click turns the dial one option up or down, wrapping round at both
/// ends, and shows the new option.
/// </summary>
public class ArrowScript : MonoBehaviour
{
    public CodeScript script;
    public bool up;

    private void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0) && !Main.singleton.wantsToQuit)
        {
            int count = script.options.Length;
            script.pos = (script.pos + (up ? 1 : count - 1)) % count;
            script.text.SetText(script.options[script.pos]);
        }
    }
}
