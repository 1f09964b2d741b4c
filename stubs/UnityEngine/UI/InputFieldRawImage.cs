// Stand-ins for UnityEngine.UI's InputField and RawImage (Unity isn't available here): plain values.
namespace UnityEngine.UI
{
    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class RawImage : Graphic
    {
        public Texture2D texture;
    }
}
