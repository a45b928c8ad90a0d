// Stand-in for TextMesh Pro, which no registry serves: the text of a 3D label.
namespace TMPro;

public class TextMeshPro : UnityEngine.Component
{
    public string text = "";
    public void SetText(string value) => text = value;
}
