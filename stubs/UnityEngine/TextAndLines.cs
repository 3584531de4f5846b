// Stand-in for the Unity engine: the line renderer and the 3D text mesh (nothing is drawn; the state is kept).
namespace UnityEngine {
    /// <summary>
    /// Draws a line between points with a start and end width.
    /// </summary>
    public sealed class LineRenderer : Renderer {
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void SetWidth(float start, float end) {
            startWidth = start;
            endWidth = end;
        }

        internal override void CopyEngineState(Component source, Cloner cloner) {
            base.CopyEngineState(source, cloner);
            var l = (LineRenderer)source;
            startWidth = l.startWidth;
            endWidth = l.endWidth;
        }
    }

    /// <summary>
    /// Text drawn in the world by the MeshRenderer on the same object.
    /// </summary>
    public sealed class TextMesh : Component {
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;

        internal override void CopyEngineState(Component source, Cloner cloner) {
            var t = (TextMesh)source;
            text = t.text;
            characterSize = t.characterSize;
        }
    }

    /// <summary>
    /// Lets a class act before the engine saves it and after it loads it.
    /// </summary>
    public interface ISerializationCallbackReceiver {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
