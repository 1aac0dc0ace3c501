// Stand-in for the Unity engine's UI (not served by any registry): texts, images, buttons and
// sliders that hold their state, and a Graphic that builds its quad from its RectTransform and
// passes it through its BaseMeshEffect components when it is rebuilt, as Unity does at the end of a
// frame in which the graphic changed. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Color colorField = Color.white;

        /// <summary>The mesh of the last rebuild.</summary>
        public List<UIVertex> vertices = new List<UIVertex>();

        public Color color
        {
            get => colorField;
            set
            {
                colorField = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform => transform as RectTransform;

        void SetVerticesDirty() => Engine.dirtyGraphics.Add(this);

        void OnEnable() => SetVerticesDirty();

        /// <summary>Builds the quad of the RectTransform in the graphic's colour, then lets each mesh effect modify it.</summary>
        public void Rebuild()
        {
            Vector2 size = rectTransform.sizeDelta;
            var helper = new VertexHelper();
            float[] xs = { -0.5f, -0.5f, 0.5f, 0.5f }, ys = { -0.5f, 0.5f, 0.5f, -0.5f };
            for (int i = 0; i < 4; i++)
                helper.AddVert(new UIVertex { position = new Vector3(xs[i] * size.x, ys[i] * size.y, 0), color = color });
            helper.AddTriangle(0, 1, 2);
            helper.AddTriangle(2, 3, 0);
            foreach (BaseMeshEffect effect in gameObject.Live.OfType<BaseMeshEffect>().ToList())
                effect.ModifyMesh(helper);
            vertices = helper.verts;
        }
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Slider : Selectable
    {
        float valueField;
        public float minValue = 0, maxValue = 1;

        /// <summary>Clamped to minValue..maxValue.</summary>
        public float value
        {
            get => valueField;
            set => valueField = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        internal List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;

        public void AddVert(UIVertex v) => verts.Add(v);

        public void AddTriangle(int a, int b, int c) => indices.AddRange(new[] { a, b, c });

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];

        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;

        /// <summary>The triangle list: three vertices a triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
                stream.Add(verts[i]);
        }
    }
}
